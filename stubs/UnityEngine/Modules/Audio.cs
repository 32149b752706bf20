// Stand-in for Unity's AudioSource, AudioClip and AudioListener: no sound; Play/Stop set isPlaying.
namespace UnityEngine
{
    /// <summary>
    /// length has no setter and is always 0 in this stub, while Unity gives the clip's duration in
    /// seconds.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float time { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; } = true;
        public float dopplerLevel { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; time = 0f; }
        public void Stop() { isPlaying = false; time = 0f; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioListener : Behaviour { }
}
