/*
 * Runs the touch-style tutorial as a sequence of step panels advanced by a Next button. On a first
 * session (no deliveries and no time trial) it starts automatically, storing the forklift's
 * transform and disabling the PalletManager until the last step; otherwise it stays hidden until
 * Restart is called from the game menu.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Instructions : MonoBehaviour {

    public List<GameObject> Steps;
    /// <summary>
    /// Indexed by step, so it needs at least as many entries as Steps.
    /// </summary>
    public List<Vector2> NextBtnOffset;

    public Button NextBtn;

    [Space]
    public Switch ReversalSwitch;

    int stepIndex;
    bool reversalStatus;

    bool noobMode;
    Vector3 orgForkPos;
    Quaternion orgForkRot;


    void Start()
    {
        Dependencies.Set(this);

        var savedData = Dependencies.Get<Persistent>().SavedData;

        if (savedData.PalletsDelivered > 0 || Dependencies.Get<Persistent>().TimeTrialPath != TimeTrialPathId.None)
        {
            gameObject.SetActive(false);
        }
        else
        {
            //Fix steel forklift override rotation
            orgForkPos = Dependencies.Get<Player>().transform.position;
            orgForkRot = Dependencies.Get<Player>().transform.rotation;
            Dependencies.Get<PalletManager>().enabled = false;
            noobMode = true;
            Restart();
        }

        NextBtn.onClick.AddListener(OnBtn);
    }

    public void Restart()
    {
        gameObject.SetActive(true);
        stepIndex = 0;
        // Snapshots the reversal switch so Complete can put it back after the tutorial.
        reversalStatus = ReversalSwitch.Status;
        UpdateSteps();
    }

    void UpdateSteps()
    {
        for (int i = 0; i < Steps.Count; i++)
            Steps[i].SetActive(i == stepIndex);

        Vector2 v = NextBtnOffset[stepIndex];
        Vector2 startPos = v;
        // The button starts 600 units below its target and slides up over 0.4 seconds after a
        // 0.25-second delay.
        startPos.y -= 600;
        NextBtn.transform.localPosition = startPos;
        NextBtn.transform.DOLocalMoveY(v.y, 0.4f)
            .SetDelay(0.25f).SetEase(Ease.OutCubic);

        // On the last step the button label changes to the localized done text.
        if (stepIndex >= Steps.Count-1)
        {
            NextBtn.GetComponentInChildren<Text>().text = Localization.Get("done_btn");
        }
    }

    void OnBtn()
    {
        stepIndex++;
        if (stepIndex >= Steps.Count)
        {
            Complete();
        }
        else
        {
            UpdateSteps();
        }
    }

    void Complete()
    {
        ReversalSwitch.Status = reversalStatus;
        ReversalSwitch.UpdateAngle();
        gameObject.SetActive(false);
        // Only the automatic first-run session restores the forklift transform and re-enables
        // pallet spawning; restarts from the menu skip this.
        if (noobMode)
        {
            Dependencies.Get<Player>().transform.position = orgForkPos;
            Dependencies.Get<Player>().transform.rotation = orgForkRot;
            Dependencies.Get<PalletManager>().enabled = true;
            noobMode = false;
        }
    }
}
