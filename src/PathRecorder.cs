/*
 * Records the player's path as a list of ints, sampling position, rotation and fork height at a
 * fixed interval but only keeping samples that moved enough. When a mission or time trial
 * completes, the recording is saved locally under a name derived from the time-trial path and
 * recording restarts from empty.
 */
using fenladex.ef2;
using fenladex.ef2.Gameplay;
using System.Collections.Generic;
using UnityEngine;

public class PathRecorder : MonoBehaviour, IMeventListener<Mevent>
{
    public float SampleInterval = 1;
    public int MaxSamples = 5000;
    public bool DrawDebug;

    [Space]
    public float SampleThresholdPosition = 1;
    public float SampleThresholdFork = 0.5f;
    
    Transform trans;
    /// <summary>
    /// Starts at 0, so the first Update samples immediately.
    /// </summary>
    float timeUntilNext;
    float gameTime;

    PathEntry lastEntry;
    float lastEntryTime;
    List<int> data;

    Player player;

    void Start()
    {
        trans = transform;
        player = GetComponent<Player>();
        Restart();
        MeventDispatcher<Mevent>.Instance.AddListener(this);
    }

    void OnDestroy()
    {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this);
    }

    void Restart()
    {
        timeUntilNext = 0;
        gameTime = 0;
        lastEntryTime = 0;
        data = new List<int>();
        lastEntry = new PathEntry();
        // An impossible height makes the first sample's distance exceed any threshold, so it is
        // always recorded.
        lastEntry.Pos = new Vector3(0, float.MaxValue, 0); //Start position causes register
    }

    void Update()
    {
        gameTime += Time.deltaTime;
        timeUntilNext -= Time.deltaTime;
        if(timeUntilNext < 0)
        {
            timeUntilNext = SampleInterval;

            Vector3 curPos = trans.position;
            // Fork height is measured relative to the forklift body so it is unaffected by the
            // floor height.
            float forkRelativeToFloor = player.Fork.position.y - curPos.y; //Subtract forklift position
            bool hasPallet = player.CarriedPallet != null;

            if((curPos - lastEntry.Pos).magnitude > SampleThresholdPosition
                || Mathf.Abs(forkRelativeToFloor - Mathf.Abs(lastEntry.Fork)) > SampleThresholdFork)
            {
                lastEntry.Pos = curPos;
                lastEntry.Rotation = trans.rotation.eulerAngles; //Quaternion doesn't serialize correctly
                // The sign of the fork value records whether a pallet is carried: negative means
                // carrying.
                lastEntry.Fork = hasPallet ? -forkRelativeToFloor : forkRelativeToFloor;
                lastEntry.HasPallet = false;
                // Each entry stores the time since the previous kept entry, not the absolute time.
                lastEntry.DeltaTime = gameTime - lastEntryTime;
                lastEntryTime = gameTime;

                //Check for sample size
                int sampleSize = data.Count / 7;
                if (sampleSize < MaxSamples)
                    PathEntry.AddEntry(data, lastEntry);
            }
        }
    }

    public void OnMevent(Mevent mevent)
    {
        if (mevent.Type == Mevent.MeventType.MissionCompleted
            || mevent.Type == Mevent.MeventType.TimeTrialCompleted)
        {
            //Save path
            string userId = SystemInfo.deviceUniqueIdentifier;
            // Concatenating with an empty string turns the path id into its name for the file
            // name.
            string pathFile = "" + Dependencies.Get<Persistent>().TimeTrialPath;
            Path path = new Path();
            path.creationDate = System.DateTime.UtcNow;
            path.countryCode = "SE";
            path.userId = userId;
            path.pathData = data;

            LocalStorage s = new LocalStorage();
            s.Save(path, "path_"+ pathFile);

            Restart();
        }
    }
}
