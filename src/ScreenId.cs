/// <summary>
/// Screens passed to TrackingWrapper.LogScreen, which logs the value's name.
/// </summary>
public enum ScreenId
{
    Menu
}
