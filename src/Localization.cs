/*
 * Get loads the table on its first call and returns the key itself when there is no text for it,
 * so a missing entry shows its key instead of failing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts from the "strings" resource: key=value lines, {0} and on filled with args.
/// </summary>
public static class Localization
{
    static Dictionary<string, string> texts;

    public static string Get(string key, params object[] args)
    {
        if (texts == null)
            Load();

        string text;
        return texts.TryGetValue(key, out text) ? string.Format(text, args) : key;
    }

    static void Load()
    {
        texts = new Dictionary<string, string>();
        foreach (var raw in Resources.Load<TextAsset>("strings").text.Split('\n'))
        {
            // Trim also drops a trailing '\r', so files with CRLF line ends parse the same as LF
            // files.
            string line = raw.Trim();
            if (line.Length == 0)
                continue;

            int eq = line.IndexOf('=');
            // Splits at the first '=', so a value may itself contain '='; a repeated key keeps the
            // later line's text.
            texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
        }
    }
}
