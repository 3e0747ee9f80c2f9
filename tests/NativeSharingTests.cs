/*
 * Checks the sharing service's answers, collected in order through its callback. Posts and email
 * report success, and a gallery save copies the file under Gallery/<album> and grants
 * authorisation. A missing file answers failure and names its path. A 2 × 2 PNG written to
 * persistent data serves as the shared image.
 */
using System.Collections.Generic;
using System.IO;
using GarriRa;
using UnityEngine;
using Xunit;

public class NativeSharingTests : SceneTest
{
    private readonly List<(bool success, string extraInformation)> _answers = new List<(bool, string)>();
    private readonly string _image = Path.Combine(Application.persistentDataPath, "photo.png");

    public NativeSharingTests()
    {
        NativeSharing.Instance.OnShareCallback = (success, extraInformation) => _answers.Add((success, extraInformation));
        File.WriteAllBytes(_image, new Texture2D(2, 2).EncodeToPNG());
    }

    [Fact]
    public void PostsReachTheShareSheet()
    {
        var screenshot = Path.Combine(Application.persistentDataPath, "screenshot.png");
        // The screenshot is deleted first, so the PNG signature read below must come from posting
        // the texture, which writes screenshot.png.
        File.Delete(screenshot);

        NativeSharing.Instance.Post("text");
        NativeSharing.Instance.Post(_image, "image");
        NativeSharing.Instance.Post(_image, "image", "subject");
        NativeSharing.Instance.Post(new Texture2D(3, 3), "texture");

        // The answers are checked right after the calls, so each one arrives before its call
        // returns.
        Assert.Equal(new[] { (true, "shared"), (true, "shared"), (true, "shared"), (true, "shared") }, _answers);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(screenshot)[..4]);
    }

    [Fact]
    public void EmailReachesTheMailComposer()
    {
        NativeSharing.Instance.SendEmail("a@b.c", "subject", "message", _image);

        Assert.Equal(new[] { (true, "sent") }, _answers);
    }

    [Fact]
    public void GallerySaveCopiesTheImageAndGrantsAuthorisation()
    {
        // The save is what moves authorisation from NotDetermined to Granted.
        Assert.Equal(SharingAuthorisationStatus.NotDetermined, NativeSharing.Instance.GetAuthorisationStatus());

        NativeSharing.Instance.SaveImageToGallery(_image, "title", "description", "Tests");

        // The saved path is relative, so the copy lands under the test's working directory.
        Assert.Equal(new[] { (true, "Gallery/Tests/photo.png") }, _answers);
        Assert.Equal(File.ReadAllBytes(_image), File.ReadAllBytes("Gallery/Tests/photo.png"));
        Assert.Equal(SharingAuthorisationStatus.Granted, NativeSharing.Instance.GetAuthorisationStatus());
    }

    [Fact]
    public void MissingFilesAnswerFailure()
    {
        var missing = Path.Combine(Application.persistentDataPath, "missing.png");

        NativeSharing.Instance.Post(missing, "image");
        NativeSharing.Instance.SendEmail("a@b.c", "subject", "message", missing);

        Assert.Equal(new[] { (false, "missing file " + missing), (false, "missing file " + missing) }, _answers);
    }
}
