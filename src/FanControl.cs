/*
 * Links three scrollbars to the positions of three fans and starts or stops each fan through its
 * animator's "Run" flag. Start caches each fan's fixed coordinates and the span between the Min
 * and Max bounds, then centers all scrollbars. Update then places the side fans vertically and the
 * base fan horizontally by linear interpolation from the scrollbar values. FanForce reads the
 * "Run" flags to decide which fans push.
 */
using UnityEngine;
using UnityEngine.UI;

public class FanControl : MonoBehaviour
{
    public GameObject LeftFan;
    public GameObject RightFan;
    public GameObject BaseFan;
    public Scrollbar LFScroll;
    public Scrollbar RFScroll;
    public Scrollbar BFScroll;
    public float MinX;
    public float MaxX;
    public float MinY;
    public float MaxY;

    private Animator LeftFanAnimator;
    private Animator RightFanAnimator;
    private Animator BaseFanAnimator;
    private float XMultiplier;
    private float YMultiplier;
    private float SideFansLX;
    private float SideFansRX;
    private float SideFansZ;
    private float BaseFanY;
    private float BaseFanZ;

    public void ResetFanPositions()
    {
        // A value of 0.5 puts each fan midway between its bounds.
        LFScroll.value = RFScroll.value = BFScroll.value = 0.5f;
    }

    public void TurnOnLeftFan()
    {
        LeftFanAnimator.SetBool("Run", true);
    }

    public void TurnOffLeftFan()
    {
        LeftFanAnimator.SetBool("Run", false);
    }

    public void TurnOnRightFan()
    {
        RightFanAnimator.SetBool("Run", true);
    }

    public void TurnOffRightFan()
    {
        RightFanAnimator.SetBool("Run", false);
    }

    public void TurnOnBaseFan()
    {
        BaseFanAnimator.SetBool("Run", true);
    }

    public void TurnOffBaseFan()
    {
        BaseFanAnimator.SetBool("Run", false);
    }

    void Start()
    {
        // Each fan object needs a child named "Fan" carrying an Animator.
        LeftFanAnimator = LeftFan.transform.Find("Fan").GetComponent<Animator>();
        RightFanAnimator = RightFan.transform.Find("Fan").GetComponent<Animator>();
        BaseFanAnimator = BaseFan.transform.Find("Fan").GetComponent<Animator>();
        YMultiplier = MaxY - MinY;
        XMultiplier = MaxX - MinX;
        SideFansLX = LeftFan.transform.position.x;
        SideFansRX = RightFan.transform.position.x;
        // Both side fans share the left fan's z.
        SideFansZ = LeftFan.transform.position.z;
        BaseFanY = BaseFan.transform.position.y;
        BaseFanZ = BaseFan.transform.position.z;
        LFScroll.value = RFScroll.value = BFScroll.value = 0.5f;
    }

    void Update()
    {
        // For example, MinY -2, MaxY 4 and a scrollbar value of 0.25 give y = -2 + 6 * 0.25 =
        // -0.5.
        LeftFan.transform.position = new Vector3(SideFansLX, MinY + YMultiplier * LFScroll.value, SideFansZ);
        RightFan.transform.position = new Vector3(SideFansRX, MinY + YMultiplier * RFScroll.value, SideFansZ);
        BaseFan.transform.position = new Vector3(MinX + XMultiplier * BFScroll.value, BaseFanY, BaseFanZ);
    }
}
