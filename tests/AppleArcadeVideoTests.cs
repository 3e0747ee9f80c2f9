/*
 * Drives the intro video component through simulated half-second frames, using empty placeholder
 * clips in StreamingAssets. The tests check which file the screen's ratio and orientation select,
 * that playing to the end completes the video and deactivates the object, and when a key press may
 * skip. Each test builds a fresh inactive object whose player reports a ten-second clip, and sets
 * the component's private fields by reflection.
 */
using System.IO;
using GarriRa;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

public class AppleArcadeVideoTests : SceneTest
{
    private readonly VideoPlayer _player;
    private readonly AppleArcadeVideo _video;
    private int _completedCalls;

    public AppleArcadeVideoTests()
    {
        var videoObject = new GameObject();
        videoObject.SetActive(false);
        _player = videoObject.AddComponent<VideoPlayer>();
        _player.length = 10;
        _video = videoObject.AddComponent<AppleArcadeVideo>();
        Host.SetField(_video, "_videoPlayer", _player);
        Host.SetField(_video, "_playOnStart", true);
        _video.OnVideoCompleted = () => _completedCalls++;
        MakeVideos("16x9", "16x9_Landscape");
    }

    /// <summary>
    /// Recreates the ratio folder so it holds only the named clips, leaving no files from earlier
    /// tests to match; the clips can be empty because the player never reads them.
    /// </summary>
    private static string MakeVideos(string ratio, params string[] names)
    {
        var folder = Path.Combine(AppleArcadeVideo.streamingAssetsPath, ratio);
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Directory.CreateDirectory(folder);
        foreach (var name in names) File.WriteAllBytes(Path.Combine(folder, name + ".mp4"), new byte[0]);
        return folder;
    }

    /// <summary>
    /// Runs frames of half a second, pressing a key in the last one if asked.
    /// </summary>
    private static void Frames(int count, bool pressKeyAtEnd = false)
    {
        // The loop runs count - 1 frames, so the key press comes just before the final frame;
        // Frames(1) runs one frame.
        for (int i = 1; i < count; i++) Host.RunFrame(0.5f);
        if (pressKeyAtEnd) Host.PressKey();
        Host.RunFrame(0.5f);
    }

    [Fact]
    public void IntroVideoPlaysToItsEndAndCompletes()
    {
        _video.gameObject.SetActive(true);
        Frames(1);
        Assert.Equal(Path.Combine(AppleArcadeVideo.streamingAssetsPath, "16x9", "16x9_Landscape.mp4"), _player.url);
        Assert.True(_player.isPlaying);

        // At half a second per frame, twenty frames cover the ten-second length.
        Frames(20);
        Assert.True(_video.Complete);
        Assert.False(_video.gameObject.activeSelf);
        Assert.Equal(1, _completedCalls);
        Assert.True(PlayerPrefs.HasKey("WATCH_VIDEO_ONCE"));
    }

    [Fact]
    public void RatioAndOrientationPickTheFile()
    {
        var tall = MakeVideos("19.5x9", "19.5x9_Portrait", "19.5x9_Landscape");
        // 2340 / 1080 ≈ 2.167, the same as 19.5 / 9, and height exceeds width, so the portrait
        // clip is wanted; below, 2048 / 1536 is 4 / 3.
        Host.SetScreen(1080, 2340);
        _video.StartVideo();
        Assert.Equal(Path.Combine(tall, "19.5x9_Portrait.mp4"), _player.url);

        var square = MakeVideos("4x3", "4x3_Landscape");
        Host.SetScreen(2048, 1536);
        _video.StartVideo();
        Assert.Equal(Path.Combine(square, "4x3_Landscape.mp4"), _player.url);
    }

    [Fact]
    public void WithoutTheRatioFileTheTallestFittingHeightIsPicked()
    {
        var folder = MakeVideos("16x10", "16x10_Landscape_1080", "16x10_Landscape_2160", "16x10_Portrait_1200");
        // No plain 16x10_Landscape clip exists, so a height-tagged one is chosen: 1080 fits the
        // 1200-pixel screen and 2160 does not.
        Host.SetScreen(1920, 1200);
        _video.StartVideo();
        Assert.Equal(Path.Combine(folder, "16x10_Landscape_1080.mp4"), _player.url);

        Host.SetScreen(1200, 1920);
        _video.StartVideo();
        Assert.Equal(Path.Combine(folder, "16x10_Portrait_1200.mp4"), _player.url);
    }

    [Fact]
    public void KeysSkipOnlyAfterAFullViewingAndAFifthOfTheClip()
    {
        _video.gameObject.SetActive(true);
        // A key after three seconds of the first viewing is ignored. The next twenty frames run
        // the clip out and deactivate the object, so it is switched on again for the replay.
        Frames(6, true);
        Assert.False(_video.Complete);

        Frames(20);
        _video.gameObject.SetActive(true);
        _video.StartVideo();
        // On the replay, 1.5 s is under a fifth of the 10 s clip (2 s), so the key is ignored; at
        // 3 s it skips, stopping playback and counting a second completion.
        Frames(3, true);
        Assert.False(_video.Complete);
        Frames(3, true);
        Assert.True(_video.Complete);
        Assert.False(_player.isPlaying);
        Assert.Equal(2, _completedCalls);
    }
}
