using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class BuildTests
{
    [Fact]
    public void ScriptsRunOnTheStandIn()
    {
        Engine.Reset();
        new GameObject("Scripts").AddComponent<AdControl>().ShowAd();
        Assert.Equal(1, Advertisement.shown);
    }
}
