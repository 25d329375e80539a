using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the time trial on the path stored in Persistent: the forklift starts on the first
/// checkpoint, drives through the others in order against the stop watch, and the best time is kept.
/// </summary>
public class TimeTrial : MonoBehaviour
{
    [Serializable]
    public class PathCheckpoints
    {
        public TimeTrialPathId Path;
        public List<Transform> Checkpoints = new List<Transform>();
    }

    public List<PathCheckpoints> Paths = new List<PathCheckpoints>();

    const float radius = 3f;

    public StopWatch StopWatch { get; private set; }

    /// <summary>
    /// Checkpoints reached after the start, so a run is done at CheckpointCount - 1.
    /// </summary>
    public int CheckpointsCompleted { get; private set; }

    public int CheckpointCount
    {
        get { return checkpoints.Count; }
    }

    /// <summary>
    /// The checkpoint to drive to; the last one once the run is done.
    /// </summary>
    public Transform NextCheckpoint
    {
        get { return checkpoints[Mathf.Min(CheckpointsCompleted + 1, checkpoints.Count - 1)]; }
    }

    List<Transform> checkpoints = new List<Transform>();
    TimeTrialPathId path;
    bool running;

    void Awake()
    {
        Dependencies.Set<TimeTrial>(this);
        StopWatch = new StopWatch();
    }

    void Start()
    {
        path = Dependencies.Get<Persistent>().TimeTrialPath;
        if (path == TimeTrialPathId.None)
            return;

        // Only the chosen path's checkpoints are shown.
        checkpoints = Paths.Find(p => p.Path == path).Checkpoints;
        foreach (var checkpoint in checkpoints)
            checkpoint.gameObject.SetActive(true);

        CheckpointsCompleted = 0;
        ResetForklift();
        MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.NewRun));
        StopWatch.Start();
        running = true;
    }

    void Update()
    {
        if (!running)
            return;

        Vector3 offset = Dependencies.Get<Player>().transform.position - NextCheckpoint.position;
        offset.y = 0;
        if (offset.magnitude > radius)
            return;

        CheckpointsCompleted++;
        if (CheckpointsCompleted == checkpoints.Count - 1)
            Finish();
    }

    void Finish()
    {
        running = false;
        StopWatch.Stop();

        var persistent = Dependencies.Get<Persistent>();
        float prior = persistent.SavedData.GetTime(path);
        float result = StopWatch.Seconds;
        if (prior < 0 || result < prior)
        {
            persistent.SavedData.SetTime(path, result);
            persistent.Dirty = true;
        }

        var mevent = new Mevent(Mevent.MeventType.TimeTrialCompleted);
        mevent.TimeTrialResult = result;
        mevent.TimeTrialPriorRecord = prior;
        MeventDispatcher<Mevent>.Instance.DispatchMevent(mevent);
    }

    /// <summary>
    /// Puts the forklift back on the last checkpoint reached (the start before any); the clock runs on.
    /// </summary>
    public void ResetForklift()
    {
        Transform last = checkpoints[CheckpointsCompleted];
        Dependencies.Get<Player>().SetTransform(last.position, last.forward);
    }
}
