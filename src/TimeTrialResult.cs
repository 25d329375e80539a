/*
 * Fills the time-trial result screen from the Mevent reached through the Link on this object. It
 * wires the buttons: retry reloads the level, close clears the chosen path and then reloads, and
 * social signs in first or else opens the leaderboard.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeTrialResult : MonoBehaviour {

	public Text TimeText;
    public Text PriorTimeText;
    public Text RecordText;
	public Button RetryBtn;
	public Button CloseBtn;
    public Button SocialBtn;

	// Use this for initialization
	void Start () {
		Mevent mevent = GetComponent<Link>().Get<Mevent>();
		TimeText.text = StopWatch.FormatTime(mevent.TimeTrialResult, true);
        PriorTimeText.text = mevent.TimeTrialPriorRecord < 0 ? "" : StopWatch.FormatTime(mevent.TimeTrialPriorRecord, true);

        // A new record is a first run, shown by a negative prior record, or a smaller time than
        // before; otherwise the record label is hidden.
        if (mevent.TimeTrialPriorRecord < 0 || mevent.TimeTrialPriorRecord > mevent.TimeTrialResult)
        {
            RecordText.text = Localization.Get("time_trial_record");
        } else
        {
            RecordText.gameObject.SetActive(false);
        }
		
		RetryBtn.onClick.AddListener(delegate {
			Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.Scene.Level);
		});
		
		CloseBtn.onClick.AddListener(delegate {
			Dependencies.Get<Persistent>().TimeTrialPath = TimeTrialPathId.None;
			Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.Scene.Level);
		});

        SocialBtn.onClick.AddListener(delegate {
            if (!Social.localUser.authenticated)
            {
                Dependencies.Get<SocialWrapper>().Authenticate();
            } else
            {
                Social.ShowLeaderboardUI();
            }

        });
	}
}
