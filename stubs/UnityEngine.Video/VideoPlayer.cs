// Stand-in for UnityEngine.Video.VideoPlayer: a blank player that keeps its settings and play state;
// nothing is decoded or drawn.
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }

    public enum VideoAspectRatio
    {
        NoScaling = 0,
        FitVertically = 1,
        FitHorizontally = 2,
        FitInside = 3,
        FitOutside = 4,
        Stretch = 5
    }

    public class VideoPlayer : Behaviour
    {
        bool prepared;
        bool playing;

        public bool playOnAwake { get; set; } = true;
        public RenderTexture targetTexture { get; set; }
        public VideoSource source { get; set; }
        public string url { get; set; } = "";
        public bool isLooping { get; set; }
        public VideoAspectRatio aspectRatio { get; set; } = VideoAspectRatio.FitVertically;
        public bool isPrepared { get { return prepared; } }
        public bool isPlaying { get { return playing; } }

        // Preparing a URL source needs a URL; the blank player is then ready at once.
        public void Prepare()
        {
            prepared = source == VideoSource.Url && !string.IsNullOrEmpty(url);
        }

        public void Play()
        {
            if (!prepared) Prepare();
            playing = prepared;
        }
    }
}
