/*
 * Requests a target frame rate of 120 frames per second when the scene starts.
 */
using UnityEngine;

public class FrameRateControl : MonoBehaviour
{

    void Start()
    {
        Application.targetFrameRate = 120;
    }

}
