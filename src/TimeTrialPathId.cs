/// <summary>
/// Time trial paths; with None, TimeTrial.Start runs no trial.
/// </summary>
public enum TimeTrialPathId
{
    None,
    ShortPath,
    SpinningPath,
    LongPath,
    StuntPath
}
