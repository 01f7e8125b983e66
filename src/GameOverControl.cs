/*
 * Reacts to a Trash-tagged object entering this trigger. It plays the shared CollisionEmissions
 * particles and a sound at the ball's position, then destroys the ball. After one second it puts
 * the emitter back and raises GameNUIControl.GameOver for FixedUpdate to handle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOverControl : MonoBehaviour {
    IEnumerator GameOver(Transform Ball) {
        ParticleSystem CollisionEmissions = GameObject.Find("CollisionEmissions").GetComponent<ParticleSystem>();
        Vector3 TempPosition = CollisionEmissions.transform.position;
        CollisionEmissions.transform.position = Ball.position;
        // Only these three names tint the burst; any other ball keeps the emitter's current
        // colour.
        if (Ball.name == "Yellow" || Ball.name == "Green" || Ball.name == "Pink") {
            CollisionEmissions.startColor = Ball.GetComponent<Renderer>().material.color;
        }
        CollisionEmissions.Play();
        GameObject.Find("GameOverSound").GetComponent<AudioSource>().Play();

        Destroy(Ball.gameObject);

        yield return new WaitForSeconds(1f);
        CollisionEmissions.Stop();
        CollisionEmissions.transform.position = TempPosition;
        GameNUIControl.GameOver = true;

    }

    void Start() {

    }

    void OnTriggerEnter(Collider other) {
        if (other.tag == "Trash") {
            StartCoroutine(GameOver(other.transform));
        }
    }
}
