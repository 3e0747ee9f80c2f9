// Stand-in for Unity's VideoPlayer, which is not rebuilt here: it decodes and shows no pixels.
// Prepare, Play and Pause set its state, time advances with the frames while it plays, and
// loopPointReached is raised at the length that the host gives the clip.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        private string _url;

        public event EventHandler loopPointReached;

        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public double time { get; set; }

        /// <summary>
        /// Stand-in only: the host sets the clip's length, as the file is not decoded here.
        /// </summary>
        public double length { get; set; }

        /// <summary>
        /// A new source stops the player and needs preparing again.
        /// </summary>
        public string url
        {
            get => _url;
            set
            {
                _url = value;
                isPrepared = false;
                isPlaying = false;
                time = 0;
            }
        }

        public void Prepare() => isPrepared = true;

        public void Play()
        {
            isPrepared = true;
            isPlaying = true;
        }

        public void Pause() => isPlaying = false;

        private void Update()
        {
            if (!isPlaying) return;
            time += Time.unscaledDeltaTime;
            if (time < length) return;
            time = length;
            isPlaying = false;
            loopPointReached?.Invoke(this);
        }
    }
}
