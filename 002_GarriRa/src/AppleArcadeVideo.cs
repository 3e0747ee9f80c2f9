/*
 * Plays an intro video that matches the screen's aspect ratio and orientation, then hides its own
 * GameObject and raises a completion callback. StartVideo runs from Start when _playOnStart is
 * set, or can be called from outside. It picks the nearest ratio, finds a file under
 * StreamingAssets, subscribes to the end event and starts a coroutine that prepares and plays the
 * video. The natural end and an allowed skip both lead to VideoComplete, which removes the end
 * handler.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

namespace GarriRa
{
    public class AppleArcadeVideo : MonoBehaviour
    {
        private const string WATCH_VIDEO_ONCE_KEY = "WATCH_VIDEO_ONCE";
        public const string APPLE_ARCADE_FOLDER = "AppleArcade";
        [SerializeField]
        VideoPlayer _videoPlayer;
        [SerializeField]
        bool _playOnStart;

        bool _canSkip = false;

        public System.Action OnVideoCompleted;
        public bool Complete { get; private set; }

        /// <summary>
        /// These are parallel arrays: entry i of assetNames is the folder and file prefix for entry
        /// i of ratios, so both must keep the same length and order.
        /// </summary>
        float[] ratios = new float[] { 16f / 9f, 19.5f / 9f, 16f / 10f, 4f / 3f, 4.3f / 3f };
        string[] assetNames = new string[] { "16x9", "19.5x9", "16x10", "4x3" , "4.3x3"};

        private void Start()
        {
            if (_playOnStart)
            {
                StartVideo();
            }
        }

        public void StartVideo()
        {
            Complete = false;
            // VideoComplete removes this handler again, so each start is paired with one
            // completion.
            _videoPlayer.loopPointReached += VideoEnd;

            int ratioIdx = GetRatioIndex();
            SetVideoURL(ratioIdx);

            StartCoroutine(PrepareAndPlay());
        }

        IEnumerator PrepareAndPlay(){
            _videoPlayer.Prepare();
            while (!_videoPlayer.isPrepared)
                yield return null;

            _videoPlayer.Play();
            _canSkip = false;
            // Skipping is only unlocked once the saved flag shows a full earlier viewing, so a
            // first-time viewer must watch to the end.
            if(PlayerPrefs.HasKey(WATCH_VIDEO_ONCE_KEY))
            {
                // For a repeat viewer, skipping stays locked until playback passes 20% of the
                // length, or until the video stops playing.
                while(_videoPlayer.isPlaying && _videoPlayer.time / _videoPlayer.length < 0.2f)
                {
                    yield return null;
                }
                _canSkip = true;
            }
        }

        public static string streamingAssetsPath => Path.Combine(Application.streamingAssetsPath, APPLE_ARCADE_FOLDER);

        void SetVideoURL(int arrayIdx)
        {
            var isPortrait = Screen.height > Screen.width;

            var ratio = assetNames[arrayIdx];
            string orientationString = isPortrait ? "Portrait" : "Landscape";

            var bestAssetFolder = Path.Combine(streamingAssetsPath, ratio);
            var videoPath = Path.Combine(bestAssetFolder, $"{ratio}_{orientationString}.mp4");

            // If the specific ratio is not available, we need to find the best asset amongst all available assets
            if (!File.Exists(videoPath))
            {
                // The fallback only looks inside the same ratio folder, choosing among files whose
                // names contain the orientation word.
                var bestSupportedVideoAsset = GetBestAssetFromPath(bestAssetFolder, orientationString);
                
                videoPath = Path.Combine(bestAssetFolder, $"{bestSupportedVideoAsset}.mp4");
            }

            _videoPlayer.url = videoPath;
        }

        int GetRatioIndex()
        {
            // The long side is divided by the short side, so portrait and landscape give the same
            // ratio. For example, 1170x2532 gives about 2.164, which is nearest to 19.5/9 (about
            // 2.167), so the index is 1.
            float maxValue = Screen.height > Screen.width ? Screen.height : Screen.width;
            float minValue = Screen.width > Screen.height ? Screen.height : Screen.width;

            var screenRatio = (maxValue / minValue);

            int idx = 0;

            var lowestDelta = float.MaxValue;

            for (int i = 0; i < ratios.Length; i++)
            {
                float delta = Mathf.Abs(screenRatio - ratios[i]);

                // Because the test is <=, a tie goes to the later entry.
                if (delta <= lowestDelta)
                {
                    lowestDelta = delta;
                    idx = i;
                }
            }
            return idx;
        }

        string GetBestAssetFromPath(string folderPath, string orientationString)
        {
            // Only get matching orientation
            var fileNames = Directory.GetFiles(folderPath, "*.mp4");
            var matchingAssets = new List<string>();
            for (int i = 0; i < fileNames.Length; i++)
            {
                var nameOnly = Path.GetFileNameWithoutExtension(fileNames[i]);
                if (nameOnly.IndexOf(orientationString, 0, StringComparison.OrdinalIgnoreCase) != -1)
                {
                    matchingAssets.Add(nameOnly);
                }
            }

            matchingAssets.Sort();

            // Only get the ones less than or equal to the height
            int idx = 0;
            int screenHeight = Screen.height;
            for (int i = 0; i < matchingAssets.Count; i++)
            {
                string[] splitter = matchingAssets[i].Split('_');
                // The last underscore-separated part is read as a pixel height. Names without a
                // numeric suffix never move idx, which starts at the first sorted entry.
                if (splitter != null && splitter.Length >= 2 && int.TryParse(splitter[splitter.Length - 1], out int height))
                {
                    // Among the sorted names, the last one whose height fits the screen height is
                    // chosen.
                    if(height <= screenHeight)
                    {
                        idx = i;
                    }
                }
            }
            if (idx >= matchingAssets.Count)
            {
                idx = matchingAssets.Count - 1;
            }
            return matchingAssets[idx];
        }

        private void Update()
        {
            // Any key or mouse button press tries to skip. Skip does nothing while _canSkip is
            // false.
            if(Input.anyKeyDown)
            {
                Skip();
            }
        }

        private void VideoEnd(VideoPlayer source)
        {
            _canSkip = false;
            // This flag is what unlocks skipping on later plays.
            PlayerPrefs.SetInt(WATCH_VIDEO_ONCE_KEY, 1);
            PlayerPrefs.Save();
            VideoComplete();
        }

        public void Skip()
        {
            if(_canSkip)
            {
                if(_videoPlayer.isPlaying)
                {
                    _videoPlayer.Pause();
                }
                VideoComplete();
            }
        }

        void VideoComplete()
        {
            Complete = true;
            _canSkip = false;
            _videoPlayer.loopPointReached -= VideoEnd;
            // The object is hidden and Complete is set before listeners are notified.
            gameObject.SetActive(false);
            OnVideoCompleted?.Invoke();
        }
    }
}
