/*
 * Checks game rules that react to Mevent dispatches and Save values: score clamping, time-trial
 * result display, rank progression, achievement awards and the save round trip. Send wraps a type,
 * an optional pallet and time-trial values in an Mevent and dispatches it through the shared
 * MeventDispatcher instance, reaching every listener in the booted scene.
 */
using System.Linq;
using Achievements;
using UnityEngine;
using Xunit;
using static Tests.Harness;

namespace Tests
{
    public class RuleTests
    {
        static void Send(Mevent.MeventType type, Pallet pallet = null, float result = 0, float prior = 0)
        {
            MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(type) { Pallet = pallet, TimeTrialResult = result, TimeTrialPriorRecord = prior });
        }

        [Fact]
        public void ScoreCalculator_ClampedToZero()
        {
            var c = FreePlay();
            var pallet = Find<Pallet>();
            // Six hits of 30 on the pallet push the score below zero, and ScoreCalculator reports
            // 0.
            for (int i = 0; i < 6; i++)
                c.Run("hit Pallet(Clone) 30");
            Assert.Equal(0, new ScoreCalculator(pallet).TotalScore);
        }

        [Fact]
        public void TimeTrialRecord_RecordTextOnlyWhenBeaten()
        {
            var c = Boot();
            Save.PalletsDelivered = 1;
            Press(c, "TimeTrialBtn");
            c.Run("click Short path");
            Engine.Run(1);
            // A 50 s result against a 60 s prior is a record, and the times show as 00:50:00 and
            // 01:00:00. An equal time is not a record.
            Assert.True(Record(50, 60));
            Assert.Equal("00:50:00", Newest<TimeTrialResult>().TimeText.text);
            Assert.Equal("01:00:00", Newest<TimeTrialResult>().PriorTimeText.text);
            Assert.False(Record(50, 50));
        }

        /// <summary>
        /// Returns T on the last scene object that has one, in Engine.SceneObjects order; Last
        /// throws if no object has it.
        /// </summary>
        static T Newest<T>() where T : Component => Engine.SceneObjects.Select(g => g.GetComponent<T>()).Last(c => c != null);

        static bool Record(float result, float prior)
        {
            Send(Mevent.MeventType.TimeTrialCompleted, result: result, prior: prior);
            // One engine step runs before the result panel is read.
            Engine.Step();
            var text = Newest<TimeTrialResult>().RecordText;
            return text.gameObject.activeSelf && text.text == "New record!";
        }

        [Fact]
        public void Ranks_NextRankAndDeliveriesLeft_NoneAfterTheLast()
        {
            Boot();
            // At 59 deliveries the next rank, "Logistics Director", is one delivery away. At 60
            // there is no next rank, so the name is null and the count is 0.
            foreach (var (delivered, name, left) in new[] { (59, "Logistics Director", 1), (60, null, 0) })
            {
                Save.PalletsDelivered = delivered;
                Assert.Equal(name, Promotions.GetNextRank(out int toNext)?.Name);
                Assert.Equal(left, toNext);
            }
        }

        [Fact]
        public void Achievements_AwardedFromEventsAndSaved()
        {
            var data = NewData();
            Boot(data: data);
            var pallet = Find<Pallet>();
            // One delivery completes FirstSteps and gives Experienced 0.1 progress; at 10
            // Experienced is granted and FirstSteps stays at 1.
            Save.PalletsDelivered = 1;
            Send(Mevent.MeventType.MissionCompleted, pallet);
            Assert.Equal(1, Achi(AchievementType.FirstSteps).Achived);
            Assert.Equal(0, Achi(AchievementType.Experienced).Achived);
            Assert.Equal(0.1f, Achi(AchievementType.Experienced).Progress, 3);
            Save.PalletsDelivered = 10;
            Send(Mevent.MeventType.MissionCompleted, pallet);
            Assert.Equal(1, Achi(AchievementType.FirstSteps).Achived);
            Assert.Equal(1, Achi(AchievementType.Experienced).Achived);

            // Each destroyed pallet adds one to PalletBreaker.
            Send(Mevent.MeventType.PalletDestroyed, pallet);
            Send(Mevent.MeventType.PalletDestroyed, pallet);
            Assert.Equal(2, Achi(AchievementType.PalletBreaker).Achived);

            // A prior of -1 is passed as the record for every run. On the short path 90 s grants
            // neither time-trial award and 59 s grants TimeTrialFast; on the long path 90 s grants
            // TimeTrialLong.
            Pers.TimeTrialPath = TimeTrialPathId.ShortPath;
            Send(Mevent.MeventType.TimeTrialCompleted, result: 90, prior: -1);
            Assert.Equal(0, Achi(AchievementType.TimeTrialLong).Achived);
            Assert.Equal(0, Achi(AchievementType.TimeTrialFast).Achived);
            Send(Mevent.MeventType.TimeTrialCompleted, result: 59, prior: -1);
            Assert.Equal(1, Achi(AchievementType.TimeTrialFast).Achived);
            Pers.TimeTrialPath = TimeTrialPathId.LongPath;
            Send(Mevent.MeventType.TimeTrialCompleted, result: 90, prior: -1);
            Assert.Equal(1, Achi(AchievementType.TimeTrialLong).Achived);

            Engine.Run(6);
            Boot(data: data);
            Assert.Equal(2, Achi(AchievementType.PalletBreaker).Achived);
            Assert.Equal(1, Achi(AchievementType.TimeTrialLong).Achived);
        }

        [Fact]
        public void SaveRoundTrip_PersistentSaveIsReadBackAndClearIsWritten()
        {
            var data = NewData();
            Boot(data: data);
            // The product added twice reads back once, and the saved position reads back with Y
            // set to 0.
            Save.SetTime(TimeTrialPathId.LongPath, 42.25f);
            Save.AddIAPProduct(ProductId.Sombrero);
            Save.AddIAPProduct(ProductId.Sombrero);
            Save.SetLastPos(new Vector3(3, 7, -4));
            Pers.Save();

            Boot(data: data);
            Assert.Equal(42.25f, Save.GetTime(TimeTrialPathId.LongPath));
            Assert.Equal(new[] { "Sombrero" }, Save.IAPProducts);
            Assert.Equal(new Vector3(3, 0, -4), Save.GetLastPos());

            // After ClearSavedData and a reboot, the stored time reads -1 and the product list is
            // empty.
            Pers.ClearSavedData();
            Boot(data: data);
            Assert.Equal(-1f, Save.GetTime(TimeTrialPathId.LongPath));
            Assert.Empty(Save.IAPProducts);
        }
    }
}
