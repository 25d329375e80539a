/*
 * Shows the running time, hundredths and checkpoint progress of the current time trial every
 * frame. It also shows the saved best time for the chosen path, read once at Start, where a
 * negative record means none.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeTrialHud : MonoBehaviour {

	public Text TimeText;
	public Text TimeFractionText;
    public Text BestTimeText;
    public Text CheckpointText;


	// Use this for initialization
	void Start () {
		float timeTrialRecord = Dependencies.Get<Persistent>().SavedData.GetTime(Dependencies.Get<Persistent>().TimeTrialPath);
        if (timeTrialRecord < 0)
        {
            BestTimeText.text = string.Empty;
        } else
        {
            BestTimeText.text = "(" + StopWatch.FormatTime(timeTrialRecord) + ")";
        }
		
	}
	
	// Update is called once per frame
	void Update () {
        TimeTrial timeTrial = Dependencies.Get<TimeTrial>();
		TimeText.text = timeTrial.StopWatch.TimeFormatted;
		TimeFractionText.text = ":" + StopWatch.AddZero(timeTrial.StopWatch.Millis / 10);
        CheckpointText.text = string.Format("{0}/{1}", timeTrial.CheckpointsCompleted, timeTrial.CheckpointCount - 1);
	}
}
