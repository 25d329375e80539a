/*
 * Owns the save state. Awake loads SavedData from JSON in PlayerPrefs and registers this object in
 * Dependencies. Each completed mission adds the pallet's score and the player's position and marks
 * the data Dirty. A coroutine saves dirty data every five seconds, and pause, quit and
 * ClearSavedData save at once.
 */
using UnityEngine;
using System.Collections;
using fenladex;
using LitJson;
using System;

public class Persistent : MonoBehaviour, IMeventListener<Mevent>
{
    public SavedData SavedData { get; private set; }
    public TimeTrialPathId TimeTrialPath { get; set; }
    public bool Dirty { private get; set; }

    /// <summary>
    /// Forms the key "json2". Changing it means data stored under the old key is no longer read.
    /// </summary>
    const int version = 2;

    public void OnMevent(Mevent mevent)
    {
        if (mevent.Type == Mevent.MeventType.MissionCompleted)
        {
            SavedData.SetLastPos(Dependencies.Get<Player>().transform.position);

            ScoreCalculator scoreCalculator = new ScoreCalculator(mevent.Pallet);
            SavedData.Score += scoreCalculator.TotalScore;
            Dirty = true;
        }
    }

    void Awake()
    {
        Dependencies.Set<Persistent>(this);
        SavedData = new SavedData();

        var json = PlayerPrefs.GetString("json"+version);

        if (json != null)
        {
            Debug.Log(json, this);
            var data = JsonMapper.ToObject<SavedData>(json);
            // If the mapper yields null, the fresh default SavedData stays.
            if (data != null)
            {
                SavedData = data;
            }
        }

        TimeTrialPath = TimeTrialPathId.None;
        Dirty = false;

    }

    IEnumerator Start()
    {
        MeventDispatcher<Mevent>.Instance.AddListener(this);

        // Runs for the object's lifetime, so a change is written at most about five seconds later.
        while (gameObject)
        {
            if (Dirty)
            {
                Save();
            }

            yield return new WaitForSeconds(5); 
        }
    }

    void OnDestroy()
    {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this);
    }

    public void Save()
    {
        UnityEngine.Debug.Log("Saving Persistent");

        var json = JsonMapper.ToJson(SavedData);
        PlayerPrefs.SetString("json" + version, json);
        PlayerPrefs.Save();
        Dirty = false;
    }

    /// <summary>
    /// Produces "x|y|z|qx|qy|qz|qw|", ending with a separator.
    /// </summary>
    public string TransformToString(Transform t)
    {
        var str = t.position.x + "|" + t.position.y + "|" + t.position.z + "|" 
            + t.rotation.x + "|" + t.rotation.y + "|" + t.rotation.z + "|" + t.rotation.w + "|";
        return str;
    }

    public void ClearSavedData()
    {
        // DeleteAll wipes every PlayerPrefs key, not just the save; fresh defaults are written
        // right after.
        PlayerPrefs.DeleteAll();
        SavedData = new SavedData();
        Save();
    }

    void OnApplicationQuit()
    {
        Save();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Save();
    }
}
