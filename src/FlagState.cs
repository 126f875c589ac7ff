/// <summary>
/// Height of a flag in its zone; HIGHEST (0) is the resting state.
/// </summary>
public enum FlagState
{
    HIGHEST
}
