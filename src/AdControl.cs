using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows an advertisement through Unity's ad service; GameNUIControl.Replay calls it on every third replay.
/// </summary>
public class AdControl : MonoBehaviour
{
    public void ShowAd()
    {
        Advertisement.Show();
    }
}
