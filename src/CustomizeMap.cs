/*
 * Looks up a GameObject for each customizable part through the ObjectMap base, and registers
 * itself in Dependencies on Awake. Static members record which achievement unlocks each part and
 * which parts each position offers.
 */
using UnityEngine;
using System.Collections.Generic;
using fenladex;

public class CustomizeMap : ObjectMap<Customizables, GameObject>
{
    /// <summary>
    /// Parts missing from this table, such as HardHat, NoSpoiler, StandardForks and NoDecals, get
    /// None from GetAchiForCustomizable.
    /// </summary>
    private static Dictionary<Customizables, Achievements.AchievementType> achiMap;

    static CustomizeMap()
    {
        achiMap = new Dictionary<Customizables, Achievements.AchievementType>();

        // Hats
        achiMap[Customizables.Sombrero] = Achievements.AchievementType.Experienced;
        achiMap[Customizables.FruitHat] = Achievements.AchievementType.PalletBreaker;
        achiMap[Customizables.McHelmet] = Achievements.AchievementType.Wreck;

        // Spoiler
        achiMap[Customizables.SportSpoiler] = Achievements.AchievementType.TimeTrialLong;
        achiMap[Customizables.MassiveSpoiler] = Achievements.AchievementType.TimeTrialFast;

        // Decals
        achiMap[Customizables.FlamesDecals] = Achievements.AchievementType.FirstSteps;
        achiMap[Customizables.RainbowDecals] = Achievements.AchievementType.Professional;
    }

    private void Awake()
    {
        // Registration happens before the base map's own Awake setup.
        Dependencies.Set<CustomizeMap>(this);
        base.Awake();
    }

    public static Achievements.AchievementType GetAchiForCustomizable(Customizables part)
    {
        Achievements.AchievementType type;
        if (achiMap.TryGetValue(part, out type))
        {
            return type;
        }
        else
        {
            return Achievements.AchievementType.None;
        }
    }

    /// <summary>
    /// Builds a new array on each call. The first Hat, Spoiler and Decals entries match the
    /// defaults in CustomizeSettings. An unlisted position yields an empty array.
    /// </summary>
    public static Customizables[] OptionsForPosition(CustomizablePosition pos)
    {
        if (pos == CustomizablePosition.Hat)
        {
            return new Customizables[] { Customizables.HardHat, Customizables.Sombrero, Customizables.FruitHat, Customizables.McHelmet };
        }
        else if (pos == CustomizablePosition.Spoiler)
        {
            return new Customizables[] { Customizables.NoSpoiler, Customizables.SportSpoiler, Customizables.MassiveSpoiler };
        }
        else if (pos == CustomizablePosition.Fork)
        {
            return new Customizables[] { Customizables.StandardForks };
        }
        else if (pos == CustomizablePosition.Decals)
        {
            return new Customizables[] { Customizables.NoDecals, Customizables.FlamesDecals, Customizables.RainbowDecals };
        }

        return new Customizables[0];
    }
}
