/*
 * When the menu starts, applies the saved target frame rate and restores the normal time scale.
 */
using UnityEngine;

public class InitMenu : MonoBehaviour
{
    #region Unity Methods

    void Start()
    {
        Application.targetFrameRate = Dependencies.Get<Persistent>().SavedData.Settings.TargetFrameRate;
        Time.timeScale = 1f;
    }

    #endregion

}
