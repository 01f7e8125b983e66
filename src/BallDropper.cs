/*
 * Spawns falling balls and picks which kind comes next. Every drop opens the Doors animator and
 * instantiates a prefab at a random x between MinX and MaxX, at height Y and z 0. It then starts a
 * coroutine that closes the doors two seconds later. Each spawned ball is named after its kind,
 * tagged "Trash", parented under Container and made non-kinematic so physics moves it.
 */
using System.Collections;
using UnityEngine;

public class BallDropper : MonoBehaviour
{
    public Animator Doors;
    public Transform Container;
    public GameObject YellowBall;
    public GameObject GreenBall;
    public GameObject PinkBall;
    public GameObject AllBall;
    public GameObject CleaningBall;
    public float Y;
    public float MinX;
    public float MaxX;

    private void OpenDoors()
    {
        Doors.SetBool("Open", true);
    }

    private IEnumerator CloseDoor()
    {
        yield return new WaitForSeconds(2);
        Doors.SetBool("Open", false);
    }

    public void DropCleaningBall()
    {
        OpenDoors();
        var ball = Instantiate(CleaningBall, new Vector3(Random.Range(MinX, MaxX), Y, 0), Quaternion.identity) as GameObject;
        // The name and the "Trash" tag are what a basket's trigger matches on, so renaming either
        // changes how a catch is judged.
        ball.name = "CleaningBall";
        ball.tag = "Trash";
        ball.transform.parent = Container;
        ball.GetComponent<Rigidbody>().isKinematic = false;
        StartCoroutine(CloseDoor());
    }

    public void DropAllBall()
    {
        OpenDoors();
        var ball = Instantiate(AllBall, new Vector3(Random.Range(MinX, MaxX), Y, 0), Quaternion.identity) as GameObject;
        ball.name = "AllBall";
        ball.tag = "Trash";
        ball.transform.parent = Container;
        ball.GetComponent<Rigidbody>().isKinematic = false;
        StartCoroutine(CloseDoor());
    }

    public void DropColorBall()
    {
        OpenDoors();
        GameObject ball = null;
        // The integer overload excludes the upper bound, so value is 1, 2 or 3, and the same value
        // picks the prefab here and the name below.
        var value = Random.Range(1, 4);
        switch (value)
        {
            case 1:
                ball = YellowBall;
                break;
            case 2:
                ball = GreenBall;
                break;
            case 3:
                ball = PinkBall;
                break;
        }
        var ballColor = Instantiate(ball, new Vector3(Random.Range(MinX, MaxX), Y, 0), Quaternion.identity) as GameObject;
        switch (value)
        {
            case 1:
                // These names must equal a basket's BasketColor for the ball to count as a correct
                // catch there.
                ballColor.name = "Yellow";
                break;
            case 2:
                ballColor.name = "Green";
                break;
            case 3:
                ballColor.name = "Pink";
                break;
        }
        ballColor.tag = "Trash";
        ballColor.transform.parent = Container;
        ballColor.GetComponent<Rigidbody>().isKinematic = false;
        StartCoroutine(CloseDoor());
    }

    public void DropNextBall()
    {
        // Values 1 and 2 both drop a color ball and 3 drops an all ball, so color balls come two
        // times in three; cleaning balls are not chosen here.
        int Value = Random.Range(1, 4);
        switch (Value)
        {
            case 1:
                Invoke("DropColorBall", 0.1f);
                break;
            case 2:
                Invoke("DropColorBall", 0.1f);
                break;
            case 3:
                Invoke("DropAllBall", 0.1f);
                break;
        }
    }
}
