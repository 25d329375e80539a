// Plain stand-in for Unity's audio components, written for this project: playback is recorded as state, nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        [System.NonSerialized]
        bool playing;

        // Non-Unity: the last PlayOneShot clip and volume, and how many there were.
        public AudioClip LastOneShot;
        public float LastOneShotVolume;
        public int OneShotCount;

        public bool isPlaying => playing;

        void OnEnable()
        {
            if (playOnAwake && clip != null)
                Play();
        }

        void OnDisable() => playing = false;

        public void Play() => playing = clip != null && enabled && gameObject.activeInHierarchy;
        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            LastOneShot = clip;
            LastOneShotVolume = volumeScale;
            OneShotCount++;
        }
    }

    public class AudioLowPassFilter : Behaviour
    {
    }
}
