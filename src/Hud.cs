/*
 * Drives the in-game heads-up display: it reacts to gameplay Mevents by updating mission text,
 * score and rank, spawns delivery and rank-up effects with timed coroutines, and shows the running
 * pallet timer each frame. It also opens sub-menus (game menu or time-trial result); while one
 * exists forklift controls are blocked and the hideable HUD parts are animated out, and Update
 * notices when the menu object has been destroyed to restore them. In time-trial mode the score,
 * mission and rank texts are hidden and the time-trial HUD is shown instead.
 */
using fenladex.ef2;
using fenladex.gui;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Hud : MonoBehaviour, IMeventListener<Mevent>
{
    /// <summary>
    /// Each active entry needs an Anim component, which ShowHideables uses to animate it in or out.
    /// </summary>
    public List<GameObject> HideOnMenu;
    public Button GameMenuButton;
    public Text MissionObjectiveText;

    public Text PalletsDeliveredText;
    public Text ScoreText;
    public Text RankText;
    public Text PalletTimeText;
    public Text PalletTimeFractionText;
    public TimeTrialHud TimeTrial;

    [Header("Prefabs")]

    public GameObject GameMenuPrefab;
    public GameObject PalletDeliveredPrefab;
    public GameObject TimeTrialResultPrefab;
    public GameObject PalletDeliveredFlavorTextPrefab;
    public GameObject AnimatedTextPrefab;

    GameObject gameMenu;
    /// <summary>
    /// Set when a sub-menu opens so Update can detect its destruction and run the close-up once.
    /// </summary>
    bool gameMenuWasOpen;
    /// <summary>
    /// Assigned on NewMission; its timer feeds PalletTimeText in Update.
    /// </summary>
    Pallet TargetPallet;
    Transform canvasTrans;
    char[] timeSep = new char[] { ':' };


    void Awake()
    {
        Dependencies.Set(this);
        // Found by name in Awake so coroutines can parent effects to it later.
        canvasTrans = GameObject.Find("Canvas").transform;
    }

    void Start()
    {
        GameMenuButton.onClick.AddListener(() => { OpenGameMenu(); });
        MeventDispatcher<Mevent>.Instance.AddListener(this);

        bool timeTrialOn = Dependencies.Get<Persistent>().TimeTrialPath != TimeTrialPathId.None;

        TimeTrial.gameObject.SetActive(timeTrialOn);
        if (timeTrialOn)
        {
            PalletsDeliveredText.gameObject.SetActive(false);
            ScoreText.gameObject.SetActive(false);
            MissionObjectiveText.gameObject.SetActive(false);
            RankText.gameObject.SetActive(false);
        }
        else
        {
            UpdateRanks();
        }
    }

    void OnDestroy()
    {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this);

        // Checked for null here because the music player may already be gone when the HUD is
        // destroyed.
        if (Dependencies.Get<MusicPlayer>() != null)
            Dependencies.Get<MusicPlayer>().LowPassFilter = false;
    }
    
    public void OnMevent(Mevent mevent)
    {
        if (mevent.Type == Mevent.MeventType.NewMission)
        {
            SavedData savedData = Dependencies.Get<Persistent>().SavedData;
            UpdateMissionObjective(Localization.Get("new_mission"));
            PalletsDeliveredText.text = Localization.Get("pallets_delivered", savedData.PalletsDelivered);
            ScoreText.text = Localization.Get("score", savedData.Score.ToString("N0"));
            TargetPallet = mevent.Pallet;
        }
        else if (mevent.Type == Mevent.MeventType.PalletPickup)
        {
            // The localization key is built from the pallet type, so every pallet type needs a
            // matching "_Mission" entry.
            string key = "pallet_" + mevent.Pallet.PalletType + "_Mission";
            string txt = Localization.Get(key);
            UpdateMissionObjective(txt);
        }
        else if (mevent.Type == Mevent.MeventType.PalletDrop)
        {
            UpdateMissionObjective(Localization.Get("pallet_dropped"));
        }
        else if (mevent.Type == Mevent.MeventType.MissionCompleted)
        {
            UpdateMissionObjective(Localization.Get("mission_completed"));

            StartCoroutine(MissionCompleted(mevent));
        }
        else if (mevent.Type == Mevent.MeventType.TimeTrialCompleted)
        {
            // Unlike the game menu, the result screen does not pause time or filter the music.
            var go = OpenSubMenu(TimeTrialResultPrefab, false);
            go.GetComponent<Link>().Set(mevent);
            ShowHideables(false);
        }
        else if (mevent.Type == Mevent.MeventType.NewRank)
        {
            StartCoroutine(NewRank(mevent.Rank));
        }
    }

    void UpdateRanks()
    {
        int numToNextRank;
        // A zero count to the next rank is treated as having no further rank, and the rank text is
        // cleared.
        RankConfig r = Promotions.GetNextRank(out numToNextRank);

        if (numToNextRank == 0)
        {
            RankText.text = string.Empty;
        }
        else
        {
            RankText.text = Localization.Get("next_rank", numToNextRank) + "\n\t" + r.Name;
        }
    }

    IEnumerator NewRank(RankConfig newRank)
    {
        // Waits are built from Time.deltaTime, so they stall while the game menu has set timeScale
        // to 0.
        float time = 0;
        while (time < 6)
        {
            time += Time.deltaTime;
            yield return null;
        }

        GameObject go = Instantiate(AnimatedTextPrefab);
        go.GetComponent<TextEffectAnimator>().OverrideText = Localization.Get("new_rank_reached");
        go.GetComponentInChildren<Text>().color = Color.white;
        go.transform.SetParent(canvasTrans, false);
        // The first banner is shown at three-quarter size; the rank name follows 3.2 seconds later
        // at full size.
        go.transform.localScale = Vector3.one * 0.75f;

        time = 0;
        while (time < 3.2f)
        {
            time += Time.deltaTime;
            yield return null;
        }

        go = Instantiate(AnimatedTextPrefab);
        go.GetComponent<TextEffectAnimator>().OverrideText = newRank.Name;
        go.GetComponentInChildren<Text>().color = Color.white;
        go.transform.SetParent(canvasTrans, false);
    }

    IEnumerator MissionCompleted(Mevent mevent)
    {
        // Waits two frames before spawning the flavor text.
        yield return null;
        yield return null;

        float time = 0;

        //Flavor text
        GameObject goFlavor = Instantiate(PalletDeliveredFlavorTextPrefab);
        goFlavor.GetComponent<Link>().Set(mevent.Pallet);
        goFlavor.transform.SetParent(canvasTrans, false);

        while (time < 2.65f)
        {
            time += Time.deltaTime;
            yield return null;
        }

        // Spawned 2.65 seconds after the flavor text and parented to the "ControlsCamera" object
        // at its origin.
        GameObject go = Instantiate(PalletDeliveredPrefab);
        go.GetComponent<Link>().Set(mevent);
        go.transform.SetParent(GameObject.Find("ControlsCamera").transform, false);
        go.transform.localPosition = Vector3.zero;

        // Ranks are refreshed after the popup because the delivery may have moved the player
        // closer to the next rank.
        UpdateRanks();
    }

    void Update()
    {
        //Close game menu
        if (gameMenuWasOpen && gameMenu == null)
        {
            ShowHideables(true);
            gameMenuWasOpen = false;
            Time.timeScale = 1;
            Dependencies.Get<MusicPlayer>().LowPassFilter = false;
        }

        //Update notification
        if (TargetPallet != null && TargetPallet.TimeSinceFirstForked > 0)
        {
            // The formatted time must split into at least three colon-separated parts; under 60
            // seconds only the second part is shown, above it the first two, with the third always
            // in the fraction text.
            var times = StopWatch.FormatTime(TargetPallet.TimeSinceFirstForked, true).Split(timeSep);

            if (times.Length > 2)
            {
                if (TargetPallet.TimeSinceFirstForked > 60)
                {
                    PalletTimeText.text = times[0] + ":" + times[1];
                }
                else
                {
                    PalletTimeText.text = times[1];
                }

                PalletTimeFractionText.text = ":" + times[2];
            }
        }
        else
        {
            PalletTimeText.text = string.Empty;
            PalletTimeFractionText.text = string.Empty;
        }

        // Escape only opens the menu; OpenGameMenu ignores it while any sub-menu exists.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OpenGameMenu();
        }
    }

    public void OpenGameMenu()
    {
        if (gameMenu == null)
        {
            OpenSubMenu(GameMenuPrefab, true);
            ShowHideables(false);
        }
    }

    void UpdateMissionObjective(string text)
    {
        MissionObjectiveText.text = text;
    }

    void ShowHideables(bool b)
    {
        foreach (var go in HideOnMenu)
        {
            if(go.activeSelf)
                go.GetComponent<Anim>().StartAnim(b ? Anim.InOut.In : Anim.InOut.Out);
        }
    }

    GameObject OpenSubMenu(GameObject prefab, bool lowPassAndTimeScale)
    {
        gameMenu = Instantiate(prefab);
        // Parented beside the HUD, under the HUD's parent, rather than inside it.
        gameMenu.GetComponent<RectTransform>().SetParent(transform.parent, false);
        gameMenuWasOpen = true;

        if (lowPassAndTimeScale)
        {
            Time.timeScale = 0;
            Dependencies.Get<MusicPlayer>().LowPassFilter = true;
        }

        return gameMenu;
    }

    /// <summary>
    /// False while any sub-menu, including the time-trial result, is open.
    /// </summary>
    public bool ForkliftControlsAllowed
    {
        get
        {
            return gameMenu == null;
        }
    }

}
