using System;
using System.Collections.Generic;
using System.IO;
using GarriRa;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using WelviTor;

/// <summary>
/// Does the host's part that Unity plays for these scripts: builds the objects, sets their
/// serialized fields and runs frames, then prints what each job gives.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Orientation runs first because it sets the 1920x1080 screen and the main camera that
        // DrawnCursor relies on; Performance and IntroVideo set their own screens.
        Orientation();
        Overrides();
        Sharing();
        DrawnCursor();
        Performance();
        IntroVideo();
    }

    private static void Orientation()
    {
        Console.WriteLine("== Orientation");
        Host.SetScreen(1920, 1080);
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        // The tagged camera is made first, so Camera.main finds it by the time this runs. 1920
        // wide by 1080 high counts as landscape.
        OrientationOverrideManager.OptimizedInit();
        Console.WriteLine($"Screen {Screen.width}x{Screen.height}: IsLandscape {OrientationOverrideManager.IsLandscape()}, IsPortrait {OrientationOverrideManager.IsPortrait()}");
    }

    private static void Overrides()
    {
        Console.WriteLine("== Orientation overrides: store values as portrait and landscape, then apply each");
        var box = new GameObject("Box").AddComponent<OrientationBoxColliderOverride>();
        var boxCollider = box.GetComponent<BoxCollider>();
        boxCollider.size = new Vector3(1, 2, 1);
        // Portrait takes size (1, 2, 1) with the default zero center, and landscape takes (3, 1,
        // 1) with center (0, 0.5, 0), so each apply shows a different pair.
        box.CopyBoxColliderValuesToPortrait();
        boxCollider.size = new Vector3(3, 1, 1);
        boxCollider.center = new Vector3(0, 0.5f, 0);
        box.CopyBoxColliderValuesToLandscape();
        ApplyBoth(box, () => $"size {boxCollider.size} center {boxCollider.center}");

        var sphere = new GameObject("Sphere").AddComponent<OrientationSphereColliderOverride>();
        var sphereCollider = sphere.GetComponent<SphereCollider>();
        sphereCollider.radius = 2;
        sphere.CopySphereColliderValuesToPortrait();
        sphereCollider.radius = 4;
        sphere.CopySphereColliderValuesToLandscape();
        ApplyBoth(sphere, () => $"radius {sphereCollider.radius} center {sphereCollider.center}");

        var cameraOverride = new GameObject("Camera").AddComponent<OrientationCameraOverride>();
        var camera = cameraOverride.GetComponent<Camera>();
        camera.farClipPlane = 500;
        // Portrait keeps the default near plane of 0.3 with far 500; landscape takes near 1 and
        // far 2000.
        cameraOverride.CopyCameraDataToPortraitOverride();
        camera.nearClipPlane = 1;
        camera.farClipPlane = 2000;
        cameraOverride.CopyCameraDataToLandscapeOverride();
        ApplyBoth(cameraOverride, () => $"near {camera.nearClipPlane} far {camera.farClipPlane}");

        var renderer = new GameObject("Mesh").AddComponent<Renderer>();
        var materialOverride = renderer.gameObject.AddComponent<OrientationMaterialOverride>();
        renderer.sharedMaterial = new Material(new Shader("Tall")) { name = "Tall" };
        materialOverride.CopyRendererMaterialToPortraitOverride();
        renderer.sharedMaterial = new Material(new Shader("Wide")) { name = "Wide" };
        materialOverride.CopyRendererMaterialToLandscapeOverride();
        ApplyBoth(materialOverride, () => $"material {renderer.sharedMaterial.name}");

        var material = new Material(new Shader("Glow", "_Glow", "_Offset"));
        var floats = new GameObject("Floats").AddComponent<OrientationMaterialFloatPropertyOverride>();
        Host.SetField(floats, "_material", material);
        Host.SetField(floats, "_propertyPairsPortrait", new List<OrientationMaterialFloatPropertyOverride.PropertyPair>
        {
            new OrientationMaterialFloatPropertyOverride.PropertyPair { propertyName = "_Glow" }
        });
        // SetField bypasses any change handling, so the hook is called by hand after a list is
        // replaced.
        floats.OnPortraitOverridesChanged();
        material.SetFloat("_Glow", 0.25f);
        // Portrait captures _Glow at 0.25 and landscape at 0.75.
        floats.CopyMaterialPropertyValueToPortraitOverride();
        material.SetFloat("_Glow", 0.75f);
        floats.CopyMaterialPropertyValueToLandscapeOverride();
        ApplyBoth(floats, () => $"_Glow {material.GetFloat("_Glow")}");

        var vectors = new GameObject("Vectors").AddComponent<OrientationMaterialVector3PropertyOverride>();
        Host.SetField(vectors, "_material", material);
        Host.SetField(vectors, "_propertyPairsLandscape", new List<OrientationMaterialVector3PropertyOverride.PropertyPair>
        {
            new OrientationMaterialVector3PropertyOverride.PropertyPair { propertyName = "_Offset", propertyValue = new Vector3(2, 0, 0) }
        });
        vectors.OnLandscapeOverridesChanged();
        material.SetVector("_Offset", new Vector3(0, 3, 0));
        // Landscape's (2, 0, 0) comes from the list itself. Only portrait copies the material's
        // current (0, 3, 0).
        vectors.CopyMaterialPropertyValueToPortraitOverride();
        ApplyBoth(vectors, () => $"_Offset {(Vector3)material.GetVector("_Offset")}");
        Console.WriteLine($"{vectors.GetShortName()} valid names: {vectors.IsPortraitDataValid()}");
        Host.SetField(vectors, "_propertyPairsLandscape", new List<OrientationMaterialVector3PropertyOverride.PropertyPair>
        {
            new OrientationMaterialVector3PropertyOverride.PropertyPair { propertyName = "_Missing" }
        });
        // The Glow shader declares only _Glow and _Offset, so _Missing is a name the material's
        // HasProperty rejects.
        Console.WriteLine($"{vectors.GetShortName()} with _Missing listed, valid names: {vectors.IsLandscapeDataValid()}");
    }

    private static void ApplyBoth(IOrientationOverride orientationOverride, Func<string> target)
    {
        orientationOverride.ApplyPortraitOverrides();
        PrintStatus("portrait ", orientationOverride, target);
        // Portrait is applied and printed first, then landscape, so each line shows the state one
        // apply leaves.
        orientationOverride.ApplyLandscapeOverridesBatch("Apply landscape");
        PrintStatus("landscape", orientationOverride, target);
    }

    private static void PrintStatus(string applied, IOrientationOverride o, Func<string> target)
    {
        Console.WriteLine($"{o.GetShortName(),-5} {applied} applied: {target()} | portrait {o.IsDataPortrait()}, landscape {o.IsDataLandscape()}, in sync {o.IsDataInSync()}");
    }

    private static void Sharing()
    {
        Console.WriteLine("== Native sharing (the device stand-in prints what it receives)");
        var sharing = NativeSharing.Instance;
        // The handler is set before any call, so every reply from the device side is printed.
        sharing.OnShareCallback = (success, extraInformation) => Console.WriteLine($"callback: success {success}, \"{extraInformation}\"");
        Console.WriteLine($"Authorisation before: {sharing.GetAuthorisationStatus()}");
        var image = Path.Combine(Application.persistentDataPath, "photo.png");
        // A real PNG is written so that the path exists. The last Post uses a path that is never
        // written.
        File.WriteAllBytes(image, new Texture2D(4, 4).EncodeToPNG());
        sharing.Post("Hello from the example");
        sharing.Post(image, "A photo");
        sharing.Post(image, "A photo by mail", "Our photo");
        sharing.Post(new Texture2D(8, 8), "A screenshot");
        sharing.SendEmail("friend@example.com", "Hi", "See the attachment", image);
        sharing.SaveImageToGallery(image, "Photo", "A blank photo", "Example");
        Console.WriteLine($"Authorisation after: {sharing.GetAuthorisationStatus()}");
        sharing.Post(Path.Combine(Application.persistentDataPath, "missing.png"), "A missing photo");
    }

    private static void DrawnCursor()
    {
        Console.WriteLine("== Drawn cursor on a 1920x1080 screen, canvas 960x540 at scale 2");
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        var canvasRect = canvas.gameObject.AddComponent<RectTransform>();
        // With the canvas at scale 2, screen pixels become canvas units by halving. For example,
        // (400, 300) lands at (200, 150).
        canvasRect.sizeDelta = new Vector2(960, 540);
        canvasRect.localScale = new Vector3(2, 2, 1);
        var image = new GameObject("Cursor Image").AddComponent<RawImage>();
        image.material = new Material(new Shader("Cursor", "_Fill", "_Alpha", "_GradientTex"));
        var sharedMaterial = image.material;
        var shadow = new GameObject("Drop Shadow").AddComponent<RawImage>();

        // The scene's fields are set before the cursor wakes, as loading a scene does.
        var cursorObject = new GameObject("Cursor");
        cursorObject.SetActive(false);
        var cursorRect = cursorObject.AddComponent<RectTransform>();
        var cursor = cursorObject.AddComponent<MVCursor>();
        var cursorRenderer = cursorObject.GetComponent<CursorRenderer>();
        Host.SetField(cursor, "_canvas", canvas);
        Host.SetField(cursor, "_mouseRect", cursorRect);
        Host.SetField(cursor, "_cursorRenderer", cursorRenderer);
        Host.SetField(cursorRenderer, "_cursorPref", MakeCursorPref("Arrow", 50));
        Host.SetField(cursorRenderer, "_cursorImage", image);
        Host.SetField(cursorRenderer, "_dropShadowImage", shadow);
        Host.SetField(cursorRenderer, "_mouseRect", cursorRect);
        // This activation runs the cursor's startup, now that every field it reads is set.
        cursorObject.SetActive(true);
        var swapCursor = new GameObject("Swap").AddComponent<SwapCursor>();
        // The null slot and index 5 check that Swap keeps the current pref when the chosen one is
        // missing or out of range.
        swapCursor._cursors = new[] { MakeCursorPref("Hand", 80), null };

        Console.WriteLine($"Service instance set: {Service<MVCursor>.Instance == cursor}, system cursor visible {Cursor.visible}, {Cursor.lockState}, glow keyword {Shader.IsKeywordEnabled("GLOBAL_MOUSE_CENTERED_GLOW_ON")}");
        MoveCursor("moved to (400, 300)", cursor, new Vector2(400, 300), cursorRect, image, shadow);
        // The cursor draws with its own copy of the material, so the shared material's _Fill stays
        // as it was.
        Console.WriteLine($"Draws its own material copy: {image.material != sharedMaterial}, shared material's _Fill {sharedMaterial.GetFloat("_Fill")}");
        MoveCursor("moved to (1000, 700)", cursor, new Vector2(1000, 700), cursorRect, image, shadow);
        // Halving gives (1250, -20), which lies off the 960x540 canvas.
        MoveCursor("moved outside to (2500, -40)", cursor, new Vector2(2500, -40), cursorRect, image, shadow);
        Console.WriteLine($"_mousePosition {Shader.GetGlobalVector("_mousePosition")}");
        cursor.ShowClickedCursor();
        MoveCursor("clicked, input enabled", cursor, new Vector2(400, 300), cursorRect, image, shadow);
        cursor.ShowDefaultCursor();
        MoveCursor("released", cursor, new Vector2(400, 300), cursorRect, image, shadow);
        // With game input off, a click shows clickedSizeInputDisabled (40) at half alpha; over UI
        // a click shows the full clicked cursor again.
        cursor.DisableGameCursor();
        cursor.ShowClickedCursor();
        MoveCursor("clicked, game input disabled", cursor, new Vector2(400, 300), cursorRect, image, shadow);
        cursor.SetIsOverUI(true);
        cursor.ShowClickedCursor();
        MoveCursor("clicked over UI", cursor, new Vector2(400, 300), cursorRect, image, shadow);
        cursor.ShowDefaultCursor();
        // Game input is turned back on so the hide and show steps start from the normal state.
        cursor.EnableGameCursor();
        cursor.HideCursor();
        MoveCursor("hidden", cursor, new Vector2(400, 300), cursorRect, image, shadow);
        cursor.ShowCursor();
        MoveCursor("shown", cursor, new Vector2(400, 300), cursorRect, image, shadow);
        swapCursor.Swap(0);
        MoveCursor("swapped to Hand", cursor, new Vector2(400, 300), cursorRect, image, shadow);
        swapCursor.Swap(1);
        swapCursor.Swap(5);
        MoveCursor("empty slot, index 5 ignored", cursor, new Vector2(400, 300), cursorRect, image, shadow);
    }

    private static CursorPref MakeCursorPref(string name, float maxSize)
    {
        var pref = ScriptableObject.CreateInstance<CursorPref>();
        pref.cursorImage = new Texture2D(32, 32) { name = name };
        pref.dropShadowImage = new Texture2D(32, 32) { name = name + " Shadow" };
        pref.sdfImage = new Texture2D(32, 32) { name = name + " SDF" };
        pref.cursorColourEnabled = new Color(1, 1, 1);
        pref.dropShadowColourEnabled = new Color(0, 0, 0, 0.5f);
        pref.maxSize = maxSize;
        pref.clickedSizeInputDisabled = 40;
        return pref;
    }

    /// <summary>
    /// Runs half a second of frames, handing the pointer to the cursor each frame as the game's
    /// input does, then prints what the cursor shows.
    /// </summary>
    private static void MoveCursor(string step, MVCursor cursor, Vector2 pointer, RectTransform cursorRect, RawImage image, RawImage shadow)
    {
        // Thirty frames give the eased size and fill time to settle before the values are printed.
        for (int frame = 0; frame < 30; frame++)
        {
            Host.RunFrame();
            cursor.OnUpdate(pointer);
        }
        var material = image.material;
        Console.WriteLine($"{step,-29} active {cursor.gameObject.activeSelf}, position {cursorRect.anchoredPosition}, size {cursorRect.sizeDelta.x:F1}, "
            + $"_Fill {material.GetFloat("_Fill"):F2}, _Alpha {material.GetFloat("_Alpha")}, textures {image.texture.name} / {shadow.texture.name} / {material.GetTexture("_GradientTex").name}");
    }

    private static void Performance()
    {
        Console.WriteLine("== Performance settings on a 1920x1080 screen that lists 1280x720, 1920x1080 twice and 400x300");
        // The duplicate 1920x1080 and the small 400x300 show what the available list keeps of such
        // entries.
        Host.SetScreen(1920, 1080, Size(1280, 720), Size(1920, 1080), Size(1920, 1080), Size(400, 300));
        var settings = PerformanceSettings.Instance;
        settings.Init(PerformanceSettings.AALevel._2, 60);
        var resolutions = settings.GetAvailableResolutions();
        Console.WriteLine($"Resolutions: {string.Join(", ", resolutions)}; current index {PerformanceSettings.GetCurrentResolutionIdx(resolutions)}");
        Console.WriteLine($"Anti-aliasing levels: {string.Join(", ", settings.GetAvailableAntiAliasingLevels())}; current {settings.currentAALevel}");
        settings.SetAndSaveResolution(new Vector2Int(1280, 720));
        // 1024x768 is not among the resolutions the screen lists.
        settings.SetAndSaveResolution(new Vector2Int(1024, 768));
        settings.SetAndSaveAntiAliasingLevel(PerformanceSettings.AALevel._8);
        settings.SetAndSaveFrameRate(30);
        // One frame runs so the host can apply the requests before the engine values are read
        // back.
        Host.RunFrame();
        Console.WriteLine($"Engine reports: screen {Screen.width}x{Screen.height}, antiAliasing {QualitySettings.antiAliasing}, targetFrameRate {Application.targetFrameRate}, current index {PerformanceSettings.GetCurrentResolutionIdx(resolutions)}");
        Console.WriteLine($"Stored: {CommonPlayerPrefs.RESOLUTION_X} {PlayerPrefs.GetInt(CommonPlayerPrefs.RESOLUTION_X)}, {CommonPlayerPrefs.RESOLUTION_Y} {PlayerPrefs.GetInt(CommonPlayerPrefs.RESOLUTION_Y)}, "
            + $"{CommonPlayerPrefs.ANTI_ALIASING} {PlayerPrefs.GetInt(CommonPlayerPrefs.ANTI_ALIASING)}, {CommonPlayerPrefs.FRAME_RATE} {PlayerPrefs.GetInt(CommonPlayerPrefs.FRAME_RATE)}");
    }

    private static Resolution Size(int width, int height)
    {
        return new Resolution { width = width, height = height };
    }

    private static void IntroVideo()
    {
        Console.WriteLine("== Intro video on a 1920x1080 screen, a 10 s clip, frames of 0.5 s");
        Host.SetScreen(1920, 1080);
        var videoObject = new GameObject("Intro Video");
        videoObject.SetActive(false);
        var player = videoObject.AddComponent<VideoPlayer>();
        player.length = 10;
        var video = videoObject.AddComponent<AppleArcadeVideo>();
        Host.SetField(video, "_videoPlayer", player);
        Host.SetField(video, "_playOnStart", true);
        video.OnVideoCompleted = () => Console.WriteLine("OnVideoCompleted called");
        videoObject.SetActive(true);
        // This first frame runs the start, which plays the clip because _playOnStart is set.
        Host.RunFrame(0.5f);
        Console.WriteLine($"First viewing plays {Path.GetRelativePath(Application.streamingAssetsPath, player.url)}");
        // Four frames reach 2 s into the first viewing; a key press there does not skip.
        PlayVideo(video, player, 4, true);
        // Thirty frames would reach 15 s, past the 10 s clip. The loop stops once completion
        // deactivates the object.
        PlayVideo(video, player, 30, false);

        // Completion deactivated the object, so it is reactivated before the second viewing.
        videoObject.SetActive(true);
        video.StartVideo();
        Console.WriteLine($"Second viewing plays {Path.GetRelativePath(Application.streamingAssetsPath, player.url)}");
        // The first key comes before a fifth of the 10 s clip (2 s) and is ignored; the second
        // comes after it and ends the video.
        PlayVideo(video, player, 2, true);
        PlayVideo(video, player, 3, true);
    }

    /// <summary>
    /// Runs frames while the clip plays, then presses a key if asked, and prints the state.
    /// </summary>
    private static void PlayVideo(AppleArcadeVideo video, VideoPlayer player, int frames, bool pressKey)
    {
        // This loop stops early once the video deactivates its object.
        for (int frame = 0; frame < frames && video.gameObject.activeSelf; frame++) Host.RunFrame(0.5f);
        if (pressKey)
        {
            Host.PressKey();
            Host.RunFrame(0.5f);
        }
        Console.WriteLine($"{(pressKey ? "key pressed" : "played on")} at {player.time:F1} s: Complete {video.Complete}, active {video.gameObject.activeSelf}, playing {player.isPlaying}");
    }
}
