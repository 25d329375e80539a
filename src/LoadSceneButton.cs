/*
 * Loads the chosen scene through the shared scene loader when the button on the same object is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LoadSceneButton : MonoBehaviour {

	public SceneLoader.Scene SceneName;

	// Use this for initialization
	void Start () {
		this.GetComponent<Button>().onClick.AddListener(OnBtn);
	}
	
	void OnBtn()
	{
	    Dependencies.Get<SceneLoader>().LoadScene(SceneName);
	}
}
