using UnityEngine;

/// <summary>
/// Screen tracking; the analytics service is not rebuilt, so screens are only logged.
/// </summary>
public class TrackingWrapper : MonoBehaviour
{
    void Awake()
    {
        Dependencies.Set<TrackingWrapper>(this);
    }

    public void LogScreen(ScreenId screen)
    {
        Debug.Log("Screen: " + screen);
    }
}
