/*
 * Checks how PerformanceSettings chooses and keeps resolution, anti-aliasing and frame rate. The
 * constructor clears s_instance, sets a 1920x1080 screen with a resolution list, and saves prefs
 * for 1280x720, AA 4 and 30 fps. Engine() runs a frame and then reads the values back.
 */
using UnityEngine;
using WelviTor;
using Xunit;
using static WelviTor.PerformanceSettings;

public class PerformanceSettingsTests : SceneTest
{
    public PerformanceSettingsTests()
    {
        SetStatic(typeof(PerformanceSettings), "s_instance", null);
        // The list holds a duplicate 1920x1080 and a 400x300 entry, which ListsComeFromTheScreen
        // expects to be left out of the available resolutions.
        Host.SetScreen(1920, 1080, Size(1280, 720), Size(1920, 1080), Size(1920, 1080), Size(400, 300));
        PlayerPrefs.SetInt(CommonPlayerPrefs.ANTI_ALIASING, 4);
        PlayerPrefs.SetInt(CommonPlayerPrefs.RESOLUTION_X, 1280);
        PlayerPrefs.SetInt(CommonPlayerPrefs.RESOLUTION_Y, 720);
        PlayerPrefs.SetInt(CommonPlayerPrefs.FRAME_RATE, 30);
    }

    private static Resolution Size(int width, int height)
    {
        return new Resolution { width = width, height = height };
    }

    private static (int, int, int, int) Engine()
    {
        Host.RunFrame();
        return (Screen.width, Screen.height, QualitySettings.antiAliasing, Application.targetFrameRate);
    }

    [Fact]
    public void InitAppliesSavedSettingsOnce()
    {
        // On a landscape screen the saved prefs override these arguments, giving AA 4 and 30 fps.
        Instance.Init(AALevel._2, 60);
        Assert.Equal((1280, 720, 4, 30), Engine());
        Assert.True(Instance.isInitialised);

        Instance.SetAndSaveFrameRate(45);
        // A second Init changes nothing: AA stays 4 rather than 0, and the 45 fps saved above
        // stays.
        Instance.Init(AALevel._0, 60);
        Assert.Equal((1280, 720, 4, 45), Engine());
    }

    [Fact]
    public void PortraitInitAppliesDefaultsAndKeepsSavedValues()
    {
        Host.SetScreen(1080, 1920, Size(720, 1280), Size(1080, 1920));

        // On a portrait screen the saved prefs are not applied, so the full screen, AA 2 and 60
        // fps are used while FRAME_RATE stays saved as 30.
        Instance.Init(AALevel._2, 60);

        Assert.Equal((1080, 1920, 2, 60), Engine());
        Assert.Equal(30, PlayerPrefs.GetInt(CommonPlayerPrefs.FRAME_RATE));
    }

    [Fact]
    public void InitMovesATooSmallScreenToTheNearestHeight()
    {
        PlayerPrefs.DeleteAll();
        Host.SetScreen(300, 200, Size(1280, 720), Size(640, 480), Size(800, 600));

        // With no prefs, 640x480 is expected, because 480 is the listed height nearest to 200.
        Instance.Init(AALevel._0, 60);
        Host.RunFrame();

        Assert.Equal((640, 480), (Screen.width, Screen.height));
    }

    [Fact]
    public void ListsComeFromTheScreen()
    {
        var resolutions = Instance.GetAvailableResolutions();

        Assert.Equal(new[] { new Vector2Int(1280, 720), new Vector2Int(1920, 1080) }, resolutions);
        // Index 1, since the screen is still 1920x1080; an empty list gives -1.
        Assert.Equal(1, GetCurrentResolutionIdx(resolutions));
        Assert.Equal(-1, GetCurrentResolutionIdx(new System.Collections.Generic.List<Vector2Int>()));
        Assert.Equal(new[] { AALevel._0, AALevel._2, AALevel._4, AALevel._8 }, Instance.GetAvailableAntiAliasingLevels());
        QualitySettings.antiAliasing = 8;
        Assert.Equal(AALevel._8, Instance.currentAALevel);
    }

    [Fact]
    public void WithoutAScreenListTheScreenIsDividedElseUsedAsItIs()
    {
        Host.SetScreen(1920, 1080);
        // Without a list, six sizes are expected in steps of one eighth of the screen, from 3/8
        // (720x405) up to the full 1920x1080.
        Assert.Equal(new[] { new Vector2Int(720, 405), new Vector2Int(960, 540), new Vector2Int(1200, 675), new Vector2Int(1440, 810), new Vector2Int(1680, 945), new Vector2Int(1920, 1080) },
            Instance.GetAvailableResolutions());

        Host.SetScreen(300, 200);
        Assert.Equal(new[] { new Vector2Int(300, 200) }, Instance.GetAvailableResolutions());
    }

    [Fact]
    public void SetAndSaveStoresAndAppliesListedValuesOnly()
    {
        PlayerPrefs.DeleteAll();

        // 1024x768 is not in the list, so nothing is saved and the screen stays 1920x1080.
        Instance.SetAndSaveResolution(new Vector2Int(1024, 768));
        Assert.False(PlayerPrefs.HasKey(CommonPlayerPrefs.RESOLUTION_X));
        Assert.Equal((1920, 1080), (Screen.width, Screen.height));

        Instance.SetAndSaveResolution(new Vector2Int(1280, 720));
        Instance.SetAndSaveAntiAliasingLevel(AALevel._8);
        Instance.SetAndSaveFrameRate(120);
        Assert.Equal((1280, 720, 8, 120), Engine());
        Assert.Equal((1280, 720, 8, 120), (PlayerPrefs.GetInt(CommonPlayerPrefs.RESOLUTION_X), PlayerPrefs.GetInt(CommonPlayerPrefs.RESOLUTION_Y),
            PlayerPrefs.GetInt(CommonPlayerPrefs.ANTI_ALIASING), PlayerPrefs.GetInt(CommonPlayerPrefs.FRAME_RATE)));
    }
}
