/*
 * Judges each "Trash" ball that enters this basket's trigger against BasketColor, scores it, and
 * asks the BallDropper on the "Scripts" object for the next ball. Every such ball is retagged "In
 * <color> Basket", which stops it being judged again and lets the basket count and clear its
 * contents. A matching or all ball scores, and a cleaning ball clears the basket and scores. Any
 * other ball ends the game after a one-second effect.
 */
using System.Collections;
using UnityEngine;

public class BasketControl : MonoBehaviour
{

    public string BasketColor;
    private BallDropper BD;
    private bool isColliding = false;

    private IEnumerator PlayCleaningClip()
    {
        transform.Find("CleanAnimation").GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(1);
        transform.Find("CleanAnimation").GetComponent<ParticleSystem>().Stop();
    }

    private IEnumerator PlayBallInBasketClip()
    {
        GetComponent<Animator>().SetBool("Play", true);
        yield return new WaitForSeconds(1);
        GetComponent<Animator>().SetBool("Play", false);
    }

    private IEnumerator WrongBasketGameOver()
    {
        // A single shared particle system is moved to this basket and tinted with its material
        // color, then put back after one second so other baskets can reuse it.
        var WrongBasketEmission = GameObject.Find("WrongBasketEmission").GetComponent<ParticleSystem>();
        var TempPosition = WrongBasketEmission.transform.position;
        WrongBasketEmission.transform.position = transform.position;
        WrongBasketEmission.startColor = GetComponent<Renderer>().material.color;
        WrongBasketEmission.Play();
        GameObject.Find("GameOverSound").GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(1);
        WrongBasketEmission.Stop();
        WrongBasketEmission.transform.position = TempPosition;
        GameNUIControl.GameOver = true;
    }

    private void CleanBallInBasket()
    {
        // Every ball this basket has retagged is destroyed, whatever its color, because
        // OnTriggerEnter retags any Trash ball before judging it.
        var Balls = GameObject.FindGameObjectsWithTag("In " + BasketColor + " Basket");
        foreach (var Ball in Balls)
        {
            Destroy(Ball);
        }
        StartCoroutine(PlayCleaningClip());
        ScoreHolder.IncreaseScore();
    }

    private void AllBallORColorBallInBasket()
    {
        ScoreHolder.IncreaseScore();
        StartCoroutine(PlayBallInBasketClip());
    }

    private void DropNextBall()
    {
        if (!GameNUIControl.TutorialMode)
        {
            // Same odds as BallDropper.DropNextBall, two color balls in three, but nothing drops
            // in tutorial mode.
            int Value = Random.Range(1, 4);
            switch (Value)
            {
                case 1:
                    BD.Invoke("DropColorBall", 0.1f);
                    break;
                case 2:
                    BD.Invoke("DropColorBall", 0.1f);
                    break;
                case 3:
                    BD.Invoke("DropAllBall", 0.1f);
                    break;
            }
        }
    }

    void Start()
    {
        BD = GameObject.Find("Scripts").GetComponent<BallDropper>();
    }

    void FixedUpdate()
    {
        // Cleared each physics step, so OnTriggerEnter handles at most one trigger per step.
        isColliding = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (isColliding == false)
        {
            isColliding = true;
            if (other.tag == "Trash")
            {
                // Retagging comes before the game-state check, so a ball that lands while the game
                // is stopped still leaves the Trash set.
                other.tag = "In " + BasketColor + " Basket";
                if ((GameNUIControl.GameRunning) && (!GameNUIControl.GameOver))
                {
                    if (other.name == "CleaningBall")
                    {
                        Destroy(other.gameObject);
                        CleanBallInBasket();
                        DropNextBall();
                    }
                    else if ((other.name == "AllBall") || (other.name == BasketColor))
                    {
                        AllBallORColorBallInBasket();
                        var Balls = GameObject.FindGameObjectsWithTag("In " + BasketColor + " Basket");
                        // The count includes the ball just retagged; for example, with two balls
                        // already in, the third makes Length 3 and a cleaning ball is queued
                        // instead of a normal one.
                        if (Balls.Length >= 3)
                        {
                            if (!GameNUIControl.TutorialMode)
                            {
                                BD.Invoke("DropCleaningBall", 0.1f);
                            }
                        }
                        else
                        {
                            DropNextBall();
                        }
                    }
                    else if (GameNUIControl.GameRunning)
                    {
                        StartCoroutine(WrongBasketGameOver());
                    }
                }
            }
        }
    }
}
