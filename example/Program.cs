using System;
using GarriRa;
using UnityEngine;

/// <summary>
/// Does the host's part that Unity plays for these scripts: builds the objects, sets their
/// serialized fields and runs frames, then prints what each job gives.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Orientation();
    }

    private static void Orientation()
    {
        Console.WriteLine("== Orientation");
        Host.SetScreen(1920, 1080);
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        OrientationOverrideManager.OptimizedInit();
        Console.WriteLine($"Screen {Screen.width}x{Screen.height}: IsLandscape {OrientationOverrideManager.IsLandscape()}, IsPortrait {OrientationOverrideManager.IsPortrait()}");
    }
}
