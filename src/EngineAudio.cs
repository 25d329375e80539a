using UnityEngine;

/// <summary>
/// Loops the engine sound with its pitch following the forklift's speed, muted while sound effects are off.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class EngineAudio : MonoBehaviour
{
    const float idlePitch = 0.8f;
    const float pitchPerSpeed = 0.1f;
    const float maxPitch = 2f;

    AudioSource source;
    Rigidbody body;

    void Awake()
    {
        source = GetComponent<AudioSource>();
        source.loop = true;
        body = GetComponentInParent<Rigidbody>();
    }

    void OnEnable()
    {
        source.Play();
    }

    void OnDisable()
    {
        source.Stop();
    }

    void Update()
    {
        source.pitch = Mathf.Min(maxPitch, idlePitch + body.velocity.magnitude * pitchPerSpeed);
        source.mute = !Dependencies.Get<Persistent>().SavedData.SfxEnabled;
    }
}
