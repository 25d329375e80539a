/*
 * Stores the chosen part for each position, keyed by the position's enum name such as "Hat". Reads
 * fall back to built-in defaults, and to Invalid when a position has neither a choice nor a
 * default.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class CustomizeSettings {
    public Dictionary<string, Customizables> Settings = new Dictionary<string, Customizables>();

     /// <summary>
     /// Defaults are kept apart from Settings, so Settings holds only choices made through
     /// SetSetting.
     /// </summary>
     private Dictionary<string, Customizables> defaultSettings = new Dictionary<string, Customizables>();


    public CustomizeSettings()
    {
        defaultSettings[CustomizablePosition.Hat.ToString()] = Customizables.HardHat;
        defaultSettings[CustomizablePosition.Spoiler.ToString()] = Customizables.NoSpoiler;
        defaultSettings[CustomizablePosition.Fork.ToString()] = Customizables.StandardForks;
        defaultSettings[CustomizablePosition.Decals.ToString()] = Customizables.NoDecals;
    }

    public Customizables GetSetting(CustomizablePosition pos)
    {
        var posId = pos.ToString();

        if (Settings.ContainsKey(posId))
        {
            return Settings[posId];
        }
        else if (defaultSettings.ContainsKey(posId))
        {
            return defaultSettings[posId];
        }
        else
        {
            return Customizables.Invalid;
        }

    }

    /// <summary>
    /// Overwrites any earlier choice; the part is not checked against the position.
    /// </summary>
    public void SetSetting(CustomizablePosition pos, Customizables partId)
    {
        var posId = pos.ToString();
        Settings[posId] = partId;
    }
}
