/*
 * Registers itself in Dependencies on Awake, listens to the Mevent dispatcher from Start until it
 * is destroyed, and changes the achievement entries held in Persistent's save data, setting Dirty
 * after each change. Delivery counts go through Count, which records progress and calls Award at
 * the threshold; the other events call Award directly.
 */
using System.Collections.Generic;
using Assets.Scripts.Achievements;
using UnityEngine;

namespace Achievements
{
    /// <summary>
    /// Awards achievements from game events; the live list is the one in the save.
    /// </summary>
    public class AchievementsManager : MonoBehaviour, IMeventListener<Mevent>
    {
        /// <summary>
        /// Each read goes through Dependencies, so Persistent must be registered first; an empty
        /// saved list is filled in place on the first read.
        /// </summary>
        public List<AchievementData> AchievementConf
        {
            get
            {
                // A new or cleared save starts from the default list.
                var list = Dependencies.Get<Persistent>().SavedData.AchievementData;
                if (list.Count == 0)
                    list.AddRange(AchievementDefaults.Create());
                return list;
            }
        }

        void Awake()
        {
            Dependencies.Set<AchievementsManager>(this);
        }

        void Start()
        {
            MeventDispatcher<Mevent>.Instance.AddListener(this);
        }

        void OnDestroy()
        {
            MeventDispatcher<Mevent>.Instance.RemoveListener(this);
        }

        public AchievementData GetAchievement(AchievementType type)
        {
            // List.Find returns null for a type that has no entry in the list.
            return AchievementConf.Find(a => a.Id == type);
        }

        public void OnMevent(Mevent mevent)
        {
            // For example, with 10 pallets delivered FirstSteps is skipped as already earned,
            // Experienced reaches 1 and is awarded, and Professional gets 0.2.
            if (mevent.Type == Mevent.MeventType.MissionCompleted)
            {
                int delivered = Dependencies.Get<Persistent>().SavedData.PalletsDelivered;
                Count(AchievementType.FirstSteps, delivered, AchievementDefaults.FirstStepsDeliveries);
                Count(AchievementType.Experienced, delivered, AchievementDefaults.ExperiencedDeliveries);
                Count(AchievementType.Professional, delivered, AchievementDefaults.ProfessionalDeliveries);
            }
            else if (mevent.Type == Mevent.MeventType.PalletDestroyed)
            {
                Award(AchievementType.PalletBreaker);
            }
            else if (mevent.Type == Mevent.MeventType.ForkliftTipover)
            {
                Award(AchievementType.Wreck);
            }
            else if (mevent.Type == Mevent.MeventType.TimeTrialCompleted)
            {
                // Both checks run independently, so one run can earn both awards.
                if (Dependencies.Get<Persistent>().TimeTrialPath == TimeTrialPathId.LongPath)
                    Award(AchievementType.TimeTrialLong);
                if (mevent.TimeTrialResult < AchievementDefaults.TimeTrialFastSeconds)
                    Award(AchievementType.TimeTrialFast);
            }
        }

        /// <summary>
        /// Progress towards a count; earned once the count reaches the threshold.
        /// </summary>
        void Count(AchievementType type, int count, int threshold)
        {
            var achievement = GetAchievement(type);
            // Once earned, progress is left at the 1 that Award set.
            if (achievement.Achived > 0)
                return;

            // The float cast avoids integer division, so 25 of 50 gives 0.5, and the Min holds 60
            // of 50 at 1.
            achievement.Progress = Mathf.Min(1f, (float)count / threshold);
            Dependencies.Get<Persistent>().Dirty = true;
            if (count >= threshold)
                Award(type);
        }

        /// <summary>
        /// Repeatable achievements count up each time, the others are earned once.
        /// </summary>
        void Award(AchievementType type)
        {
            var achievement = GetAchievement(type);
            // A non-repeatable entry stops at 1, while a repeatable one counts up, so three
            // destroyed pallets give PalletBreaker 3.
            if (achievement.Achived > 0 && !achievement.Repeatable)
                return;

            achievement.Achived++;
            achievement.Progress = 1f;
            Dependencies.Get<Persistent>().Dirty = true;
            Debug.Log("Achievement: " + type);
        }
    }
}
