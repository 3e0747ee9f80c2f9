using System.Collections.Generic;
using GarriRa;
using UnityEngine;

namespace WelviTor {
    /// <summary>
    /// This is a singleton that encapsulates the behaviour of performance adjustments.
    /// Call Init() before calling any other methods.
    /// </summary>
    public class PerformanceSettings {
        private static PerformanceSettings s_instance;
        private bool _isInitialised;

        /// <summary>
        /// Each value equals the sample count written to QualitySettings.antiAliasing, where 0
        /// means off.
        /// </summary>
        public enum AALevel {
            _0 = 0,
            _2 = 2,
            _4 = 4,
            _8 = 8
        }

        /// <remarks>
        /// Resolutions with any dimension below this value will not be available.
        /// This prevents users making the game too blocky, which some people seem
        /// to want to do.
        /// </remarks>
        private const int MIN_RESOLUTION = 320;

        public static PerformanceSettings Instance {
            get {
                if (s_instance == null) s_instance = new PerformanceSettings();
                return s_instance;
            }
        }

        /// <summary>
        /// True iff this instance has already been initialised.
        /// </summary>
        public bool isInitialised { get { return _isInitialised; } }
        public AALevel currentAALevel { get {
            return (AALevel)QualitySettings.antiAliasing;
        } }

        public void Init(AALevel defaultAALevel, int defaultFrameRate) {
            // Repeat calls do nothing, so later calls cannot overwrite choices made after the
            // first Init.
            if (_isInitialised) return;

            // Outside landscape, all saved preferences are ignored and the defaults are applied,
            // but the saved values stay stored.
            var useSavedData = OrientationOverrideManager.IsLandscape(true);

            // anti aliasing
            if (useSavedData && PlayerPrefs.HasKey(CommonPlayerPrefs.ANTI_ALIASING)) {
                SetAntiAliasingLevel((AALevel)PlayerPrefs.GetInt(CommonPlayerPrefs.ANTI_ALIASING));
            } else {
                SetAntiAliasingLevel(defaultAALevel);
            }

            // resolution
            if (useSavedData && PlayerPrefs.HasKey(CommonPlayerPrefs.RESOLUTION_X) && PlayerPrefs.HasKey(CommonPlayerPrefs.RESOLUTION_Y)) {
                // A saved size is applied only if it still appears in this device's list.
                // Otherwise it is ignored and the resolution is left as it was.
                TrySetResolution(
                    PlayerPrefs.GetInt(CommonPlayerPrefs.RESOLUTION_X),
                    PlayerPrefs.GetInt(CommonPlayerPrefs.RESOLUTION_Y)
                );
            }

            // fix resolution if it was previously set to a broken value
            ConstrainResolution();

            if (useSavedData && PlayerPrefs.HasKey(CommonPlayerPrefs.FRAME_RATE)) {
                SetFrameRate(PlayerPrefs.GetInt(CommonPlayerPrefs.FRAME_RATE));
            } else {
                SetFrameRate(defaultFrameRate);
            }

            // Set last, so isInitialised is true only after every setting has been applied.
            _isInitialised = true;
        }

        /// <summary>
        /// Retrieves the available resolutions. This returns all valid resolutions,
        /// not just resolutions that would actually change anything.
        /// </summary>
        /// <returns>Ordered list from lowest to highest resolution.</returns>
        public List<Vector2Int> GetAvailableResolutions() {
            return GetValidResolutions(MIN_RESOLUTION);
        }

        /// <summary>
        /// Retrieves the available anti-aliasing levels. This returns all valid levels,
        /// not just levels that would actually change anything.
        /// </summary>
        /// <returns>Array of levels supported on this device.</returns>
        public AALevel[] GetAvailableAntiAliasingLevels() {
            return new AALevel[] { AALevel._0, AALevel._2, AALevel._4, AALevel._8 }; // hard coded for now
        }

        /// <summary>
        /// Set the anti-aliasing level that gets used during gameplay, and save as a preference
        /// so that the next time the app runs the same level will be used.
        /// </summary>
        public void SetAndSaveAntiAliasingLevel(AALevel antiAliasingLevel) {
            SetAntiAliasingLevel(antiAliasingLevel);
            PlayerPrefs.SetInt(CommonPlayerPrefs.ANTI_ALIASING, (int)antiAliasingLevel);
        }

        /// <summary>
        /// Set the anti-aliasing level that gets used during gameplay.
        /// </summary>
        private void SetAntiAliasingLevel(AALevel antiAliasingLevel) {
            QualitySettings.antiAliasing = (int)antiAliasingLevel;
        }

        /// <summary>
        /// Set the screen resolution level that gets used during gameplay, and save as a preference
        /// so that the next time the app runs the same resolution will be used.
        /// </summary>
        public void SetAndSaveResolution(Vector2Int resolution) {
            // Saves only when the size is in the valid list, so a rejected size never overwrites
            // the stored one.
            if (TrySetResolution(resolution.x, resolution.y)) {
                PlayerPrefs.SetInt(CommonPlayerPrefs.RESOLUTION_X, resolution.x);
                PlayerPrefs.SetInt(CommonPlayerPrefs.RESOLUTION_Y, resolution.y);
            }
        }

        private bool SetResolution(Vector2Int resolution) {
            Debug.Log($"Screen size was {Screen.width}x{Screen.height}");
            Debug.Log($"Screen resolution was {Screen.currentResolution.width}x{Screen.currentResolution.height}");
            Debug.Log($"Setting screen resolution to {resolution.x}x{resolution.y}");
            Screen.SetResolution(resolution.x, resolution.y, Screen.fullScreen);
            // Screen.width and Screen.height report the new size only after the frame, so the
            // request counts as applied.
            return true;
        }

        /// <summary>
        /// Screen resolution supported by this device.
        /// </summary>
        public static List<Vector2Int> GetValidResolutions(int minResolution) {
            var validResolutions = new List<Vector2Int>();

            foreach (var resolution in Screen.resolutions) {
                Debug.Log($"{resolution}");
                if (IsAcceptableResolution(resolution.width, resolution.height, minResolution)) {
                    var validResolution = new Vector2Int(resolution.width, resolution.height);
                    // Screen.resolutions can list the same size more than once, for example at
                    // different refresh rates, so duplicates are dropped.
                    if (!validResolutions.Contains(validResolution)) {
                        validResolutions.Add(validResolution);
                    }
                }
            }

            if (validResolutions.Count == 0) {
                FindDivisibleResolutions(validResolutions, new Vector2Int(Screen.width, Screen.height), minResolution);
            }

            // Last resort so the list is never empty, even when the current screen size is itself
            // below the minimum.
            if (validResolutions.Count == 0) validResolutions.Add(new Vector2Int(Screen.width, Screen.height));

            return validResolutions;
        }

        private static bool IsAcceptableResolution(int width, int height, int minResolution) {
            // Checks the smaller dimension, so portrait and landscape sizes are treated alike.
            return Mathf.Min(width, height) >= minResolution;
        }

        private void ConstrainResolution() {
            if (IsAcceptableResolution(Screen.width, Screen.height, MIN_RESOLUTION) == false) {
                // Passes the current height, so the chosen resolution is the valid one whose
                // height is nearest.
                SetNearestResolution(Screen.height);
            }
        }

        private static void FindDivisibleResolutions(List<Vector2Int> validResolutions, Vector2Int screenResolution, int minResolution) {
            // Tries divisors 8, 4, 2, 1 and uses only the first that divides both dimensions,
            // producing div evenly spaced sizes up to the full screen. For 1920x1080, div is 8,
            // giving 240x135 through 1920x1080; with a minimum of 320, only 720x405 through
            // 1920x1080 are kept. Since 1 divides everything, the loop always returns once it
            // reaches div 1.
            for (int div = 8; div >= 1; div /= 2) {
                if ((screenResolution.x % div) == 0 && (screenResolution.y % div) == 0) {
                    for (int multiplier = 1; multiplier <= div; multiplier++) {
                        var resolution = new Vector2Int();
                        resolution.y  = (multiplier * screenResolution.y) / div;
                        resolution.x = (multiplier * screenResolution.x) / div;
                        if (IsAcceptableResolution(resolution.x, resolution.y, minResolution)) {
                            validResolutions.Add(resolution);
                        }
                    }
                    return;
                }
            }
        }

        private void SetNearestResolution(int height) {
            int minDiff = int.MaxValue;
            var closestResolution = Vector2Int.zero;

            foreach (var validResolution in GetAvailableResolutions()) {
                // Matches on height only. The strict comparison keeps the first of several equally
                // close entries.
                var diff = Mathf.Abs(validResolution.y - height);
                if (diff < minDiff) {
                    minDiff = diff;
                    closestResolution = validResolution;
                }
            }

            Debug.Log($"Picking resolution {closestResolution.x}x{closestResolution.y} for current resolution height {height}");

            if (closestResolution != Vector2Int.zero) SetResolution(closestResolution);
        }

        private bool TrySetResolution(int width, int height) {
            foreach (var resolution in GetAvailableResolutions()) {
                if (resolution.x == width && resolution.y == height) {
                    return SetResolution(resolution);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns which resolution in the given list is closest to current resolution.
        /// Returns -1 if the resolution list is empty.
        /// </summary>
        public static int GetCurrentResolutionIdx(List<Vector2Int> resolutions) {
            int minDiffH = int.MaxValue;
            int minDiffV = int.MaxValue;
            var screenRes = new Vector2Int(Screen.width, Screen.height);
            int iOut = 0;
            int retVal = -1;

            foreach (var res in resolutions) {
                Vector2Int diff = res - screenRes;
                diff.x = Mathf.Abs(diff.x);
                diff.y = Mathf.Abs(diff.y);

                // Width difference decides first, and height difference only breaks ties. A later
                // entry with equal differences never replaces an earlier one.
                if (diff.x < minDiffH || (diff.x == minDiffH && diff.y < minDiffV)) {
                    retVal = iOut;
                    minDiffH = diff.x;
                    minDiffV = diff.y;
                }
                ++iOut;
            }
            return retVal;
        }

        /// <summary>
        /// Set the target frame rate. This is not guaranteed.
        /// </summary>
        public void SetAndSaveFrameRate(int value) {
            SetFrameRate(value);
            PlayerPrefs.SetInt(CommonPlayerPrefs.FRAME_RATE, value);
        }

        private void SetFrameRate(int value) {
            Application.targetFrameRate = value;
        }
    }
}
