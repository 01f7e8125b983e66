/*
 * Drives the game's menu and round flow. Buttons call PlaySurvival, PlayTutorial, Replay,
 * PauseORPlay and GoToMainMenu, which look up canvases, music and animators by name, switch them
 * on or off, and start the Survival or Tutorial coroutine. Rounds are tracked through the static
 * GameRunning and GameOver flags. GameOverControl sets GameOver when a ball is lost, and
 * FixedUpdate then either spends an attempt and drops the next ball, or clears the scene and shows
 * the score or new-high-score panel. Attempts are read from PlayerPrefs in Awake and written back
 * on quit, and the best score is stored under the HighScore key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameNUIControl : MonoBehaviour {
    public static int Level = 1;

    /// <summary>
    /// The default of 3 is overwritten in Awake by the saved value, which also falls back to 3.
    /// </summary>
    public static int Attempts = 3;

    /// <summary>
    /// True from a mode's start until its end screen or the main menu; FixedUpdate ignores GameOver
    /// while this is false.
    /// </summary>
    public static bool GameRunning;

    /// <summary>
    /// Raised by GameOverControl one second after a ball is lost and cleared by FixedUpdate once
    /// handled, so each loss is processed once.
    /// </summary>
    public static bool GameOver;

    /// <summary>
    /// Counts Replay calls and goes back to 0 when it reaches 3.
    /// </summary>
    int AdCounter;

    Text AttemptsText;

    /// <summary>
    /// Tracks PauseORPlay's state; GoToMainMenu clears it so the next pause starts from the
    /// unpaused branch.
    /// </summary>
    bool Pause;

    /// <summary>
    /// Set on entry by the Tutorial and Survival coroutines; Replay uses it to restart the same
    /// mode, and FixedUpdate uses it to end a tutorial on the first lost ball instead of spending
    /// an attempt.
    /// </summary>
    public static bool TutorialMode;

    /// <summary>
    /// Each flag is raised by its F*On method, and all three must be true before the tutorial's
    /// first step ends; PlayTutorial and Replay clear them beforehand.
    /// </summary>
    bool F1;
    bool F2;
    bool F3;
    public void F1On() { F1 = true; }
    public void F2On() { F2 = true; }
    public void F3On() { F3 = true; }

    /// <summary>
    /// Static, so any script can show text in the MessageBox canvas without a reference to this
    /// component.
    /// </summary>
    public static void MessageBox(string Msg) {
        //Hiding bugfix
        GameObject.Find("MessageBox").GetComponent<Canvas>().enabled = true;
        GameObject.Find("MessageText").GetComponent<Text>().text = Msg;

    }

    /// <summary>
    /// Used by Replay to close whichever end panel FixedUpdate opened, lowering each animator's
    /// Show flag and disabling both canvases.
    /// </summary>
    void HideScoreMenues() {
        (GameObject.Find("HighScore").transform.Find("HighScoreRect")).GetComponent<Animator>().SetBool("Show", false);
        GameObject.Find("Score").GetComponent<Animator>().SetBool("Show", false);
        GameObject.Find("HighScore").GetComponent<Canvas>().enabled = false;
        GameObject.Find("Score").GetComponent<Canvas>().enabled = false;
    }

    public void GoToMainMenu() {
        // Normal time is restored first because this can be reached from the pause menu while
        // timeScale is 0; StopAllCoroutines then ends a running Tutorial or Survival coroutine
        // along with its wait loops.
        Time.timeScale = 1;
        Pause = false;
        GameRunning = false;
        StopAllCoroutines();
        //Recover
        GetComponent<FanControl>().ResetFanPositions();

        //Main Menu

        //Stopping background
        GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Stop();

        GameObject.Find("MainMenuCanvas").GetComponent<Canvas>().enabled = true;

        //Start MainMenu bacgkround
        GameObject.Find("MainMenuSound").GetComponent<AudioSource>().Play();

        //HighScore Menu Out
        GameObject.Find("HighScore").GetComponent<Canvas>().enabled = false;
        GameObject.Find("Score").GetComponent<Canvas>().enabled = false;

        //Hide UIs
        GameObject.Find("UI").GetComponent<Canvas>().enabled = false;

        // Refreshes the menu's high score label in case FixedUpdate just stored a new record.
        ScoreHolder.UpdateMainMenuHighScore();

        //Transition to MainMenu from game menu
        GameObject.Find("MainMenu").GetComponent<Animator>().SetBool("Play", false);

        //Recover
        ScoreHolder.Score = 0;

        //Hide InGameUI
        GameObject.Find("InGameUI").GetComponent<Canvas>().enabled = false;

        //Hide PauseMenu
        GameObject.Find("PausedMenu").GetComponent<Canvas>().enabled = false;

        //Clean up scene
        CleanScene();
    }

    /// <summary>
    /// Every third call only shows the ad through AdControl and resets the counter, skipping the
    /// restart steps: calls 1 and 2 restart, call 3 shows the ad, call 4 restarts again. Other
    /// calls reset score, fans and scene and restart the mode given by TutorialMode.
    /// </summary>
    public void Replay() {
        AdCounter++;
        if (AdCounter == 3) {
            GetComponent<AdControl>().ShowAd();
            AdCounter = 0;
        }
        else {
            //Sound on
            GetComponent<SoundControl>().Start();

            HideScoreMenues();
            //Recover
            ScoreHolder.Score = 0;

            // Stops the previous mode's coroutine before a new one starts, so two step sequences
            // never run at once.
            StopAllCoroutines();
            //Recover
            GetComponent<FanControl>().ResetFanPositions();

            CleanScene();
            if (TutorialMode) {
                F1 = F2 = F3 = false;
                StartCoroutine(Tutorial());
            }
            else {
                StartCoroutine(Survival());
            }
        }
        
    }

    /// <summary>
    /// With timeScale at 0, the coroutines' scaled WaitForSeconds and FixedUpdate stop advancing,
    /// so tutorial steps and game-over handling wait until the game is resumed.
    /// </summary>
    public void PauseORPlay() {
        if (!Pause) { 
            //Hide UIs    
            GameObject.Find("UI").GetComponent<Canvas>().enabled = false;
            GameObject.Find("InGameUI").GetComponent<Canvas>().enabled = false;

            //Pausing background
            GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Pause();

            //Paused UI
            GameObject.Find("PausedMenu").GetComponent<Canvas>().enabled = true;
            Time.timeScale = 0;
            Pause = !Pause;
        }
        else {
            //Show UIs    
            GameObject.Find("UI").GetComponent<Canvas>().enabled = true;
            GameObject.Find("InGameUI").GetComponent<Canvas>().enabled = true;
            //Resuming background
            GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Play();
            //Paused UI
            GameObject.Find("PausedMenu").GetComponent<Canvas>().enabled = false;
            Time.timeScale = 1f;
            Pause = !Pause;
        }
    }

    public void Exit() {
        Application.Quit();
    }

    /// <summary>
    /// Finds objects under the three basket tags and the Trash tag and destroys them all; Destroy
    /// completes at the end of the frame.
    /// </summary>
    void CleanScene() {

        GameObject[] InYellow = GameObject.FindGameObjectsWithTag("In Yellow Basket");
        GameObject[] InGreen = GameObject.FindGameObjectsWithTag("In Green Basket");
        GameObject[] InPink = GameObject.FindGameObjectsWithTag("In Pink Basket");

        GameObject[] Trashes = GameObject.FindGameObjectsWithTag("Trash");

        foreach (GameObject Go in InYellow) {
            Destroy(Go);
        }

        foreach (GameObject Go in InGreen) {
            Destroy(Go);
        }

        foreach (GameObject Go in InPink) {
            Destroy(Go);
        }

        foreach (GameObject Go in Trashes) {
            Destroy(Go);
        }

    }

    /// <summary>
    /// Guided run: each step waits for a score of at least 10, 20, then 30 (ScoreIncrement
    /// multiples), with ScoreHolder enabled only while a ball is in play.
    /// </summary>
    IEnumerator Tutorial() {
        // Set here as well so that FixedUpdate and Replay treat this run as a tutorial.
        TutorialMode = true;

        //Other stuffs
        GameObject.Find("AttemptsText").GetComponent<Text>().enabled = false;

        //Code for tutorial
        Text Info = GameObject.Find("ScoreUI").GetComponent<Text>();
        Info.text = string.Empty;

        ScoreHolder SH = GetComponent<ScoreHolder>();
        // Disabling the component only stops its FixedUpdate label refresh; the static Score can
        // still change while it is off.
        SH.enabled = false;

        GameObject.Find("MainMenuCanvas").GetComponent<Canvas>().enabled = false;
        GameObject.Find("HighScore").GetComponent<Canvas>().enabled = false;
        GameObject.Find("Score").GetComponent<Canvas>().enabled = false;

        GameObject.Find("InGameUI").GetComponent<Canvas>().enabled = true;

        GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Play();
        GameObject.Find("UI").GetComponent<Canvas>().enabled = true;
        // Input through this canvas stays off during the opening message and is turned on when the
        // fan step begins.
        GameObject.Find("UI").GetComponent<GraphicRaycaster>().enabled = false;

        //1
        Info.text = "STARTING\nTUTORIAL";
        yield return new WaitForSeconds(3);
        Info.text = "CHECK OUT THE FANS BY\nCLICK AND DRAGGING";
        GameObject.Find("UI").GetComponent<GraphicRaycaster>().enabled = true;
        GameRunning = true;
        GameOver = false;
        // Polls every 0.1 s until all three F*On methods have been called.
        while (!F1 || !F2 || !F3) {
            yield return new WaitForSeconds(0.1f);
        }
        Info.text = "WOW!";
        yield return new WaitForSeconds(3);
        //2
        Info.text = "PUT BALL TO SAME COLORED BASKET";
        yield return new WaitForSeconds(5);
        // Invoke looks the method up by name on BallDropper, so renaming DropColorBall there
        // breaks this step without a compile error.
        GetComponent<BallDropper>().Invoke("DropColorBall", 0.1f);
        SH.enabled = true;
        // With ScoreIncrement at 10, this step ends once Score reaches 10, and the next two end at
        // 20 and 30; starting from 0, each step therefore needs one more scored increment.
        while (ScoreHolder.Score < ScoreHolder.ScoreIncrement) {
            yield return new WaitForSeconds(0.1f);
        }
        SH.enabled = false;
        Info.text = "GREAT YOU GOT\n10 SCORES!";
        yield return new WaitForSeconds(3);
        //3
        Info.text = "NEXT, ALL COLORED BALL\nPUT INTO ANY BASKET YOU WANT";
        yield return new WaitForSeconds(5);
        GetComponent<BallDropper>().Invoke("DropAllBall", 0.1f);
        SH.enabled = true;
        while (ScoreHolder.Score < 2 * ScoreHolder.ScoreIncrement) {
            yield return new WaitForSeconds(0.1f);
        }
        SH.enabled = false;
        Info.text = "AWESOME JOB\n20 SCORES!";
        //4
        yield return new WaitForSeconds(3);
        Info.text = "CLEANING BALL\nWILL CLEAN THE BASKETS";
        yield return new WaitForSeconds(5);
        GetComponent<BallDropper>().Invoke("DropCleaningBall", 0.1f);
        SH.enabled = true;
        while (ScoreHolder.Score < 3 * ScoreHolder.ScoreIncrement) {
            yield return new WaitForSeconds(0.1f);
        }
        SH.enabled = false;
        Info.text = "AWESOME JOB\nYOU PASSED THE TUTORIAL!";
        yield return new WaitForSeconds(3);
        // GoToMainMenu, called next, also stops this coroutine through StopAllCoroutines.
        GetComponent<FanControl>().ResetFanPositions();
        GoToMainMenu();
    }

    IEnumerator Survival() {
        TutorialMode = false;

        //Other stuffs
        GameObject.Find("AttemptsText").GetComponent<Text>().enabled = true;
        // The main menu stays up for 1.5 seconds of scaled time after PlaySurvival sets the Play
        // animator flag.
        yield return new WaitForSeconds(1.5f);
        //Hide MainMenu
        GameObject.Find("MainMenuCanvas").GetComponent<Canvas>().enabled = false;
        GameObject.Find("HighScore").GetComponent<Canvas>().enabled = false;
        GameObject.Find("Score").GetComponent<Canvas>().enabled = false;

        GameObject.Find("UI").GetComponent<Canvas>().enabled = true;
        GameObject.Find("InGameUI").GetComponent<Canvas>().enabled = true;
        GetComponent<ScoreHolder>().enabled = true;

        GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Play();
        GameRunning = true;
        GameOver = false;

        //Recover
        ScoreHolder.Score = 0;

        // Only the first ball is dropped here; later balls come from FixedUpdate through
        // DropNextBall after each loss.
        GetComponent<BallDropper>().Invoke("DropAllBall", 0.1f);
    }

    /// <summary>
    /// Started by both Play methods so the menu music stops one second after the button press.
    /// </summary>
    IEnumerator StopMainMenuSound() {
        yield return new WaitForSeconds(1f);
        GameObject.Find("MainMenuSound").GetComponent<AudioSource>().Stop();
    }

    public void PlayTutorial() {
        Animator MainMenu = GameObject.Find("MainMenu").GetComponent<Animator>();
        //Sounds
        StartCoroutine(StopMainMenuSound());
        GetComponent<SoundControl>().Start();

        MainMenu.SetBool("Play", true);

        //Recover
        GetComponent<FanControl>().ResetFanPositions();

        F1 = F2 = F3 = false;

        StartCoroutine(Tutorial());
    }

    public void PlaySurvival() {
        Animator MainMenu = GameObject.Find("MainMenu").GetComponent<Animator>();
        //Sounds
        StartCoroutine(StopMainMenuSound());
        GetComponent<SoundControl>().Start();

        MainMenu.SetBool("Play", true);

        //Recover
        GetComponent<FanControl>().ResetFanPositions();

        StartCoroutine(Survival());
    }

    void Awake() {
        // Restores the count saved by OnApplicationQuit, or 3 when nothing has been saved.
        Attempts = PlayerPrefs.GetInt("Attempts", 3);
    }
    void Start() {
        AttemptsText = GameObject.Find("AttemptsText").GetComponent<Text>();
        ScoreHolder.UpdateMainMenuHighScore();
        GameObject.Find("MainMenuSound").GetComponent<AudioSource>().Play();
    }

    void Update() {
        // Rewritten every frame, so any change to the static Attempts shows up at once.
        AttemptsText.text = "ATTEMPTS: " + Attempts.ToString();
    }

    void OnApplicationQuit() {
        PlayerPrefs.SetInt("Attempts", Attempts);
        PlayerPrefs.Save();
    }

    void FixedUpdate() {
        // Handles a lost ball once both flags are set. Every branch clears GameOver, and the end
        // branches also clear GameRunning, so later steps do nothing until a mode restarts.
        if (GameRunning && GameOver) {
            if (!TutorialMode) {
                // With Attempts at 3, the first three losses take it down to 0 with a new ball
                // each time, and the fourth loss ends the run.
                if (Attempts == 0) {
                    //cleanup ball
                    CleanScene();
                    //high - score
                    if (ScoreHolder.Score > PlayerPrefs.GetInt("HighScore", 0)) {
                        GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Stop();
                        PlayerPrefs.SetInt("HighScore", ScoreHolder.Score);
                        GameObject.Find("HighScore").GetComponent<Canvas>().enabled = true;
                        GameObject.Find("InGameUI").GetComponent<Canvas>().enabled = false;
                        (GameObject.Find("HighScore").transform.Find("HighScoreRect")).GetComponent<Animator>().SetBool("Show", true);
                        GameOver = false;
                        GameRunning = false;
                    }
                    else {
                        GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Stop();
                        GameObject.Find("Score").GetComponent<Canvas>().enabled = true;
                        GameObject.Find("InGameUI").GetComponent<Canvas>().enabled = false;
                        GameObject.Find("Score").GetComponent<Animator>().SetBool("Show", true);
                        GameOver = false;
                        GameRunning = false;
                    }

                }
                else {
                    //other
                    Attempts--;
                    GameOver = false;
                    GetComponent<BallDropper>().DropNextBall();
                }
            }
            else {
                // In tutorial mode the first lost ball ends the run with the same score and
                // high-score handling, and no attempt is spent.
                CleanScene();

                //high - score
                if (ScoreHolder.Score > PlayerPrefs.GetInt("HighScore", 0)) {

                    GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Stop();

                    PlayerPrefs.SetInt("HighScore", ScoreHolder.Score);
                    GameObject.Find("HighScore").GetComponent<Canvas>().enabled = true;
                    GameObject.Find("InGameUI").GetComponent<Canvas>().enabled = false;
                    (GameObject.Find("HighScore").transform.Find("HighScoreRect")).GetComponent<Animator>().SetBool("Show", true);
                    GameOver = false;
                    GameRunning = false;
                }
                else {
                    GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Stop();
                    GameObject.Find("Score").GetComponent<Canvas>().enabled = true;
                    GameObject.Find("InGameUI").GetComponent<Canvas>().enabled = false;
                    GameObject.Find("Score").GetComponent<Animator>().SetBool("Show", true);
                    GameOver = false;
                    GameRunning = false;
                }
            }
        }
    }
}
