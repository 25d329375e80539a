using UnityEngine;

/// <summary>
/// Vibrates the device when the forklift hits something hard, while sound effects are on.
/// </summary>
public class ForceFeedback : MonoBehaviour
{
    const float hardHitSpeed = 3f;

    void OnCollisionEnter(Collision collision)
    {
        // The engine sends collisions to disabled components too; the showcase forklift disables this one.
        if (enabled && collision.relativeVelocity.magnitude > hardHitSpeed && Dependencies.Get<Persistent>().SavedData.SfxEnabled)
            Handheld.Vibrate();
    }
}
