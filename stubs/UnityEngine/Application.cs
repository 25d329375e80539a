// A plain stand-in for the Unity engine's Application, Debug, PlayerPrefs, Resources, TextAsset, Random and SystemInfo, written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer, tvOS
    }

    public static class Application
    {
        static string dataDir = Path.Combine(Path.GetTempPath(), "forklift-standin");

        /// <summary>
        /// Settable here and taken from the host operating system as a player build, never an
        /// editor or mobile value; Unity's platform is read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Settable here, unlike Unity, where it is read-only; a new path drops the loaded prefs,
        /// so the next PlayerPrefs call reads that folder's file and values not yet saved are lost.
        /// </summary>
        public static string persistentDataPath { get { return dataDir; } set { dataDir = value; PlayerPrefs.Forget(); } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying => true;

        // Non-Unity: what the game asked for.
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static bool QuitRequested { get; set; }

        public static void Quit()
        {
            QuitRequested = true;
            Debug.Log("Application.Quit");
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }

        internal static void Reset()
        {
            OpenedUrls.Clear();
            QuitRequested = false;
            targetFrameRate = -1;
        }
    }

    // Lines go to Engine.Log as given; warnings and errors get a "Warning: " / "Error: " prefix.
    public static class Debug
    {

        static void Write(string line)
        {
            Engine.Log.Add(line);
            if (Engine.EchoLog) Console.WriteLine(line);
        }

        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);

        public static void LogException(Exception exception)
        {
            Engine.Log.Add(exception.GetType().Name + ": " + exception.Message);
            if (Engine.EchoLog) Console.WriteLine(exception);
        }

        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
    }

    // Kept in memory, read from persistentDataPath/playerprefs.txt on first use, written there on Save (and on Engine.Quit).
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        internal static void Forget() => prefs = null;

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return prefs;
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Unescape(parts[1]), value = Unescape(parts[2]);
                    prefs[key] = parts[0] == "i" ? int.Parse(value) : parts[0] == "f" ? float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : (object)value;
                }
                return prefs;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static void DeleteAll() => Prefs.Clear();

        public static void Save()
        {
            if (prefs == null) return;
            var sb = new StringBuilder();
            foreach (var kv in prefs)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, sb.ToString());
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) => this.text = text;
        public string text { get; private set; } = "";
        public override string ToString() => text;
    }

    // Only text assets: Resources/<path>.txt (or the bare path) next to the running program.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (var file in new[] { Path.Combine(dir, path + ".txt"), Path.Combine(dir, path) })
            {
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    // Seeded with 0 by Engine.Reset, so runs repeat.
    public static class Random
    {
        static System.Random rng = new System.Random(0);
        public static void InitState(int seed) => rng = new System.Random(seed);
        /// <summary>
        /// Drawn from NextDouble, so it stays below 1 and Range(float) never returns max; Unity's
        /// Random.value and float Range include 1 and max.
        /// </summary>
        public static float value => (float)rng.NextDouble();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (max - min) * value;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Built from the machine name, so two machines with the same name share it; Unity derives
        /// it from the device.
        /// </summary>
        public static string deviceUniqueIdentifier => "standin-" + Environment.MachineName.ToLowerInvariant();
    }
}
