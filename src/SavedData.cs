/*
 * Holds the game state that Persistent saves as JSON. Values keyed by an enum are stored under the
 * enum's name as a string.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class SavedData
{
    /// <summary>
    /// Private, so the JSON mapper never writes this value (it lists public constants too and
    /// then fails to read them back).
    /// </summary>
    [NonSerialized]
    const int DataFormatVersion = 2;

    public int PalletsDelivered;

    public int Score;

    public enum SocialStatusType
    {
        Unknown,
        Fail,
        Success
    }

    /// <summary>
    /// Times are keyed by path name and stored as doubles, then read back as floats.
    /// </summary>
    public Dictionary<string, double> TimeTrialTimes = new Dictionary<string, double>();

    public float PosX;
    public float PosZ;

    public SocialStatusType SocialStatus = SocialStatusType.Unknown;

    public bool SfxEnabled = true;
    public bool MusicEnabled = true;

    public List<string> IAPProducts = new List<string>();

    public List<Achievements.AchievementData> AchievementData = new List<Achievements.AchievementData>();

    public CustomizeSettings CustomizeSettings = new CustomizeSettings();

    public GameSettings Settings = new GameSettings();

    /// <summary>
    /// Returns -1 when the path has no recorded time.
    /// </summary>
    public float GetTime(TimeTrialPathId path)
    {
        var pid = path.ToString();
        if (TimeTrialTimes.ContainsKey(pid))
        {
            return (float)TimeTrialTimes[pid];
        }

        return -1;
    }

    public void SetTime(TimeTrialPathId path, float time)
    {
        TimeTrialTimes[path.ToString()] = time;
    }

    /// <summary>
    /// Only X and Z are kept, so GetLastPos always returns a Y of 0.
    /// </summary>
    public void SetLastPos(Vector3 pos)
    {
        PosX = pos.x;
        PosZ = pos.z;
    }

    public Vector3 GetLastPos()
    {
        return new Vector3(PosX, 0, PosZ);
    }

    /// <summary>
    /// Skips products already present, so each name appears once.
    /// </summary>
    public void AddIAPProduct(ProductId id)
    {
        if (!HasProduct(id))
        {
            IAPProducts.Add(id.ToString());
        }
    }

    public bool HasProduct(ProductId id)
    {
        return IAPProducts.Contains(id.ToString());
    }

}
