/*
 * Wires the in-game menu buttons: reset the forklift, pick a time-trial path and reload the level,
 * or reopen the instructions. Resetting and reopening the instructions also close the panel
 * through its ClosePanelButton coroutine, which runs on this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour
{
    public Button ResetForkliftButton;
    public Button TimeTrialButton;
    public Button InstructionsButton;

    public Button CloseButton;

    void Start()
    {
        ResetForkliftButton.onClick.AddListener(() =>
        {
        // Outside a time trial the carried pallet is removed and the player is moved to the
        // nearest stored forklift position; in a time trial the reset is left to TimeTrial.
        if (Dependencies.Get<Persistent>().TimeTrialPath == TimeTrialPathId.None)
            {
                Dependencies.Get<PalletManager>().DestroyPallet();
                ForkliftPositions.PosRot pr = Dependencies.Get<ForkliftPositions>().FindNearest(Dependencies.Get<Player>().transform.position);
                Dependencies.Get<Player>().SetTransform(pr.Position, pr.Forward);
            }
        else
            {
                Dependencies.Get<TimeTrial>().ResetForklift();
            }
            
        StartCoroutine(CloseButton.GetComponent<ClosePanelButton>().Close());
        }
        );

        TimeTrialButton.onClick.AddListener(() =>
        {
            var prom = Dependencies.Get<GenericDialogManager>().OpenTimeTrialPathSelector();
            // The path choice is stored before the Level scene loads, so the new scene reads it
            // from Persistent.
            prom.Done(pathId =>
            {
                Dependencies.Get<Persistent>().TimeTrialPath = pathId;
                Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.Scene.Level);
            });
        });

        InstructionsButton.onClick.AddListener(() =>
        {
            StartCoroutine(CloseButton.GetComponent<ClosePanelButton>().Close());
            // PC builds use the InstructionsPC panel, other platforms the step-by-step
            // Instructions panel.
            if (fenladex.PlatformHelper.IsPC)
                Dependencies.Get<InstructionsPC>().Restart();
            else
                Dependencies.Get<Instructions>().Restart();
        });
    }

}
