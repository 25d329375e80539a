/*
 * PC version of the instructions: a single panel with Continue and Controls buttons. On a first
 * session it disables the PalletManager and remembers the forklift's transform until Continue is
 * pressed, the same gating as the touch tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired.UI.ControlMapper;

public class InstructionsPC : MonoBehaviour {

    public Button ContinueBtn;
    public Button ControlsBtn;

    public GameObject ControlsPanelPrefab;
    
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

        ContinueBtn.onClick.AddListener(Complete);
        ControlsBtn.onClick.AddListener(Controls);
    }

    public void Restart()
    {
        gameObject.SetActive(true);
    }

    void Controls()
    {
        // Opens the Rewired control mapper and hides this panel; when the mapper's screen closes,
        // the mapper is destroyed and this panel is shown again.
        GameObject controlMapper = Instantiate(ControlsPanelPrefab);
        controlMapper.GetComponent<ControlMapper>().ScreenClosedEvent += () => {
            Destroy(controlMapper);
            gameObject.SetActive(true);
        };
        gameObject.SetActive(false);
    }

    void Complete()
    {
        gameObject.SetActive(false);
        // The transform and pallet manager are restored only once, on the first-run session.
        if (noobMode)
        {
            Dependencies.Get<Player>().transform.position = orgForkPos;
            Dependencies.Get<Player>().transform.rotation = orgForkRot;
            Dependencies.Get<PalletManager>().enabled = true;
            noobMode = false;
        }
    }
}
