using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts from the "strings" resource: key=value lines, # comments, \n for a line break.
/// </summary>
public static class Localization
{
    static Dictionary<string, string> texts;

    public static string Get(string key, params object[] args)
    {
        if (texts == null)
            Load();

        string text;
        if (!texts.TryGetValue(key, out text))
            return key;

        return args.Length > 0 ? string.Format(text, args) : text;
    }

    static void Load()
    {
        texts = new Dictionary<string, string>();
        foreach (var raw in Resources.Load<TextAsset>("strings").text.Split('\n'))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;

            int eq = line.IndexOf('=');
            texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
    }
}
