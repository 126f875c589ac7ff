/// <summary>
/// A sub-mission's progress: still in progress, achieved, or failed.
/// </summary>
public enum SubMissionState
{
    DOING,
    SUCCESS,
    FAILED
}
