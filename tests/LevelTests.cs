/*
 * Drives the level end to end through text commands and engine time, checking missions, pallet
 * damage, tip-overs, PC and phone controls, cameras, the game menu, the tutorial, time trials,
 * ranks, path recording and effects. Each test boots a fresh game through the shared harness,
 * moves objects with "place" commands, advances time with Engine.Run or Engine.Step, then reads
 * scene objects, the save and recorded events. The engine, the event dispatcher and Dependencies
 * are global, so the tests run one at a time and each Events recorder is disposed at the end of
 * its test. Most timing checks sit between two Run calls that bracket a delay in the game, so
 * changing such a delay means moving the waits here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Achievements;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Mevent.MeventType;
using static Tests.Harness;

namespace Tests
{
    public class LevelTests
    {
        /// <summary>Records the game events dispatched while it lives.</summary>
        sealed class Events : IMeventListener<Mevent>, IDisposable
        {
            /// <summary>
            /// Every event seen since construction, in dispatch order; tests count by type or pick
            /// one out, as the rank test does with Single.
            /// </summary>
            public readonly List<Mevent> All = new List<Mevent>();

            /// <summary>
            /// Registers on the shared dispatcher singleton; without the Dispose below, the
            /// listener would stay registered and keep recording into later tests, which is why
            /// each test holds it with "using var".
            /// </summary>
            public Events() => MeventDispatcher<Mevent>.Instance.AddListener(this);
            public void OnMevent(Mevent mevent) => All.Add(mevent);
            public void Dispose() => MeventDispatcher<Mevent>.Instance.RemoveListener(this);
            public int Count(Mevent.MeventType type) => All.Count(e => e.Type == type);
        }

        /// <summary>
        /// First Pallet component among scene objects, or null when none exists, which the tutorial
        /// tests rely on before a pallet spawns.
        /// </summary>
        static Pallet Pallet => Find<Pallet>();
        /// <summary>
        /// Throws a NullReferenceException rather than returning null when no target is spawned,
        /// because Obj gives null and .transform is read on it.
        /// </summary>
        static Transform Target => Obj("PalletTarget(Clone)").transform;
        static Transform Forklift => Obj("Forklift").transform;
        /// <summary>
        /// Builds the localization key from the pallet's type and a suffix, for example "pallet_" +
        /// type + "_Mission", so the assertions follow whatever text the localization holds.
        /// </summary>
        static string Say(Pallet p, string what) => Localization.Get("pallet_" + p.PalletType + "_" + what);
        static string Saved(string file) => File.ReadAllText(Path.Combine(Application.persistentDataPath, file));

        /// <summary>
        /// Invariant formatting keeps the decimal point as "." whatever the machine's culture, so
        /// 0.5 is sent as "0.5" and not "0,5", which the command would read wrongly.
        /// </summary>
        static string Place(Commands c, string name, Vector3 p, float rx = 0, float ry = 0, float rz = 0)
            => c.Run(FormattableString.Invariant($"place {name} {p.x} {p.y} {p.z} {rx} {ry} {rz}"));

        /// <summary>
        /// Only the z rotation is exposed; the tip-over tests use 90 to lay the forklift on its
        /// side and 180 to turn it over.
        /// </summary>
        static string Move(Commands c, Vector3 p, float rz = 0) => Place(c, "Forklift", p, 0, 0, rz);

        static void Fork(Commands c, Pallet pallet)
        {
            // Puts the forklift 1.7 units on the pallet's negative z side, then waits one second
            // so the game registers the pickup before the caller checks it.
            Move(c, pallet.transform.position + new Vector3(0, 0, -1.7f));
            Engine.Run(1);
        }

        /// <summary>Drives off and sets the pallet down beside the target's centre.</summary>
        static void SetDown(Commands c)
        {
            // The forklift goes 10 units back first, so it is no longer holding the pallet when
            // the pallet is set 0.5 units along x from the target's centre.
            Move(c, Target.position + new Vector3(0, 0, -10));
            Place(c, "Pallet(Clone)", Target.position + new Vector3(0.5f, 0, 0));
        }

        static void Deliver(Commands c)
        {
            Fork(c, Pallet);
            SetDown(c);
            // The wait of 1.5 seconds matches the delivery test, where completion is not yet
            // reported after 0.5 seconds but is after 1.5.
            Engine.Run(1.5f);
        }

        /// <summary>
        /// Finds the PalletPosition nearest to the given point by squared distance and returns its
        /// difficulty; First throws if the scene has no PalletPosition.
        /// </summary>
        static int Difficulty(Vector3 at) => Engine.SceneObjects.Select(g => g.GetComponent<PalletPosition>())
            .Where(p => p != null).OrderBy(p => (p.transform.position - at).sqrMagnitude).First().Difficulty;

        [Fact]
        public void FreePlay_SpawnsPalletAndTargetByDifficultyWithHud()
        {
            // On a new save free play has no time-trial path, the pallet spawns on a spot of
            // difficulty -1 or 0 and the target on one of -1.
            var c = FreePlay();
            Assert.Equal(TimeTrialPathId.None, Pers.TimeTrialPath);
            var from = Pallet.transform.position;
            Assert.NotEqual(from, Target.position);
            Assert.InRange(Difficulty(from), -1, 0);
            Assert.Equal(-1, Difficulty(Target.position));
            Assert.DoesNotContain(Engine.Log, l => l.Contains("unable to find appropriate position"));
            var screen = c.Screen();
            Assert.Contains("[Text] Pick up the marked pallet", screen);
            Assert.Contains("[Text] Delivered: 0", screen);
            Assert.Contains("[Text] Score: 0", screen);
        }

        [Fact]
        public void Deliver_PickUpSetDownOnTargetPaysSavesAndStartsANewMission()
        {
            // Follows one delivery through its timeline: pickup after Fork, no completion 0.5
            // seconds after setting down, completion by 1.5 seconds, the target hidden 0.1 seconds
            // later, then after 3 more seconds the popup, a new mission and a new pallet, and the
            // file on disk only 2 seconds after that.
            var c = FreePlay();
            using var events = new Events();
            var pallet = Pallet;
            Fork(c, pallet);
            Assert.Equal(1, events.Count(PalletPickup));
            Assert.Equal(Say(pallet, "Mission"), Text("MissionObjectiveText"));

            SetDown(c);
            Engine.Run(0.5f);
            Assert.Equal(0, events.Count(MissionCompleted));
            Engine.Run(1);
            Assert.Equal(1, events.Count(MissionCompleted));
            // Recomputing the score from the delivered pallet must give the same value that was
            // added to the save, and it lands between 90 and 99.
            var score = new ScoreCalculator(pallet).TotalScore;
            Assert.InRange(score, 90, 99);
            Assert.Equal(1, Save.PalletsDelivered);
            Assert.Equal(score, Save.Score);
            Engine.Run(0.1f);
            Assert.False(Target.gameObject.activeSelf);
            Assert.Contains("[Text] Nice!", c.Screen());

            Engine.Run(3);
            var popup = Obj("PalletDeliveredPopup(Clone)").GetComponent<PalletDeliveredPopup3D>();
            Assert.Equal(score.ToString(), popup.StatsValue3.text);
            Assert.Equal(1, events.Count(NewMission));
            Assert.True(Target.gameObject.activeSelf);
            Assert.NotSame(pallet, Pallet);
            Engine.Run(2);
            // The save in memory holds the count at once, but the written file is only checked
            // after the later waits.
            Assert.Contains("\"PalletsDelivered\":1", Saved("playerprefs.txt"));
        }

        static WheelCollider Wheel(string name) => Obj("Wheel" + name).GetComponent<WheelCollider>();
        static float Y(string name) => Obj(name).transform.localPosition.y;
        /// <summary>
        /// Collects the first child Text of every object with that name; an object without one
        /// throws here.
        /// </summary>
        static List<string> Texts(string name) => Engine.SceneObjects.Where(g => g.name == name).Select(g => g.GetComponentInChildren<Text>().text).ToList();
        static List<string> Bubbles() => Texts("SpeechBubble(Clone)");
        static List<string> Banners() => Texts("AnimatedText(Clone)");

        /// <summary>A touch on a phone control, offset in the controls camera's world units.</summary>
        static void Touch(Commands c, string control, float dx, float dy, string phase, int finger = 0)
        {
            // Converts the control's position plus the offset into screen pixels through the
            // controls camera, so the touch lands on the control whatever the screen size.
            var p = Obj("ControlsCamera").GetComponent<Camera>().WorldToScreenPoint(Obj(control).transform.position + new Vector3(dx, dy, 0));
            c.Run(FormattableString.Invariant($"touch {p.x} {p.y} {phase} {finger}"));
        }

        static void Hold(Commands c, string pedal, float seconds, int finger = 0)
        {
            // Sends only a Began touch 1.4 units above the pedal's centre and no Ended, so the
            // finger stays down until the test sends Ended with the same finger number.
            Touch(c, pedal, 0, 1.4f, "Began", finger);
            Engine.Run(seconds);
        }

        [Fact]
        public void PalletDamageAndTime_HitsAddDamageTimeRunsFromForkingBubblesRateLimited()
        {
            // Walks damage and timing on one pallet; the hits traced here go 9 to damage 3, then 2
            // to no change, then 7 to damage 5, and only hits that change damage and come after
            // the earlier bubble add a new one.
            var c = FreePlay();
            var pallet = Pallet;
            Engine.Run(1);
            // The timer stays at zero while the pallet waits, and after Fork plus 3 seconds it
            // reads between 3 and 4, so it counts from the first pickup, not from the spawn.
            Assert.Equal(0f, pallet.TimeSinceFirstForked);
            Fork(c, pallet);
            Engine.Run(3);
            Assert.InRange(pallet.TimeSinceFirstForked, 3f, 4f);
            Assert.Equal(new[] { Say(pallet, "Impatient") }, Bubbles());

            c.Run("hit Pallet(Clone) 9");
            Assert.Equal(3f, pallet.Damage, 3);
            Assert.Single(Bubbles());
            Engine.Run(4);
            c.Run("hit Pallet(Clone) 2");
            Assert.Equal(3f, pallet.Damage, 3);
            Assert.Single(Bubbles());
            c.Run("hit Pallet(Clone) 7");
            Assert.Equal(5f, pallet.Damage, 3);
            Assert.Equal(2, Bubbles().Count);
            Assert.Contains(Say(pallet, "Collision"), Bubbles());

            // Scenery between the camera and the pallet hides the bubble.
            Engine.Run(6);
            // With the rotator halfway between the main camera and the pallet a hit adds no
            // bubble; moved to z -80 it no longer blocks and the next hit adds the third bubble.
            Place(c, "PhysicsRotator", Vector3.Lerp(Camera.main.transform.position, pallet.transform.position, 0.5f));
            c.Run("hit Pallet(Clone) 7");
            Assert.Equal(2, Bubbles().Count);
            Place(c, "PhysicsRotator", new Vector3(0, 0, -80));
            c.Run("hit Pallet(Clone) 7");
            Assert.Equal(3, Bubbles().Count);

            Deliver(c);
            Engine.Run(3);
            var popup = Obj("PalletDeliveredPopup(Clone)").GetComponent<PalletDeliveredPopup3D>();
            Assert.Equal("-18", popup.StatsValue2.text);
            // Score is the maximum minus the damage shown in the popup minus half the seconds
            // since first forked, rounded; with 18 damage and, say, 40 seconds that is the maximum
            // minus 18 minus 20.
            Assert.Equal(ScoreCalculator.MaxPalletScore - 18 - Mathf.RoundToInt(pallet.TimeSinceFirstForked * 0.5f), Save.Score);
        }

        [Fact]
        public void PalletTippedOver_WarnsThenIsDestroyedAndANewMissionStarts()
        {
            // An upside-down pallet shows its warning bubble within 1 second, is not yet destroyed
            // then, and is destroyed within a further 0.6 seconds, after which a new mission
            // spawns a new pallet.
            var c = FreePlay();
            using var events = new Events();
            var pallet = Pallet;
            Engine.Run(9);
            Place(c, "Pallet(Clone)", pallet.transform.position, 180, 0, 0);
            Engine.Run(1);
            Assert.Contains(Say(pallet, "PreDestroy"), Bubbles());
            Assert.Equal(0, events.Count(PalletDestroyed));
            Engine.Run(0.6f);
            Assert.Equal(1, events.Count(PalletDestroyed));
            // Uses == rather than Assert.Null, since a destroyed Unity object still has a
            // reference and only compares equal to null through the overloaded operator.
            Assert.True(pallet == null);
            Assert.NotNull(Obj("PalletDestroyedFx(Clone)"));
            Assert.Equal(1, events.Count(NewMission));
            Assert.NotNull(Pallet);
        }

        [Fact]
        public void ForkliftTippedOver_ReportedOnceAfterTheDelayAndAwardsWreck()
        {
            // The forklift turned over is not reported after 1.3 seconds but is once by 4.3
            // seconds, and that single report gives one count of the Wreck achievement.
            var c = Level();
            using var events = new Events();
            Move(c, Vector3.zero, 180);
            Engine.Run(1.3f);
            Assert.Equal(0, events.Count(ForkliftTipover));
            Engine.Run(3);
            Assert.Equal(1, events.Count(ForkliftTipover));
            Assert.Equal(1, Achi(AchievementType.Wreck).Achived);
        }

        [Fact]
        public void DrivePC_AxesTurnWheelsDriveBrakeAndLiftTheForkReversible()
        {
            // Half the Vertical axis gives 125 motor torque and full gives 250 on all four wheels;
            // full Horizontal steers the rear-left wheel to -45.
            var c = Level();
            c.Run("axis Vertical 0.5");
            Engine.Run(0.5f);
            Assert.Equal(125f, Wheel("FL").motorTorque);
            c.Run("axis Vertical 1");
            c.Run("axis Horizontal 1");
            c.Run("axis ForkVertical 1");
            c.Run("axis ForkSide 1");
            Engine.Run(0.5f);
            foreach (var w in new[] { "FL", "FR", "RL", "RR" })
                Assert.Equal(250f, Wheel(w).motorTorque);
            Assert.Equal(-45f, Wheel("RL").steerAngle);
            Assert.Equal(0f, Wheel("FL").brakeTorque);
            // After 0.5 seconds of lifting only the fork holder has risen while the mast is still
            // at 0; once the holder reaches 1 the mast starts rising.
            Assert.InRange(Y("ForkHolder"), 0.5f, 0.65f);
            Assert.Equal(0f, Y("Mast"));
            Assert.InRange(Obj("Fork").transform.localPosition.x, 0.08f, 0.14f);
            Assert.True(Obj("ForkSound").GetComponent<AudioSource>().isPlaying);
            Engine.Run(1);
            Assert.Equal(1f, Y("ForkHolder"));
            Assert.InRange(Y("Mast"), 0.4f, 0.65f);

            c.Run("axis Jump 1");
            Assert.Equal(50000f, Wheel("RR").brakeTorque);
            var mast = Y("Mast");
            // With the reversal setting on, the same ForkVertical input of 1 now lowers the mast,
            // by more than 0.1 in 0.2 seconds.
            Save.Settings.ForkElevationReversal = 1;
            Engine.Run(0.2f);
            Assert.True(Y("Mast") < mast - 0.1f);
            c.Run("axis ForkVertical 0");
            Engine.Run(0.5f);
            Assert.False(Obj("ForkSound").GetComponent<AudioSource>().isPlaying);
        }

        [Fact]
        public void DrivePhone_TouchControlsDriveAndLiftLikeThePCAndFreezeUnderTheMenu()
        {
            // Phone controls mirror the PC ones: a quarter turn of the wheel counterclockwise
            // gives 22.5 on the rear wheel, half the 45 lock and positive where the PC's right
            // gives negative, and the direction switch makes the throttle give -250.
            var c = Level(RuntimePlatform.Android);
            // The throttle stays held by its finger while another turns the wheel.
            Hold(c, "ThrottlePedal", 1, 1);
            Touch(c, "SteeringWheel", 1.5f, 0, "Began");
            // Moves the steering finger from 0 to 90 degrees in 10 degree steps on a circle of
            // radius 1.5 around the wheel's centre.
            for (int a = 10; a <= 90; a += 10)
                Touch(c, "SteeringWheel", 1.5f * Mathf.Cos(a * Mathf.Deg2Rad), 1.5f * Mathf.Sin(a * Mathf.Deg2Rad), "Moved");
            Engine.Step();
            Assert.Equal(22.5f, Wheel("RL").steerAngle, 1);
            Assert.Equal(250f, Wheel("FL").motorTorque, 1);
            Touch(c, "SteeringWheel", 0, 1.5f, "Ended");
            Touch(c, "ThrottlePedal", 0, 1.4f, "Ended", 1);

            Touch(c, "DirectionSwitch", 0, 0, "Began");
            Hold(c, "ThrottlePedal", 1);
            Assert.Equal(-250f, Wheel("FL").motorTorque, 1);
            Hold(c, "BrakePedal", 1);
            // The brake pedal held for 1 second gives 50400 brake torque, checked to whole units,
            // against 50000 from the PC's Jump axis.
            Assert.Equal(50400f, Wheel("FL").brakeTorque, 0);

            Touch(c, "ForkStick", 0, 0, "Began");
            Touch(c, "ForkStick", 0, 3, "Moved");
            Engine.Run(0.5f);
            Assert.InRange(Y("ForkHolder"), 0.4f, 0.6f);

            // While the game menu is open, a tap on the direction switch and a held throttle
            // change nothing: the switch stays off and the pedal's power stays 0.
            c.Run("click GameMenuButton");
            Touch(c, "DirectionSwitch", 0, 0, "Began");
            Hold(c, "ThrottlePedal", 0.5f);
            Assert.False(Find<Switch>().Status);
            Assert.Equal(0f, Find<Pedal>().Power, 2);
        }

        [Fact]
        public void Cameras_ButtonCyclesFollowingCamerasAndAPhoneSwipeTurnsTheChase()
        {
            // Clicks the camera button five times: the label runs Cam 1 to Cam 4 and back to Cam
            // 1, because i % 4 + 1 gives 1 when i is 4, and exactly one of the four
            // CameraController behaviours, index i % 4, is enabled.
            var c = FreePlay();
            var cam = Camera.main;
            var behaviours = cam.GetComponents<CameraController>();
            for (int i = 0; i <= 4; i++)
            {
                Assert.Equal("Cam " + (i % 4 + 1), Obj("CameraSwitchButton").GetComponentInChildren<Text>().text);
                Assert.Equal(new[] { i % 4 }, Enumerable.Range(0, 4).Where(k => behaviours[k].enabled));
                Move(c, new Vector3(20 * i, 0, 0));
                Engine.Run(3);
                // After a 20 unit jump per step and 3 seconds, each camera must be back within 1
                // to 8 units of the forklift.
                Assert.InRange(Vector3.Distance(cam.transform.position, Forklift.position), 1f, 8f);
                c.Run("click CameraSwitchButton");
            }

            c = Level(RuntimePlatform.Android);
            // A swipe from x 640 to 900 on a phone sets the chase camera's yaw offset to 90, and 3
            // seconds later the camera sits more than 1 unit on the forklift's negative x side.
            c.Run("touch 640 360 Began 1");
            c.Run("touch 900 370 Ended 1");
            Assert.Equal(90f, Find<ChaseCamera>().YRotationOffset);
            Engine.Run(3);
            Assert.True(Camera.main.transform.position.x < Forklift.position.x - 1);
        }

        [Fact]
        public void GameMenu_PausesFiltersResetsForkliftAndRestartsTheTutorial()
        {
            // Escape opens the menu, stops time and turns on the music's low-pass filter, and the
            // HUD score is gone from the screen while it is open; closing restores all three.
            var c = FreePlay();
            var pallet = Pallet;
            c.Run("key Escape");
            Assert.NotNull(Obj("GameMenu(Clone)"));
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Dependencies.Get<MusicPlayer>().LowPassFilter);
            Engine.Run(0.5f);
            Assert.DoesNotContain("[Text] Score: 0", c.Screen());
            c.Run("click CloseButton");
            Engine.Run(0.5f);
            Assert.Contains("[Text] Score: 0", c.Screen());
            Assert.Null(Obj("GameMenu(Clone)"));
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Dependencies.Get<MusicPlayer>().LowPassFilter);

            Move(c, new Vector3(27, 0, 25), 90);
            c.Run("click GameMenuButton");
            c.Run("click ResetForkliftButton");
            Engine.Run(0.5f);
            // Resetting the forklift also replaces the pallet, puts the forklift upright at (30,
            // 0, 30) and leaves time running.
            Assert.True(pallet == null);
            Assert.NotNull(Pallet);
            Assert.Equal(new Vector3(30, 0, 30), Forklift.position);
            Assert.Equal(1f, Forklift.up.y, 3);
            Assert.Equal(1f, Time.timeScale);

            c.Run("click GameMenuButton");
            c.Run("click InstructionsButton");
            Engine.Run(0.5f);
            Assert.True(Obj("InstructionsPC").activeSelf);
            Assert.Null(Obj("GameMenu(Clone)"));

            c.Run("click ContinueBtn");
            c.Run("click GameMenuButton");
            c.Run("click TimeTrialButton");
            c.Run("click Short path");
            Engine.Run(1);
            Assert.Equal(TimeTrialPathId.ShortPath, Pers.TimeTrialPath);
            Assert.True(Obj("TimeTrialHud").activeSelf);
        }

        [Fact]
        public void Tutorial_PhoneStepsPCControlMapperAndSkippedAfterADelivery()
        {
            // On a phone the tutorial steps are shown one by one and no pallet exists during them;
            // moving the forklift mid-tutorial is undone when it ends, and the pallet only spawns
            // then.
            var c = Level(RuntimePlatform.Android);
            var start = Forklift.position;
            Assert.Contains("[Text] Turn the wheel to steer", c.Screen());
            Assert.Null(Pallet);
            Place(c, "Forklift", new Vector3(5, 0, 5), 0, 90, 0);
            Assert.Contains("[Text] Press the pedals to drive and brake", c.Run("click NextBtn"));
            var screen = c.Run("click NextBtn");
            Assert.Contains("[Text] Push the stick to lift the forks", screen);
            Assert.Contains("[Text] Done", screen);
            c.Run("click NextBtn");
            Engine.Run(0.5f);
            Assert.False(Obj("Instructions").activeSelf);
            Assert.Equal(start, Forklift.position);
            Assert.NotNull(Pallet);

            c = Level();
            Assert.True(Obj("InstructionsPC").activeSelf);
            // The control mapper hides the PC instructions while open and brings them back on
            // close, still with no pallet until Continue.
            c.Run("click ControlsBtn");
            Assert.NotNull(Obj("ControlMapper(Clone)"));
            Assert.False(Obj("InstructionsPC").activeSelf);
            c.Run("click ControlMapperCloseBtn");
            Assert.Null(Obj("ControlMapper(Clone)"));
            Assert.True(Obj("InstructionsPC").activeSelf);
            Assert.Null(Pallet);
            c.Run("click ContinueBtn");
            Engine.Run(0.5f);
            Assert.False(Obj("InstructionsPC").activeSelf);
            Assert.NotNull(Pallet);

            // With one delivery in the save, reloading the level skips the tutorial and spawns a
            // pallet straight away.
            Save.PalletsDelivered = 1;
            SceneManager.LoadScene("Level");
            Engine.Run(1);
            Assert.False(Obj("InstructionsPC").activeSelf);
            Assert.NotNull(Pallet);
        }

        [Fact]
        public void TimeTrial_NeedsADeliveryThenCheckpointsCountedResultRecordSavedRetryAndClose()
        {
            // Time trials stay locked until a delivery: the first OK closes the message and the
            // second closes the expiry dialog, and the game stays in the Menu scene.
            var c = Boot();
            // The message waits behind the expiry dialog, which comes back after it.
            Press(c, "TimeTrialBtn");
            Assert.Contains("Deliver a pallet in free play", c.Run("click OkBtn"));
            c.Run("click OkBtn");
            Engine.Run(1);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);

            Save.PalletsDelivered = 1;
            Assert.Contains("[Text] Stunt path", Press(c, "TimeTrialBtn"));
            c.Run("click Short path");
            Engine.Run(1);
            // The short path starts at (0, 0, -30) with two checkpoints; reaching (0, 0, -50)
            // counts one, and reaching (20, 0, -50) finishes it about 1 second after the level
            // loaded.
            Assert.Equal(new Vector3(0, 0, -30), Forklift.position);
            Assert.Equal("0/2", Text("CheckpointText"));
            Move(c, new Vector3(0, 0, -50));
            Assert.Equal("1/2", Text("CheckpointText"));
            Assert.Null(Obj("TimeTrialResult(Clone)"));
            Move(c, new Vector3(20, 0, -50));
            Engine.Step();
            Assert.Contains("[Text] New record!", c.Screen());
            float best = Save.GetTime(TimeTrialPathId.ShortPath);
            Assert.InRange(best, 0.9f, 1.1f);
            Assert.Equal(StopWatch.FormatTime(best, true), Find<TimeTrialResult>().TimeText.text);

            c.Run("click RetryBtn");
            Engine.Run(1);
            Assert.Equal(TimeTrialPathId.ShortPath, Pers.TimeTrialPath);
            Assert.Equal("0/2", Text("CheckpointText"));
            Assert.Equal("(" + StopWatch.FormatTime(best) + ")", Text("BestTimeText"));
            // The retry waits 2 seconds before finishing, so its time is worse than the first run
            // of about 1 second and the saved best stays unchanged.
            Engine.Run(1);
            Move(c, new Vector3(0, 0, -50));
            Move(c, new Vector3(20, 0, -50));
            Engine.Step();
            Assert.DoesNotContain("New record!", c.Screen());
            Assert.Equal(best, Save.GetTime(TimeTrialPathId.ShortPath));
            Engine.Run(5);
            Assert.Contains("ShortPath", Saved("playerprefs.txt"));

            // Closing the result returns to free play: the path is None again, the trial HUD is
            // hidden and the mission text is shown.
            c.Run("click CloseBtn");
            Engine.Run(1);
            Assert.Equal(TimeTrialPathId.None, Pers.TimeTrialPath);
            Assert.False(Obj("TimeTrialHud").activeSelf);
            Assert.True(Obj("MissionObjectiveText").activeSelf);
        }

        [Fact]
        public void Ranks_NextRankTextThenADeliveryRaisesNewRankWithTwoBanners()
        {
            var c = FreePlay();
            using var events = new Events();
            // One delivery raises the rank to Trainee; the next rank then needs 2 more deliveries
            // for Apprentice.
            Assert.Equal("Next rank in 1 deliveries:\n\tTrainee", Text("RankText"));
            Deliver(c);
            Assert.Equal("Trainee", events.All.Single(e => e.Type == NewRank).Rank.Name);
            // No banner appears in the 5 seconds after Deliver, the "New rank reached!" banner is
            // up by 1.5 seconds later, and the rank's name by 3 seconds after that.
            Engine.Run(5);
            Assert.Empty(Banners());
            Assert.Equal("Next rank in 2 deliveries:\n\tApprentice", Text("RankText"));
            Engine.Run(1.5f);
            Assert.Equal(new[] { "New rank reached!" }, Banners());
            Engine.Run(3);
            Assert.Contains("Trainee", Banners());
        }

        [Fact]
        public void PathRecording_DeliveryWritesTheSampledPath()
        {
            var c = FreePlay();
            Move(c, new Vector3(5, 0, 7));
            Engine.Run(1.5f);
            Deliver(c);
            // The file name carries the time-trial path, None here in free play.
            var json = System.Text.Json.JsonDocument.Parse(Saved("path_None"));
            var data = json.RootElement.GetProperty("pathData").EnumerateArray().Select(e => e.GetInt32()).ToList();
            // The path is a flat list of integers in records of 7, with at least three records.
            Assert.True(data.Count >= 21 && data.Count % 7 == 0);
            // Some record holds 500 and 700 in its first and third fields for the forklift placed
            // at x 5 and z 7, which matches those coordinates stored times 100.
            Assert.Contains(Enumerable.Range(0, data.Count / 7), i => data[7 * i] == 500 && data[7 * i + 2] == 700);
        }

        [Fact]
        public void Effects_GlowLightingShadowSkidsOperatorAndPlatforms()
        {
            var c = Level();
            Assert.False(Obj("Headlights").activeSelf);
            c.Run("click ContinueBtn");
            Assert.True(Obj("Headlights").activeSelf);
            // A mesh with a mesh of its own below it: each is copied once.
            new GameObject("Load", typeof(MeshRenderer)).transform.SetParent(Pallet.transform.Find("Mesh"), false);
            Engine.Run(1);
            var glow = Pallet.transform.Find("PalletGlow(Clone)");
            // The glow holds one copy per mesh as direct siblings, so the copy of Mesh has no
            // children of its own even though Load was nested under it.
            Assert.Equal(new[] { "Mesh(Clone)", "Load(Clone)" }, Enumerable.Range(0, glow.childCount).Select(i => glow.GetChild(i).name));
            Assert.Equal(0, glow.GetChild(0).childCount);
            Assert.Equal(12, glow.GetChild(0).gameObject.layer);
            Assert.Equal("Glow", glow.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial.name);

            Engine.Run(3);
            var tint = Obj("Body").GetComponent<MeshRenderer>().sharedMaterial.color;
            Assert.Equal(0.9f, tint.r, 1);
            Assert.Equal(0.75f, tint.b, 1);
            Assert.Equal(15f / 255, LightmapSettings.lightProbes.bakedProbes[0][0, 0], 3);

            var shadow = Obj("ShadowCamera").GetComponent<Camera>();
            int renders = shadow.RenderCount;
            // The shadow camera is expected to render 30 times in 0.5 seconds of play.
            Engine.Run(0.5f);
            Assert.Equal(renders + 30, shadow.RenderCount);

            var skids = Find<Skidmarks>();
            var wheel = Wheel("FL");
            wheel.Grounded = true;
            // A grounded front-left wheel with sideways slip 0.5 on the floor leaves one skid mark
            // of intensity 0.25 after one step.
            wheel.GroundHit = new WheelHit { point = new Vector3(1, 0, 1), sidewaysSlip = 0.5f, collider = Obj("Floor").GetComponent<Collider>() };
            Engine.Step();
            Assert.Equal(1, skids.Count);
            Assert.Equal(0.25f, skids.Marks[0].Intensity, 3);

            var spine = Obj("Spine1").transform;
            for (int i = 0; i < 10; i++)
                Move(c, new Vector3(0.01f * i * i, 0, 0));
            Assert.NotEqual(Quaternion.identity, spine.localRotation);

            var moving = Obj("PlatformMoving").transform.position;
            var rotating = Obj("PlatformRotating").transform.rotation;
            Engine.Run(1);
            Assert.NotEqual(moving, Obj("PlatformMoving").transform.position);
            Assert.NotEqual(rotating, Obj("PlatformRotating").transform.rotation);

            // The menu's showcase takes its light colour; its shadow camera renders in high resolution on a phone too.
            Boot(RuntimePlatform.Android);
            Engine.Run(0.1f);
            tint = Obj("Body").GetComponent<MeshRenderer>().sharedMaterial.color;
            Assert.Equal(new Color(0.9f, 0.9f, 0.75f).ToString(), tint.ToString());
            var menuShadow = Find<ShadowRenderer>();
            Assert.Same(menuShadow.RendTexHigh, menuShadow.GetComponent<Camera>().targetTexture);
            renders = menuShadow.GetComponent<Camera>().RenderCount;
            Engine.Step();
            Assert.Equal(renders + 1, menuShadow.GetComponent<Camera>().RenderCount);
        }

        static void NextMission()
        {
            // Two steps are needed after destroying the pallet before Pallet finds the one spawned
            // for the next mission.
            Dependencies.Get<PalletManager>().DestroyPallet();
            Engine.Step();
            Engine.Step();
        }

        [Fact]
        public void PalletPositions_NoRepeatBeforeAllUsedAndSkillFromDeliveries()
        {
            var c = Boot();
            // With 4 deliveries, three missions use six different spots for pallet and target;
            // with 2 deliveries, twelve missions stay within difficulty -1 to 1 and skill 0 to 2.
            Save.PalletsDelivered = 4;
            Press(c, "PlayBtn");
            Engine.Run(0.5f);
            var seen = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                seen.Add(Pallet.transform.position.ToString());
                seen.Add(Target.position.ToString());
                NextMission();
            }
            Assert.Equal(6, seen.Distinct().Count());

            Save.PalletsDelivered = 2;
            for (int i = 0; i < 12; i++)
            {
                NextMission();
                Assert.NotEqual(Pallet.transform.position, Target.position);
                Assert.InRange(Difficulty(Pallet.transform.position), -1, 1);
                Assert.InRange(Difficulty(Target.position), -1, 1);
                Assert.InRange(Pallet.SkillLevel, 0, 2);
            }
        }

        [Fact]
        public void TipOverTimers_NeedTheDelayWithoutBreakAndRightingResets()
        {
            var c = FreePlay();
            using var events = new Events();
            var at = Pallet.transform.position;
            // Tipping for 1.2 seconds, righting and tipping again does not destroy the pallet
            // after another 1.2 seconds, since righting restarts the timer, but 0.5 seconds more
            // does.
            Place(c, "Pallet(Clone)", at, 180, 0, 0);
            Engine.Run(1.2f);
            Place(c, "Pallet(Clone)", at);
            Place(c, "Pallet(Clone)", at, 180, 0, 0);
            Engine.Run(1.2f);
            Assert.Equal(0, events.Count(PalletDestroyed));
            Engine.Run(0.5f);
            Assert.Equal(1, events.Count(PalletDestroyed));

            Move(c, Vector3.zero, 90);
            Engine.Run(1.2f);
            Move(c, Vector3.zero);
            Move(c, Vector3.zero, 90);
            Engine.Run(1.2f);
            Assert.Equal(0, events.Count(ForkliftTipover));
            Engine.Run(0.5f);
            Assert.Equal(1, events.Count(ForkliftTipover));
            // After one report, righting and tipping the forklift again gives no second report;
            // only the menu's reset re-arms it, and then a new tip is reported.
            Move(c, Vector3.zero);
            Move(c, Vector3.zero, 90);
            Engine.Run(2);
            Assert.Equal(1, events.Count(ForkliftTipover));
            c.Run("click GameMenuButton");
            c.Run("click ResetForkliftButton");
            Move(c, Vector3.zero, 90);
            Engine.Run(2);
            Assert.Equal(2, events.Count(ForkliftTipover));
        }

        [Fact]
        public void ForkHeight_HolderThenMastWithinRangesAndStopsAboveTheFloor()
        {
            var c = Level();
            // Lifting raises the holder and then the mast to 1 within 2.5 seconds; lowering moves
            // the mast first while the holder stays at 1.
            c.Run("axis ForkVertical 1");
            Engine.Run(2.5f);
            Assert.Equal(1f, Y("ForkHolder"));
            Assert.Equal(1f, Y("Mast"));
            c.Run("axis ForkVertical -1");
            Engine.Run(0.5f);
            Assert.Equal(1f, Y("ForkHolder"));
            Assert.InRange(Y("Mast"), 0.4f, 0.6f);
            Engine.Run(2.5f);
            // On the ground the holder stops at 0.05; with the forklift raised 0.5 it goes down to
            // 0.01.
            Assert.Equal(0f, Y("Mast"));
            Assert.Equal(0.05f, Y("ForkHolder"), 3);
            Move(c, new Vector3(0, 0.5f, 0));
            Engine.Run(0.5f);
            Assert.Equal(0.01f, Y("ForkHolder"), 3);
        }
    }
}
