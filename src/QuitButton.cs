/*
 * Quits the application when the Button on this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
		GetComponent<Button>().onClick.AddListener(delegate {
			Application.Quit();
		});
	}
}
