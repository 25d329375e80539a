using UnityEngine;

/// <summary>
/// Loops the music on its own AudioSource, muted while music is off in the settings, with a
/// switchable low-pass filter.
/// </summary>
public class MusicPlayer : MonoBehaviour
{
    public AudioClip Music;

    AudioSource source;
    AudioLowPassFilter filter;

    public bool LowPassFilter
    {
        get { return filter.enabled; }
        set { filter.enabled = value; }
    }

    void Awake()
    {
        Dependencies.Set<MusicPlayer>(this);
        // Adds its own source, so it never shares one with AudioPlayer on the systems object.
        source = gameObject.AddComponent<AudioSource>();
        filter = gameObject.AddComponent<AudioLowPassFilter>();
        filter.enabled = false;
    }

    void Start()
    {
        source.clip = Music;
        source.loop = true;
        source.Play();
    }

    void Update()
    {
        source.mute = !Dependencies.Get<Persistent>().SavedData.MusicEnabled;
    }
}
