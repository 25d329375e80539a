/*
 * Drives the main menu scene end to end through the Harness helpers. Each test boots the game,
 * sometimes as Android and sometimes with a shared data store from NewData(). It then acts through
 * button presses, touch and key commands and simulated time, and checks scene objects, Save,
 * Application flags and opened URLs. Tests that pass the same data object to a later Boot check
 * that state outlives a restart; some first let six seconds of simulated time pass.
 * StandInStoreController.AnswerPaid is static, so the test that sets it restores it in a finally
 * block.
 */
using System;
using System.IO;
using System.Linq;
using Achievements;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.Harness;

namespace Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Returns the names of the object's direct children, comma-joined in transform order, so a
        /// lone hat clone gives "HardHat(Clone)" and two children would give "A,B"; the object is
        /// looked up again for every child.
        /// </summary>
        static string Child(string part) => string.Join(",", Enumerable.Range(0, Obj(part).transform.childCount).Select(i => Obj(part).transform.GetChild(i).name));

        /// <summary>
        /// Reloads only the Menu scene, without a full Boot, so values just written to Save are
        /// read by the fresh scene; the 0.1 s run lets the scene start before anything is asserted.
        /// </summary>
        static void ReloadMenu()
        {
            SceneManager.LoadScene("Menu");
            Engine.Run(0.1f);
        }

        /// <summary>
        /// On a default boot the target is 60 fps and the label shows the build number. The
        /// showcase forklift's gameplay components stay disabled while it only spins.
        /// </summary>
        [Fact]
        public void Start_ShowsMenuWithBuildLabelAndIdleShowcase()
        {
            Boot();
            Assert.Equal(60, Application.targetFrameRate);
            Assert.Contains("Screen: Menu", Engine.Log);
            // The expected label is "0.1." plus the number in buildVersion.txt, found four
            // directories above the test binaries; int.Parse drops leading zeros, so a file
            // holding "007" expects "0.1.7".
            var build = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../src/Resources/buildVersion.txt")).Trim();
            Assert.Equal("0.1." + int.Parse(build), Text("BuildVersion"));

            Assert.False(Find<ForkliftForkController>().enabled);
            Assert.False(Find<Player>().enabled);
            Assert.False(Find<fenladex.ForkliftUserControl>().enabled);
            Assert.False(Find<Pallet>().enabled);
            Assert.False(Obj("VerticalHelper").activeSelf);
            var rotator = Find<PhysicsRotator>();
            float before = rotator.Rotation, yaw = Find<MenuForklift>().transform.eulerAngles.y;
            // Over one idle second every wheel collider holds 1000 brake torque and Rotation falls
            // by about 1.2 (1.1 to 1.3), and the model's yaw changes with it.
            Engine.Run(1);
            Assert.All(Find<MenuForklift>().GetComponentsInChildren<WheelCollider>(), w => Assert.Equal(1000f, w.brakeTorque));
            Assert.InRange(before - rotator.Rotation, 1.1f, 1.3f);
            Assert.NotEqual(yaw, Find<MenuForklift>().transform.eulerAngles.y);

            // The subtitle is hidden at 2 delivered pallets and shown at 3; timeScale is zeroed
            // before the second reload to check that the menu sets it back to 1.
            Save.PalletsDelivered = 2;
            ReloadMenu();
            Assert.False(Obj("Subtitle").activeSelf);
            Save.PalletsDelivered = 3;
            Time.timeScale = 0;
            ReloadMenu();
            Assert.True(Obj("Subtitle").activeSelf);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void Showcase_ADragSteersThenItsFingerIsReleasedOnEnded()
        {
            var c = Boot(RuntimePlatform.Android);
            var rotator = Find<PhysicsRotator>();
            // A point one unit above the forklift is projected to screen space so the first touch
            // lands on the model.
            var at = Camera.main.WorldToScreenPoint(Find<MenuForklift>().transform.position + Vector3.up);
            c.Run(FormattableString.Invariant($"touch {at.x} {at.y} Began"));
            // Ten Moved steps of (30, 20) pixels end 300 and 200 pixels from the start, where
            // Ended is sent.
            for (int i = 1; i <= 10; i++)
                c.Run(FormattableString.Invariant($"touch {at.x + 30 * i} {at.y + 20 * i} Moved"));
            c.Run(FormattableString.Invariant($"touch {at.x + 300} {at.y + 200} Ended"));
            float before = rotator.Rotation;
            Engine.Run(0.5f);
            // Over the next half second the change must fall outside 0.5 to 0.7, which is half the
            // idle rate of about 1.2 per second, so the drag still affects the spin after release.
            Assert.NotInRange(Math.Abs(before - rotator.Rotation), 0.5f, 0.7f);

            // A later touch off the model with the same finger id steers nothing, so the spin eases to idle.
            c.Run("touch 5 5 Began");
            // Five seconds let the spin settle before one more idle second is measured against the
            // same 1.1 to 1.3 range.
            Engine.Run(5);
            before = rotator.Rotation;
            Engine.Run(1);
            Assert.InRange(before - rotator.Rotation, 1.1f, 1.3f);
        }

        /// <summary>
        /// The panel lists eight entries. A done single-shot achievement shows "DONE", Wreck
        /// achieved three times shows "3x", and progress 0.3 shows "30%".
        /// </summary>
        [Fact]
        public void Achievements_PanelListsDoneCountAndPercentage()
        {
            var c = Boot();
            Achi(AchievementType.FirstSteps).Achived = 1;
            Achi(AchievementType.Wreck).Achived = 3;
            Achi(AchievementType.Experienced).Progress = 0.3f;
            Press(c, "AchievementsBtn");
            Engine.Run(2);
            var entries = Obj("Entries").transform;
            Assert.Equal(8, entries.childCount);
            // Maps each entry's Title text to its Progress text; ToDictionary throws if two
            // entries share a title.
            var shown = Enumerable.Range(0, entries.childCount).Select(entries.GetChild)
                .ToDictionary(e => e.Find("Title").GetComponent<Text>().text, e => e.Find("Progress").GetComponent<Text>().text);
            Assert.Equal("DONE", shown["First Steps"]);
            Assert.Equal("3x", shown["Wreck"]);
            Assert.Equal("30%", shown["Experienced"]);
        }

        [Fact]
        public void CustomizePhone_PreviewsStorePartButKeepsItOnlyWhenPaid()
        {
            var c = Boot(RuntimePlatform.Android);
            Press(c, "CustomizeBtn");
            // The panel first shows the saved HardHat. NextBtn previews Sombrero and offers to
            // unlock it, but Save still holds HardHat.
            Assert.Equal("HardHat(Clone)", Child("Hat"));
            Press(c, "NextBtn");
            Assert.Equal("Sombrero(Clone)", Child("Hat"));
            Assert.Equal("Unlock Sombrero", Obj("UnlockBtn").GetComponentInChildren<Text>().text);
            Assert.Equal(Customizables.HardHat, Save.CustomizeSettings.GetSetting(CustomizablePosition.Hat));

            // With AnswerPaid false the purchase reports unpaid, and neither the product list nor
            // the hat setting changes.
            Assert.Contains("Store stand-in: Sombrero unpaid", Press(c, "UnlockBtn"));
            Assert.False(Save.HasProduct(ProductId.Sombrero));
            Assert.Equal(Customizables.HardHat, Save.CustomizeSettings.GetSetting(CustomizablePosition.Hat));
            // Picking back a part that is not sold slides the unlock button off the screen.
            Press(c, "PrevBtn");
            Engine.Run(1);
            Assert.DoesNotContain("[Button] UnlockBtn", c.Screen());
            Press(c, "NextBtn");
            Engine.Run(1);
            Assert.Contains("[Button] UnlockBtn", c.Screen());
            // The finally block resets the static AnswerPaid even if the press throws, so later
            // tests still get unpaid answers.
            try
            {
                StandInStoreController.AnswerPaid = true;
                Press(c, "UnlockBtn");
            }
            finally
            {
                StandInStoreController.AnswerPaid = false;
            }
            // A paid answer both records the product and saves Sombrero as the hat.
            Assert.True(Save.HasProduct(ProductId.Sombrero));
            Assert.Equal(Customizables.Sombrero, Save.CustomizeSettings.GetSetting(CustomizablePosition.Hat));
        }

        [Fact]
        public void CustomizePC_LocksPartsBehindAchievementsAndSavesUnlockedOnes()
        {
            var data = NewData();
            var c = Boot(data: data);
            // Only FirstSteps is granted, so Sombrero, which needs "Experienced", stays locked and
            // is previewed without being saved.
            Achi(AchievementType.FirstSteps).Achived = 1;
            var decals = Obj("Decals").GetComponent<Renderer>();
            Assert.False(decals.enabled);
            Press(c, "CustomizeBtn");
            Press(c, "NextBtn");
            Assert.Equal("Sombrero(Clone)", Child("Hat"));
            Assert.Equal("Unlock with the achievement \"Experienced\"", Text("UnlockText"));
            Assert.Equal(Customizables.HardHat, Save.CustomizeSettings.GetSetting(CustomizablePosition.Hat));

            // Three more presses reach FlamesDecals. It shows no unlock text, is written to Save
            // at once, and turns on the decal renderer with the flames texture.
            Press(c, "NextBtn", 3);
            Assert.Equal("", Text("UnlockText"));
            Assert.Equal(Customizables.FlamesDecals, Save.CustomizeSettings.GetSetting(CustomizablePosition.Decals));
            Assert.True(decals.enabled);
            Assert.Equal("FlamesDecals", decals.material.mainTexture.name);

            // Closing removes the panel, and the hat preview falls back to the saved HardHat. The
            // reboot shows that the decals were kept and the locked hat was not.
            Press(c, "CloseBtn");
            Engine.Run(6);
            Assert.Null(Obj("CustomizePanelPC(Clone)"));
            Assert.Equal("HardHat(Clone)", Child("Hat"));
            Boot(data: data);
            Assert.Equal(Customizables.FlamesDecals, Save.CustomizeSettings.GetSetting(CustomizablePosition.Decals));
            Assert.Equal(Customizables.HardHat, Save.CustomizeSettings.GetSetting(CustomizablePosition.Hat));
        }

        [Fact]
        public void Settings_PhonePowerSaveAndForkReversalSaved_PCPanelOpensAndCloses()
        {
            var data = NewData();
            var c = Boot(RuntimePlatform.Android, data);
            Press(c, "SettingsBtn");
            // A toggle command right after the panel opens reports the toggle covered; the changes
            // below go through Flip.
            Assert.Contains("PowerSaveToggle is covered", c.Run("toggle PowerSaveToggle"));
            // Power save sets the target to 30 fps and clearing it sets 60 again. The third flip
            // leaves it on so the reboot can check 30.
            Flip("PowerSaveToggle");
            Assert.Equal(30, Application.targetFrameRate);
            Flip("PowerSaveToggle");
            Assert.Equal(60, Application.targetFrameRate);
            Flip("PowerSaveToggle");
            Flip("ForkReversalToggle");
            Assert.Equal(1, Save.Settings.ForkElevationReversal);
            // Restoring with nothing bought leaves IAPProducts empty.
            Assert.Contains("Store stand-in: restore found nothing", Press(c, "RestorePurchasesBtn"));
            Assert.Empty(Save.IAPProducts);
            Engine.Run(6);

            c = Boot(RuntimePlatform.Android, data);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(1, Save.Settings.ForkElevationReversal);
            // After the reboot the settings panel opens with reversal shown on, and its quit
            // button requests application quit.
            Assert.Contains("[Toggle] ForkReversalToggle on", Press(c, "SettingsBtn"));
            Press(c, "SettingsQuitBtn");
            Assert.True(Application.QuitRequested);

            // A non-Android boot opens the PC settings panel, which its close button removes
            // within a second.
            c = Boot();
            Press(c, "SettingsBtn");
            Assert.NotNull(Obj("SettingsPanelPC(Clone)").GetComponent<SettingsPanelPC>());
            Press(c, "CloseBtn");
            Engine.Run(1);
            Assert.Null(Obj("SettingsPanelPC(Clone)"));
        }

        [Fact]
        public void MenuPanelsAndKeys_AboutMoreGamesSignInEscapeAndWipe()
        {
            var data = NewData();
            var c = Boot(RuntimePlatform.Android, data);
            // A failed sign-in is stored as Fail and is still Fail after a reboot on the same
            // data.
            Press(c, "GameCenterBtn");
            Assert.Equal(SavedData.SocialStatusType.Fail, Save.SocialStatus);
            Engine.Run(6);
            c = Boot(RuntimePlatform.Android, data);
            Assert.Equal(SavedData.SocialStatusType.Fail, Save.SocialStatus);

            Assert.Contains("A forklift game by Example Studio", Press(c, "AboutBtn"));
            // Escape with the About panel open closes the panel and does not quit; Escape on the
            // bare menu at the end does request quit.
            c.Run("key Escape");
            Engine.Run(1);
            Assert.Null(Obj("AboutPanel(Clone)"));
            Assert.False(Application.QuitRequested);

            Press(c, "MoreGamesBtn");
            Assert.Equal(new[] { "http://play.google.com/store/search?q=pub:Example Studio Games" }, Application.OpenedUrls);

            Save.PalletsDelivered = 5;
            // The R+M key combination wipes the save, so deliveries go back to 0 and social status
            // to Unknown.
            c.Run("key R+M");
            Assert.Equal(0, Save.PalletsDelivered);
            Assert.Equal(SavedData.SocialStatusType.Unknown, Save.SocialStatus);
            // The message waits behind the expiry dialog, which comes back after it.
            Assert.Contains("[Text] Save game cleared", c.Run("click OkBtn"));

            c.Run("key Escape");
            Assert.True(Application.QuitRequested);
        }

        [Fact]
        public void SoundButtons_FlipSavedFlagsAtOnceAndMuteMusic()
        {
            var data = NewData();
            var c = Boot(data: data);
            var music = Dependencies.Get<MusicPlayer>();
            // The music source is the AudioSource whose clip is the player's Music track.
            var source = music.GetComponents<AudioSource>().First(s => s.clip == music.Music);
            Assert.False(source.mute);
            Press(c, "MusicBtn");
            Press(c, "SoundBtn");
            Assert.False(Save.MusicEnabled);
            Assert.False(Save.SfxEnabled);
            Assert.True(source.mute);
            Assert.Equal("MusicBtnOff", Obj("MusicBtn").GetComponent<Image>().sprite.name);
            // With effects off, Play starts no one-shot on any of the AudioPlayer's sources.
            Dependencies.Get<AudioPlayer>().Play(AudioPlayer.ID.PalletDelivered);
            Assert.Equal(0, Dependencies.Get<AudioPlayer>().GetComponents<AudioSource>().Sum(s => s.OneShotCount));

            // Both flags and the off sprites survive a reboot, and MusicBtn switches music back on
            // at once.
            c = Boot(data: data);
            Assert.False(Save.MusicEnabled);
            Assert.False(Save.SfxEnabled);
            Assert.Equal("SoundBtnOff", Obj("SoundBtn").GetComponent<Image>().sprite.name);
            Press(c, "MusicBtn");
            Assert.True(Save.MusicEnabled);
            Assert.Equal("MusicBtnOn", Obj("MusicBtn").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void SaveAndLoad_EverythingComesBackAfterQuit()
        {
            var data = NewData();
            var c = Boot(data: data);
            Save.PalletsDelivered = 4;
            Save.Score = 320;
            Save.Settings.PowerSave = true;
            Save.CustomizeSettings.SetSetting(CustomizablePosition.Hat, Customizables.Sombrero);
            Achi(AchievementType.Wreck).Achived = 2;
            Achi(AchievementType.Experienced).Progress = 0.4f;
            // The quit command saves everything set above. The next boot reads it back, applies
            // power save as 30 fps, and spawns the saved hat.
            c.Run("quit");

            Boot(data: data);
            Assert.Equal(4, Save.PalletsDelivered);
            Assert.Equal(320, Save.Score);
            Assert.True(Save.Settings.PowerSave);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(Customizables.Sombrero, Save.CustomizeSettings.GetSetting(CustomizablePosition.Hat));
            Assert.Equal("Sombrero(Clone)", Child("Hat"));
            Assert.Equal(2, Achi(AchievementType.Wreck).Achived);
            // Progress is compared to three decimal places.
            Assert.Equal(0.4f, Achi(AchievementType.Experienced).Progress, 3);
        }

        [Fact]
        public void SceneButtons_GameMenuQuitsAndLoadsTheMenu()
        {
            // In the gameplay scene the game menu's QuitButton requests quit, and MainMenuButton
            // makes Menu the active scene within a second.
            var c = FreePlay();
            c.Run("click GameMenuButton");
            c.Run("click QuitButton");
            Assert.True(Application.QuitRequested);
            c.Run("click MainMenuButton");
            Engine.Run(1);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void Demo_ExpiryDialogReopensAndBlocksTheMenu()
        {
            var c = Boot();
            // A negative day count, e.g. "-3 Days left on pre-release demo", goes with the expiry
            // dialog, which covers PlayBtn.
            Assert.Matches(@"^-\d+ Days left on pre-release demo$", Text("KillSwitch"));
            Assert.Contains("This pre-release demo has expired!", c.Screen());
            Assert.Contains("PlayBtn is covered", c.Run("click PlayBtn"));
            // After click i the same URL has been opened i times, and exactly one expiry dialog is
            // back on screen.
            for (int i = 1; i <= 2; i++)
            {
                c.Run("click OkBtn");
                Engine.Run(1);
                Assert.Equal(Enumerable.Repeat("http://www.studio.example/ef2", i), Application.OpenedUrls);
                Assert.Single(Engine.SceneObjects, g => g.name == "Dialog(Clone)");
                Assert.Contains("This pre-release demo has expired!", c.Screen());
            }
        }
    }
}
