/*
 * Shows one modal message at a time from a FIFO queue, each returning a promise that resolves with
 * its own message when its button is pressed; it also spawns the loading screen and the time-trial
 * path selector under the canvas. Registering in Awake lets other components fetch it in their
 * Start.
 */
using Promises;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GenericDialogManager : MonoBehaviour
{
    public GameObject DialogPrefab;
    public GameObject TimeTrialPathSelectorPrefab;
    public GameObject LoadingScreenPrefab;

    GameObject canvas;
    List<Dialog> queue = new List<Dialog>();

    void Awake()
    {
        Dependencies.Set(this);
    }

    public Promise<string> AddMessage(string message)
    {
        Deferred<string> deffered = new Deferred<string>();
        Promise<string> promise = deffered.Promise();
        Dialog newDialog = new Dialog { Message = message, Deffered = deffered};

        queue.Add(newDialog);

        // Only the head of the queue is on screen; e.g. after three AddMessage calls the first is
        // shown and the other two wait until it is dismissed.
        if (queue.Count == 1)
        {
            OpenDialog(newDialog);
        }

        return promise;
    }

    public GameObject Canvas
    {
        get
        {
            // Looked up by the "Canvas" tag on first use and cached afterwards.
            if (canvas == null)
                canvas = GameObject.FindGameObjectWithTag("Canvas");
            return canvas;
        }
    }

    void OpenDialog(Dialog dialog)
    {
        GameObject dialogGO = Instantiate(DialogPrefab);
        dialogGO.transform.SetParent(Canvas.transform, false);
        dialogGO.transform.Find("Message").GetComponent<Text>().text = dialog.Message;
        dialogGO.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            OnButton(dialog);
        });

        dialog.GameObj = dialogGO;
    }

    public GameObject OpenLoadingScreen()
    {
        GameObject dialogGO = Instantiate(LoadingScreenPrefab);
        dialogGO.transform.SetParent(Canvas.transform, false);
        return dialogGO;
    }

    void OnButton(Dialog dialog)
    {
        // Resolves first, then removes the entry and opens the next queued dialog, if any.
        dialog.Deffered.Resolve(dialog.Message);

        if(queue.Contains(dialog))
            queue.Remove(dialog);

        if (queue.Count > 0)
        {
            OpenDialog(queue[0]);
        }
    }

    public Promise<TimeTrialPathId> OpenTimeTrialPathSelector()
    {
        GameObject dialogGO = Instantiate(TimeTrialPathSelectorPrefab);
        dialogGO.transform.SetParent(Canvas.transform, false);
        // The selector prefab supplies the promise via its TimeTrialSelector.Populate.
        return dialogGO.GetComponent<TimeTrialSelector>().Populate();
    }

    class Dialog
    {
        public string Message;
        public Deferred<string> Deffered;
        public GameObject GameObj;
    }

}
