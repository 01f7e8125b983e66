/*
 * Each frame, pushes every ball tagged TrashTag that sits in front of a running fan: the left fan
 * pushes right, the right fan pushes left and the base fan pushes up. A fan counts as running
 * while its animator's "Run" bool is set, which FanControl toggles. A ball is affected when it
 * lies within EffectedY of a side fan's height, or within EffectedX of the base fan's x, and also
 * within RangeX or RangeY in straight-line distance. The force falls linearly from full at the fan
 * to zero at the range edge.
 */
using UnityEngine;

public class FanForce : MonoBehaviour
{
    public string TrashTag;
    public Animator LeftFan;
    public Animator RightFan;
    public Animator BaseFan;
    public float EffectedX;
    public float EffectedY;
    public float RangeX;
    public float RangeY;
    public float SideFanForce;
    public float BaseFanForce;

    private float LMinY;
    private float LMaxY;
    private float RMinY;
    private float RMaxY;
    private float BMinX;
    private float BMaxX;

    /// <summary>
    /// Recomputed every Update because FanControl moves the fans each frame from the scrollbars.
    /// </summary>
    private void UpdateEffectedArea()
    {
        LMinY = LeftFan.transform.position.y - EffectedY;
        LMaxY = LeftFan.transform.position.y + EffectedY;
        RMinY = RightFan.transform.position.y - EffectedY;
        RMaxY = RightFan.transform.position.y + EffectedY;
        BMinX = BaseFan.transform.position.x - EffectedX;
        BMaxX = BaseFan.transform.position.x + EffectedX;
    }

    void Start()
    {
        UpdateEffectedArea();
    }

    void Update()
    {
        UpdateEffectedArea();
        if (LeftFan.GetBool("Run"))
        {
            // The scene is searched separately for each running fan, so up to three searches
            // happen per frame.
            GameObject[] Balls = GameObject.FindGameObjectsWithTag(TrashTag);
            foreach (var Ball in Balls)
            {
                if (Ball.transform.position.y >= LMinY && Ball.transform.position.y <= LMaxY
                    && Vector3.Distance(LeftFan.transform.position, Ball.transform.position) <= RangeX)
                {
                    // For example, with RangeX 10 and a distance of 4, Percent is 0.6, so the ball
                    // gets 60 percent of SideFanForce.
                    var Percent = (RangeX - Vector3.Distance(LeftFan.transform.position, Ball.transform.position)) / RangeX;
                    Ball.GetComponent<Rigidbody>().AddForce(Vector3.right * SideFanForce * Percent);
                }
            }
        }
        if (RightFan.GetBool("Run"))
        {
            GameObject[] Balls = GameObject.FindGameObjectsWithTag(TrashTag);
            foreach (var Ball in Balls)
            {
                if (Ball.transform.position.y >= RMinY && Ball.transform.position.y <= RMaxY
                    && Vector3.Distance(RightFan.transform.position, Ball.transform.position) <= RangeX)
                {
                    var Percent = (RangeX - Vector3.Distance(RightFan.transform.position, Ball.transform.position)) / RangeX;
                    // The negated right vector pushes balls leftward, away from the right fan.
                    Ball.GetComponent<Rigidbody>().AddForce(-Vector3.right * SideFanForce * Percent);
                }
            }
        }
        if (BaseFan.GetBool("Run"))
        {
            GameObject[] Balls = GameObject.FindGameObjectsWithTag(TrashTag);
            foreach (var Ball in Balls)
            {
                if (Ball.transform.position.x >= BMinX && Ball.transform.position.x <= BMaxX
                    && Vector3.Distance(BaseFan.transform.position, Ball.transform.position) <= RangeY)
                {
                    var Percent = (RangeY - Vector3.Distance(BaseFan.transform.position, Ball.transform.position)) / RangeY;
                    Ball.GetComponent<Rigidbody>().AddForce(Vector3.up * BaseFanForce * Percent);
                }
            }
        }
    }
}
