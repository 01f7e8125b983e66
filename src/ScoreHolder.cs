/*
 * Keeps the shared score as static state, which IncreaseScore raises in steps of ScoreIncrement.
 * While enabled, it copies the score to every ScoreTexts label each physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreHolder : MonoBehaviour {
    public static int Score;

    //increase val
    public static int ScoreIncrement = 10;

    public Text[] ScoreTexts;

    static Text MainMenuHighScore;

    public static void IncreaseScore() {
        Score += ScoreIncrement;
    }

    public static void UpdateMainMenuHighScore() {

        MainMenuHighScore = GameObject.Find("MainMenuHighScore").GetComponent<Text>();

        // Reads the stored best score, or 0 if none has been saved.
        MainMenuHighScore.text = "HIGH SCORE: " + PlayerPrefs.GetInt("HighScore", 0);
    }

    void FixedUpdate() {
        //Constantly update score text
        foreach (Text scoreText in ScoreTexts) {
            scoreText.text = Score.ToString();
        }
    }
}
