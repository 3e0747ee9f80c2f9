/*
 * Checks that orientation follows screen shape after OptimizedInit: the default 1920x1080 screen
 * is landscape and 1080x1920 is portrait.
 */
using GarriRa;
using UnityEngine;
using Xunit;

public class OrientationTests : SceneTest
{
    [Fact]
    public void OrientationComesFromTheMainCameraAspect()
    {
        OrientationOverrideManager.OptimizedInit();
        Assert.True(OrientationOverrideManager.IsLandscape());
        Assert.False(OrientationOverrideManager.IsPortrait());

        Host.SetScreen(1080, 1920);
        Assert.False(OrientationOverrideManager.IsLandscape());
        Assert.True(OrientationOverrideManager.IsPortrait());

        Host.SetScreen(1000, 1000);
        // A square screen is expected to count as portrait, not landscape.
        Assert.True(OrientationOverrideManager.IsPortrait());
    }
}
