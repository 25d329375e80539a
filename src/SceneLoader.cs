using UnityEngine;

/// <summary>
/// Loads a scene behind the loading screen; lives on the systems object, which it keeps across loads.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    public enum Scene
    {
        Menu,
        Level
    }

    void Awake()
    {
        Dependencies.Set<SceneLoader>(this);
        DontDestroyOnLoad(gameObject);
    }

    public void LoadScene(Scene scene)
    {
        Dependencies.Get<GenericDialogManager>().OpenLoadingScreen();
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene.ToString());
    }
}
