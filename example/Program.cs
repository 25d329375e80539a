/*
 * Picks the runtime platform from the host OS and a data folder in the user's profile, with
 * --platform and --data overriding them, then boots the game. Each stdin line is run through
 * Commands and echoed with "> " before its output. The loop ends at end of input or once Commands
 * reports Done, and the engine is quit here only in the first case.
 */
using System;
using System.IO;
using UnityEngine;

namespace Example
{
    /// <summary>Boots the game, then reads commands from stdin and prints what each one did.</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var platform = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
                : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            var data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "forklift-data");
            for (int i = 0; i < args.Length; i++)
            {
                // Platform names match ignoring case, so "--platform linuxplayer" gives
                // LinuxPlayer; a repeated flag keeps its last value.
                if (args[i] == "--platform")
                    platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true);
                else if (args[i] == "--data")
                    data = Path.GetFullPath(args[++i]);
            }

            // The commands report the log lines; the engine need not echo them too.
            Engine.EchoLog = false;
            var output = Console.Out;
            Game.Boot(platform, data);
            var commands = new Commands();
            output.Write(commands.Run("show"));
            string line;
            while (!commands.Done && (line = Console.In.ReadLine()) != null)
            {
                output.WriteLine("> " + line);
                output.Write(commands.Run(line));
            }
            if (!commands.Done)
                Engine.Quit();
            output.Flush();
        }
    }
}
