// Store products: NoAds and the non-default parts, all of which CustomizeMap locks behind an
// achievement on PC and the mobile CustomizePanel sells instead (matched by name).
public enum ProductId
{
    NoAds,
    Sombrero,
    FruitHat,
    McHelmet,
    SportSpoiler,
    MassiveSpoiler,
    FlamesDecals,
    RainbowDecals
}
