/*
 * Runs the main menu: each active button in a fixed list gets a click listener, and OnButton
 * dispatches by button identity. Buttons start a level, pick a time-trial path, open links or the
 * social UI, quit, or open a sub-panel. A sub-panel is created under this object while the menu
 * buttons and HideObjects animate out. Escape animates the sub-panel out, destroys it and brings
 * the buttons back, and Update also restores them when the panel disappears by any other route.
 * Escape with no panel open quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    [Header("Button refs")]
    public Button PlayBtn;
    public Button TimeTrialBtn;
    public Button AchievementsBtn;
    public Button SettingsBtn;
    public Button CustomizeBtn;
    public Button MoreGamesBtn;
    public Button AboutBtn;
    public Button GameCenterBtn;
    public Button QuitBtn;

    [Header("Prefabs")]
    public GameObject AboutPanel;
    public GameObject AchievementsPanel;
    public GameObject SettingsPanel;
    public GameObject CustomizePanel;

    [Space]
    public GameObject SettingsPanelPC;
    public GameObject CustomizePanelPC;

    [Header("Other")]
    public List<GameObject> HideObjects;

    List<Button> menuBtns;
    GameObject subPanel;

    void Start()
    {
        this.menuBtns = new List<Button> { this.PlayBtn, this.TimeTrialBtn, this.SettingsBtn, this.CustomizeBtn, this.AchievementsBtn, this.MoreGamesBtn, this.AboutBtn, this.GameCenterBtn, this.QuitBtn };
        // Walks backwards so RemoveAt doesn't shift entries still to be visited. Null or inactive
        // buttons are dropped, so HideBtns, which activates every listed button, never shows them.
        for (int i = menuBtns.Count - 1; i >= 0; --i)
        {
            var btn = menuBtns[i];
            if (btn == null || btn.gameObject.activeSelf == false)
            {
                menuBtns.RemoveAt(i);
                continue;
            }

            // btn is a fresh local on each pass, so each listener reports its own button.
            btn.onClick.AddListener(() =>
            {
                this.OnButton(btn);
            });
        }

        Dependencies.Get<TrackingWrapper>().LogScreen(ScreenId.Menu);
    }

    void OnButton(Button btn)
    {
        if (btn == PlayBtn)
        {
            // Cleared so a normal game doesn't carry over a path left from an earlier time trial.
            Dependencies.Get<Persistent>().TimeTrialPath = TimeTrialPathId.None;
            Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.Scene.Level);
        }
        else if (btn == TimeTrialBtn)
        {
            // Time trial stays locked until at least one pallet has been delivered.
            if (Dependencies.Get<Persistent>().SavedData.PalletsDelivered == 0)
            {
                Dependencies.Get<GenericDialogManager>().AddMessage(Localization.Get("deliver_pallets_before_timetrial"));
                return;
            }

            var p = Dependencies.Get<GenericDialogManager>().OpenTimeTrialPathSelector();
            // Runs once the player has chosen a path in the selector dialog.
            p.Done(pathId =>
            {
                Dependencies.Get<Persistent>().TimeTrialPath = pathId;
                Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.Scene.Level);
            });
        }
        else if (btn == SettingsBtn)
        {
            if (fenladex.PlatformHelper.IsPC)
                OpenSubPanel(SettingsPanelPC);
            else
                OpenSubPanel(SettingsPanel);
        }
        else if (btn == CustomizeBtn)
        {
            if (fenladex.PlatformHelper.IsPC)
                OpenSubPanel(CustomizePanelPC);
            else
                OpenSubPanel(CustomizePanel);
        }
        else if (btn == AboutBtn)
        {
            OpenSubPanel(AboutPanel);
        }
        else if (btn == AchievementsBtn)
        {
            OpenSubPanel(AchievementsPanel);
        }
        else if (btn == MoreGamesBtn)
        {
            string url = "http://www.studio.example";
            // Android and iPhone open a store page instead of the default link.
            if (Application.platform == RuntimePlatform.Android)
            {
                url = "http://play.google.com/store/search?q=pub:Example Studio Games";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                url = "http://appstore.com/examplestudio";
            }

            Application.OpenURL(url);
        }
        else if (btn == GameCenterBtn)
        {
            // The first press only signs in; once the user is authenticated, it opens the
            // leaderboard UI.
            if (!UnityEngine.Social.localUser.authenticated)
            {
                Dependencies.Get<SocialWrapper>().Authenticate();
            }
            else
            {
                UnityEngine.Social.ShowLeaderboardUI();
            }
        }
        else if (btn == QuitBtn)
        {
            Application.Quit();
        }
    }

    void OpenSubPanel(GameObject prefab)
    {
        // Only one sub-panel exists at a time, so an open panel is replaced outright.
        if (this.subPanel != null)
            Destroy(this.subPanel);

        subPanel = GameObject.Instantiate(prefab);
        subPanel.transform.SetParent(this.transform, false);

        // Lets Update notice a panel that vanishes without going through CloseSubScreen, and
        // restore the buttons.
        subPanelWasOpen = true;
        HideBtns(true);
    }

    IEnumerator CloseSubScreen()
    {
        if (this.subPanel == null)
            yield break;

        var anims = this.subPanel.GetComponentsInChildren<fenladex.gui.Anim>();
        int doneCount = 0;
        int waitingCount = 0;
        // Every Anim in the panel plays out and increments doneCount from its Done event. With
        // three anims, waitingCount is 3, and the loop below yields each frame until doneCount
        // reaches 3.
        foreach (var anim in anims)
        {
            anim.Done += () =>
            {
                doneCount++;
            };

            waitingCount++;
            anim.StartAnim(fenladex.gui.Anim.InOut.Out);
        }

        while (waitingCount > doneCount)
            yield return null;

        // Checked again because the panel may have been destroyed while the animations ran.
        if (this.subPanel != null)
            Destroy(this.subPanel);

        HideBtns(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (subPanel != null)
                StartCoroutine(CloseSubScreen());
            else
                Application.Quit();
        }

        // Holding R and pressing M wipes the saved data and confirms with a dialog.
        if (Input.GetKey(KeyCode.R) && Input.GetKeyDown(KeyCode.M))
        {
            Dependencies.Get<Persistent>().ClearSavedData();
            Dependencies.Get<GenericDialogManager>().AddMessage("Save game cleared");
        }

        // Unity reports a destroyed object as null, so this catches a sub-panel destroyed from
        // anywhere.
        if (subPanelWasOpen && subPanel == null)
        {
            subPanelWasOpen = false;
            HideBtns(false);
        }
    }

    private bool subPanelWasOpen;

    void HideBtns(bool hide)
    {
        foreach (var btn in menuBtns)
        {
            if (btn == null)
                continue;
            // Buttons are activated in both directions; hiding relies on the out animation, not on
            // deactivation.
            btn.gameObject.SetActive(true);
            btn.GetComponent<fenladex.gui.Anim>().StartAnim(hide ? fenladex.gui.Anim.InOut.Out : fenladex.gui.Anim.InOut.In);
        }

        foreach (var go in HideObjects)
        {
            go.GetComponent<fenladex.gui.Anim>().StartAnim(hide ? fenladex.gui.Anim.InOut.Out : fenladex.gui.Anim.InOut.In);
        }
    }
}
