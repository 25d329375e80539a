/*
 * Builds a fresh list with one entry for every AchievementType but None, and holds the delivery
 * counts and the time limit that AchievementsManager checks against.
 */
using System;
using System.Collections.Generic;
using Achievements;

namespace Assets.Scripts.Achievements
{
    /// <summary>
    /// The achievement list a new save starts with, and the thresholds that earn them.
    /// </summary>
    public static class AchievementDefaults
    {
        /// <summary>
        /// A count achievement is earned once the delivered count reaches its value; the fast time
        /// trial needs a time below 60.
        /// </summary>
        public const int FirstStepsDeliveries = 1;
        public const int ExperiencedDeliveries = 10;
        public const int ProfessionalDeliveries = 50;
        public const float TimeTrialFastSeconds = 60f;

        public static List<AchievementData> Create()
        {
            var list = new List<AchievementData>();
            // For example, TimeTrialFast gets the key "achi_timetrialfast"; only PalletBreaker and
            // Wreck are repeatable, and every entry starts with Achived and Progress at 0.
            foreach (AchievementType type in Enum.GetValues(typeof(AchievementType)))
            {
                if (type == AchievementType.None)
                    continue;

                list.Add(new AchievementData
                {
                    Id = type,
                    TextKey = "achi_" + type.ToString().ToLower(),
                    Repeatable = type == AchievementType.PalletBreaker || type == AchievementType.Wreck
                });
            }

            return list;
        }
    }
}
