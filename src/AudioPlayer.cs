using UnityEngine;

/// <summary>
/// Plays one-shot sound effects on its own AudioSource, silent while sound effects are off.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
    public enum ID
    {
        PalletDelivered
    }

    public AudioClip PalletDelivered;

    AudioSource source;

    void Awake()
    {
        Dependencies.Set<AudioPlayer>(this);
        source = gameObject.AddComponent<AudioSource>();
    }

    public void Play(ID id)
    {
        if (id == ID.PalletDelivered)
            Play(PalletDelivered, 1f);
    }

    public void Play(AudioClip clip, float volume)
    {
        if (Dependencies.Get<Persistent>().SavedData.SfxEnabled)
            source.PlayOneShot(clip, volume);
    }
}
