using System;
using System.IO;
using System.Linq;
using Achievements;
using Example;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Boots the game through the start's builders, each test with a fresh save folder; look-ups the tests share.</summary>
    static class Harness
    {
        public static string NewData()
        {
            return Path.Combine(Path.GetTempPath(), "forklift-tests", Guid.NewGuid().ToString("N"));
        }

        public static Commands Boot(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string data = null)
        {
            Engine.EchoLog = false;
            Engine.RethrowExceptions = true;
            Game.Boot(platform, data ?? NewData());
            return new Commands();
        }

        /// <summary>
        /// Presses the index-th active button of that name behind the menu's expiry dialog (invokes its onClick), then
        /// reports the new log lines and the screen as a command does.
        /// </summary>
        public static string Press(Commands c, string name, int index = 1)
        {
            Engine.SceneObjects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<Button>())
                .Where(b => b != null).ElementAt(index - 1).onClick.Invoke();
            Engine.Step();
            Engine.Step();
            return c.Run("show");
        }

        /// <summary>Flips a toggle behind the menu's expiry dialog.</summary>
        public static void Flip(string name)
        {
            Obj(name).GetComponent<Toggle>().isOn ^= true;
            Engine.Step();
        }

        /// <summary>Free play in the Level, from the menu's Play button.</summary>
        public static Commands Level(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
        {
            var commands = Boot(platform);
            Press(commands, "PlayBtn");
            Engine.Run(1);
            return commands;
        }

        /// <summary>Free play on a new save, the PC tutorial continued so pallets spawn.</summary>
        public static Commands FreePlay()
        {
            var c = Level();
            c.Run("click ContinueBtn");
            Engine.Run(0.5f);
            return c;
        }

        public static GameObject Obj(string name) => Engine.SceneObjects.FirstOrDefault(g => g.name == name);
        public static T Find<T>() where T : Component => Engine.SceneObjects.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        public static string Text(string name) => Obj(name).GetComponent<Text>().text;
        public static Persistent Pers => Dependencies.Get<Persistent>();
        public static SavedData Save => Pers.SavedData;
        public static AchievementData Achi(AchievementType type) => Dependencies.Get<AchievementsManager>().GetAchievement(type);
    }
}
