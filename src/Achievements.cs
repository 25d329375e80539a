using System;

namespace Achievements
{
    public enum AchievementType
    {
        None,
        FirstSteps,
        Experienced,
        Professional,
        PalletBreaker,
        Wreck,
        RedRoom,
        TimeTrialLong,
        TimeTrialFast
    }

    /// <summary>
    /// One achievement's state as saved: Achived counts how often it was earned (0 = not yet).
    /// </summary>
    [Serializable]
    public class AchievementData
    {
        public AchievementType Id;
        public string TextKey;
        public int Achived;
        public bool Repeatable;
        public float Progress;
    }
}
