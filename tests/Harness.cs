using System;
using System.IO;
using Example;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Boots the game through the start's builders, each test with a fresh save folder.</summary>
    static class Harness
    {
        public static string NewData()
        {
            var dir = Path.Combine(Path.GetTempPath(), "forklift-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static Commands Boot(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string data = null, bool demo = false)
        {
            Engine.EchoLog = false;
            Engine.RethrowExceptions = true;
            Game.Boot(platform, data ?? NewData(), demo);
            return new Commands();
        }

        /// <summary>Free play in the Level, from the menu's Play button.</summary>
        public static Commands Level(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string data = null)
        {
            var commands = Boot(platform, data);
            commands.Run("click PlayBtn");
            Engine.Run(1);
            return commands;
        }
    }
}
