/// <summary>
/// Customizable forklift parts; Invalid comes first so a zeroed field means no part.
/// </summary>
public enum Customizables
{
    Invalid,
    HardHat,
    Sombrero,
    FruitHat,
    McHelmet,
    NoSpoiler,
    SportSpoiler,
    MassiveSpoiler,
    StandardForks,
    NoDecals,
    FlamesDecals,
    RainbowDecals
}

public enum CustomizablePosition
{
    Hat,
    Spoiler,
    Fork,
    Decals
}
