/*
 * Builds one button per time-trial path from a child template and returns a promise that resolves
 * with the path the player clicks. The layout is first parked off-screen. A coroutine then waits a
 * frame, turns the layout group off, starts the buttons' staggered animations and moves the layout
 * back into place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Promises;
using UnityEngine.UI;

public class TimeTrialSelector : MonoBehaviour {
    public GameObject ButtonGameObj;
    public LayoutGroup ButtonLayout;
	// Use this for initialization
	void Start () {
	
	}
	
    public Promise<TimeTrialPathId> Populate()
    {
        Deferred<TimeTrialPathId> deferred = new Deferred<TimeTrialPathId>();

        // The template is the first child carrying TimeTrialPathIdLink; it is copied for each path
        // and destroyed afterwards.
        GameObject template = GetComponentInChildren<TimeTrialPathIdLink>().gameObject;

        ButtonLayout.transform.localPosition = new Vector3(2000, 0, 0);

        TimeTrialPathId[] paths = { TimeTrialPathId.ShortPath, TimeTrialPathId.SpinningPath, TimeTrialPathId.LongPath, TimeTrialPathId.StuntPath };
        List<GameObject> buttons = new List<GameObject>();
        foreach (var path in paths)
        {
            GameObject btnObj = Instantiate(template);
            btnObj.transform.SetParent(ButtonLayout.transform, false);
            btnObj.GetComponentInChildren<UnityEngine.UI.Text>().text = Localization.Get(path.ToString());

            // Each click resolves the shared deferred with its own loop path and destroys the
            // whole selector object.
            btnObj.GetComponentInChildren<UnityEngine.UI.Button>().onClick.AddListener(delegate
            {
                Debug.Log(path.ToString());
                deferred.Resolve(path);
                GameObject.Destroy(this.gameObject);
            });

            buttons.Add(btnObj);

        }
        GameObject.Destroy(template);
        StartCoroutine(LayoutDelay(buttons));
        return deferred.Promise();
    }

    // NOTE:
    // This is a workaround for a Unity bug. The Vertical Layout Group component 
    // is enabled too early in the script execution making the layout missing on some buttons 
    // sometimes.
    //
    // https://issuetracker.unity3d.com/issues/ui-horizontal-or-vertical-layout-group-component-missing-from-some-instances-on-start-transform-calculation-fails-narrowly
    IEnumerator LayoutDelay(List<GameObject> buttons)
    {
        yield return null;
        // After the one-frame wait the layout group has placed the buttons, and turning it off
        // keeps it from repositioning them while they animate.
        ButtonLayout.enabled = false;
        float delay = 0;
        foreach (var btnObj in buttons)
        {
            var anim = btnObj.GetComponent<fenladex.gui.Anim>();
            anim.Delay = delay;
            anim.StartAnim(fenladex.gui.Anim.InOut.In);
            // Buttons start 0.1 s apart, at 0, 0.1, 0.2 and 0.3 s for the four paths.
            delay += 0.1f;
        }
        ButtonLayout.transform.localPosition = Vector3.zero;
    }
}
