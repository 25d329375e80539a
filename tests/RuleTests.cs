using System.Linq;
using Achievements;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        static T Find<T>() where T : Component => Engine.SceneObjects.Select(g => g.GetComponent<T>()).Last(c => c != null);
        static SavedData Save => Dependencies.Get<Persistent>().SavedData;
        static AchievementData Achi(AchievementType type) => Dependencies.Get<AchievementsManager>().GetAchievement(type);

        static void Send(Mevent.MeventType type, Pallet pallet = null, float result = 0, float prior = 0)
        {
            MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(type) { Pallet = pallet, TimeTrialResult = result, TimeTrialPriorRecord = prior });
        }

        static void Hit(Pallet pallet, float speed)
        {
            Engine.SendMessageTo(pallet.gameObject, "OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0, 0, speed) });
        }

        [Fact]
        public void ScoreCalculator_SubtractsTimeSinceForkingAndDamage_ClampedToZero()
        {
            var c = Harness.Boot();
            Save.PalletsDelivered = 1;
            c.Run("click PlayBtn");
            Engine.Run(2);
            var pallet = Find<Pallet>();
            Assert.Equal(100, new ScoreCalculator(pallet).TotalScore);

            pallet.Forked();
            Engine.Run(10);
            Hit(pallet, 2);
            Assert.Equal(95, new ScoreCalculator(pallet).TotalScore);
            Hit(pallet, 9);
            Assert.Equal(6, new ScoreCalculator(pallet).DamageReduction);
            Assert.Equal(89, new ScoreCalculator(pallet).TotalScore);
            for (int i = 0; i < 5; i++)
                Hit(pallet, 30);
            Assert.Equal(0, new ScoreCalculator(pallet).TotalScore);
        }

        [Fact]
        public void TimeTrialRecord_NoTimeIsMinusOne_RecordTextOnlyWhenBeaten()
        {
            var c = Harness.Boot();
            Assert.Equal(-1f, Save.GetTime(TimeTrialPathId.ShortPath));
            Save.SetTime(TimeTrialPathId.ShortPath, 42.5f);
            Assert.Equal(42.5f, Save.GetTime(TimeTrialPathId.ShortPath));
            Assert.Equal(-1f, Save.GetTime(TimeTrialPathId.LongPath));

            Save.PalletsDelivered = 1;
            c.Run("click TimeTrialBtn");
            c.Run("click Short path");
            Engine.Run(1);
            Assert.True(Record(50, -1));
            Assert.Equal("00:50:00", Find<TimeTrialResult>().TimeText.text);
            Assert.True(Record(50, 60));
            Assert.Equal("01:00:00", Find<TimeTrialResult>().PriorTimeText.text);
            Assert.False(Record(50, 40));
            Assert.False(Record(50, 50));
        }

        static bool Record(float result, float prior)
        {
            Send(Mevent.MeventType.TimeTrialCompleted, result: result, prior: prior);
            Engine.Step();
            var text = Find<TimeTrialResult>().RecordText;
            return text.gameObject.activeSelf && text.text == "New record!";
        }

        [Fact]
        public void Ranks_NextRankAndDeliveriesLeft_NoneAfterTheLast()
        {
            Harness.Boot();
            foreach (var (delivered, name, left) in new[] { (0, "Trainee", 1), (1, "Apprentice", 2), (5, "Driver", 1), (59, "Logistics Director", 1), (60, null, 0), (75, null, 0) })
            {
                Save.PalletsDelivered = delivered;
                Assert.Equal(name, Promotions.GetNextRank(out int toNext)?.Name);
                Assert.Equal(left, toNext);
            }
        }

        [Fact]
        public void Achievements_AwardedFromEventsAndSaved()
        {
            var data = Harness.NewData();
            Harness.Boot(data: data);
            var pallet = Find<Pallet>();
            Save.PalletsDelivered = 1;
            Send(Mevent.MeventType.MissionCompleted, pallet);
            Assert.Equal(1, Achi(AchievementType.FirstSteps).Achived);
            Assert.Equal(0, Achi(AchievementType.Experienced).Achived);
            Assert.Equal(0.1f, Achi(AchievementType.Experienced).Progress, 3);
            Save.PalletsDelivered = 10;
            Send(Mevent.MeventType.MissionCompleted, pallet);
            Assert.Equal(1, Achi(AchievementType.FirstSteps).Achived);
            Assert.Equal(1, Achi(AchievementType.Experienced).Achived);
            Assert.Equal(0.2f, Achi(AchievementType.Professional).Progress, 3);

            Send(Mevent.MeventType.PalletDestroyed, pallet);
            Send(Mevent.MeventType.PalletDestroyed, pallet);
            Send(Mevent.MeventType.ForkliftTipover);
            Assert.Equal(2, Achi(AchievementType.PalletBreaker).Achived);
            Assert.Equal(1, Achi(AchievementType.Wreck).Achived);

            Dependencies.Get<Persistent>().TimeTrialPath = TimeTrialPathId.ShortPath;
            Send(Mevent.MeventType.TimeTrialCompleted, result: 90, prior: -1);
            Assert.Equal(0, Achi(AchievementType.TimeTrialLong).Achived);
            Assert.Equal(0, Achi(AchievementType.TimeTrialFast).Achived);
            Send(Mevent.MeventType.TimeTrialCompleted, result: 59, prior: -1);
            Assert.Equal(0, Achi(AchievementType.TimeTrialLong).Achived);
            Assert.Equal(1, Achi(AchievementType.TimeTrialFast).Achived);
            Dependencies.Get<Persistent>().TimeTrialPath = TimeTrialPathId.LongPath;
            Send(Mevent.MeventType.TimeTrialCompleted, result: 90, prior: -1);
            Assert.Equal(1, Achi(AchievementType.TimeTrialLong).Achived);
            Assert.Equal(0, Achi(AchievementType.RedRoom).Achived);

            Engine.Run(6);
            Harness.Boot(data: data);
            Assert.Equal(1, Achi(AchievementType.Wreck).Achived);
            Assert.Equal(2, Achi(AchievementType.PalletBreaker).Achived);
            Assert.Equal(1, Achi(AchievementType.TimeTrialLong).Achived);
        }

        [Fact]
        public void SaveRoundTrip_PersistentSaveIsReadBackAndClearIsWritten()
        {
            var data = Harness.NewData();
            Harness.Boot(data: data);
            Save.SetTime(TimeTrialPathId.LongPath, 42.25f);
            Save.AddIAPProduct(ProductId.Sombrero);
            Save.AddIAPProduct(ProductId.Sombrero);
            Save.SocialStatus = SavedData.SocialStatusType.Fail;
            Save.SetLastPos(new Vector3(3, 7, -4));
            Dependencies.Get<Persistent>().Save();

            Harness.Boot(data: data);
            Assert.Equal(42.25f, Save.GetTime(TimeTrialPathId.LongPath));
            Assert.Equal(new[] { "Sombrero" }, Save.IAPProducts);
            Assert.Equal(SavedData.SocialStatusType.Fail, Save.SocialStatus);
            Assert.Equal(new Vector3(3, 0, -4), Save.GetLastPos());

            Dependencies.Get<Persistent>().ClearSavedData();
            Harness.Boot(data: data);
            Assert.Equal(-1f, Save.GetTime(TimeTrialPathId.LongPath));
            Assert.Empty(Save.IAPProducts);
            Assert.Equal(8, Dependencies.Get<AchievementsManager>().AchievementConf.Count);
        }

        [Fact]
        public void Settings_FrameRateFromPowerSave_CustomizeDefaultsUnderSavedChoices()
        {
            var data = Harness.NewData();
            Harness.Boot(data: data);
            var settings = Save.Settings;
            Assert.Equal(60, settings.TargetFrameRate);
            Assert.Equal(-1, settings.ForkElevationReversal);
            settings.PowerSave = true;
            Assert.Equal(30, settings.TargetFrameRate);

            var custom = Save.CustomizeSettings;
            Assert.Equal(Customizables.HardHat, custom.GetSetting(CustomizablePosition.Hat));
            Assert.Equal(Customizables.NoSpoiler, custom.GetSetting(CustomizablePosition.Spoiler));
            Assert.Equal(Customizables.StandardForks, custom.GetSetting(CustomizablePosition.Fork));
            Assert.Equal(Customizables.NoDecals, custom.GetSetting(CustomizablePosition.Decals));
            Assert.Equal("HardHat(Clone)", Engine.SceneObjects.First(g => g.name == "Hat").transform.GetChild(0).name);
            Assert.False(Engine.SceneObjects.First(g => g.name == "Decals").GetComponent<Renderer>().enabled);

            custom.SetSetting(CustomizablePosition.Spoiler, Customizables.SportSpoiler);
            Dependencies.Get<Persistent>().Save();
            Harness.Boot(data: data);
            custom = Save.CustomizeSettings;
            Assert.Equal(Customizables.SportSpoiler, custom.GetSetting(CustomizablePosition.Spoiler));
            Assert.Equal(Customizables.HardHat, custom.GetSetting(CustomizablePosition.Hat));
            Assert.Equal(Customizables.NoDecals, custom.GetSetting(CustomizablePosition.Decals));
        }
    }
}
