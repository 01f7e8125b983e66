/*
 * Picks one of four background tracks at random, rerolling until it differs from the one stored
 * under PrevBM, then saves the choice and assigns it to the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundControl : MonoBehaviour {

    public AudioSource BackgroundMusicPlayer;

    public AudioClip[] BackgroundMusics;

    public void Start() {
        int Piece = Random.Range(0, 4);

        while (PlayerPrefs.GetInt("PrevBM", 0) == Piece) {
            Piece = Random.Range(0, 4);
        }
        PlayerPrefs.SetInt("PrevBM", Piece);


        BackgroundMusicPlayer.clip = BackgroundMusics[Piece];
    }
}
