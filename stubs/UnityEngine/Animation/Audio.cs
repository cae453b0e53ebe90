// Stand-in for UnityEngine.AudioSource and AudioClip: a source keeps its clip and play state; no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        bool playing;

        public AudioClip clip { get; set; }
        public bool isPlaying { get { return playing; } }

        public void Play() { playing = clip != null; }
        public void Stop() { playing = false; }
    }
}
