using UnityEngine;

/// <summary>
/// Signs in to the platform's social service and keeps the outcome in the save.
/// </summary>
public class SocialWrapper : MonoBehaviour
{
    void Awake()
    {
        Dependencies.Set<SocialWrapper>(this);
    }

    public void Authenticate()
    {
        Social.localUser.Authenticate(success =>
        {
            var persistent = Dependencies.Get<Persistent>();
            persistent.SavedData.SocialStatus = success ? SavedData.SocialStatusType.Success : SavedData.SocialStatusType.Fail;
            persistent.Dirty = true;
        });
    }
}
