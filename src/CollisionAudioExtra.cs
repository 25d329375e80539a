using UnityEngine;

/// <summary>
/// Plays the clip of the forklift's AudioSource on a hard hit, while sound effects are on.
/// </summary>
public class CollisionAudioExtra : MonoBehaviour
{
    const float hardHitSpeed = 3f;

    AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    void OnCollisionEnter(Collision collision)
    {
        // The engine sends collisions to disabled components too; the showcase forklift disables this one.
        if (enabled && collision.relativeVelocity.magnitude > hardHitSpeed && Dependencies.Get<Persistent>().SavedData.SfxEnabled)
            source.PlayOneShot(source.clip);
    }
}
