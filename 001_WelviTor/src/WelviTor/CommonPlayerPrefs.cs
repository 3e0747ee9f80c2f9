/*
 * Shared string key constants for anti-aliasing, resolution and frame-rate settings, so callers
 * agree on key names.
 */
using UnityEngine;


namespace WelviTor
{
    public class CommonPlayerPrefs
    {
        public const string ANTI_ALIASING = "antiAliasingLevel";
        public const string RESOLUTION_X = "resolutionX";
        public const string RESOLUTION_Y = "resolutionY";
        public const string FRAME_RATE = "frameRate";
    }
}
