/*
 * Every three seconds, scales the downward ConstantForce on each Trash ball and both FanForce
 * strengths up with ScoreHolder.Score.
 */
using UnityEngine;

public class DifficultyControl : MonoBehaviour
{

    private void DifficultyChange()
    {
        var Balls = GameObject.FindGameObjectsWithTag("Trash");
        foreach (var Ball in Balls)
        {
            // At Score 100 this gives a y force of -7.5, a side fan force of 45 and a base fan
            // force of 90.
            Ball.GetComponent<ConstantForce>().force = new Vector3(0, ScoreHolder.Score / 50 * -2.5f - 2.5f, 0);
        }
        GetComponent<FanForce>().SideFanForce = ScoreHolder.Score / 50 * 5 + 35;
        GetComponent<FanForce>().BaseFanForce = ScoreHolder.Score / 50 * 10 + 70;
    }

    void Start()
    {
        InvokeRepeating("DifficultyChange", 0, 3);
    }
}
