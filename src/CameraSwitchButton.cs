/*
 * Cycles through the CameraController components on the main camera so that exactly one is enabled
 * per click, and labels the button with the 1-based number of the active one.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class CameraSwitchButton : MonoBehaviour
{

    CameraController[] behaviours;
    int enabledIndex;

    /// <summary>
    /// Starts from the first controller already enabled; if none is, the index stays 0.
    /// </summary>
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnButton);
        behaviours = Camera.main.gameObject.GetComponents<CameraController>();
        for(int i =0; i < behaviours.Length; ++i)
        {
            if (behaviours[i].enabled)
            {
                enabledIndex = i;
                break;
            }
        }
        UpdText();
    }

    void OnButton()
    {
        Debug.Log("CameraSwitchButton  clicked");
        // Wraps around, e.g. with three controllers index 2 becomes 0.
        enabledIndex = (enabledIndex + 1) % behaviours.Length;
        for (int i = 0; i < behaviours.Length; ++i)
        {
            behaviours[i].enabled = i == enabledIndex;
        }
        UpdText();
    }

    void UpdText()
    {
        GetComponentInChildren<Text>().text = Localization.Get("cam_btn", enabledIndex+1);
    }
}
