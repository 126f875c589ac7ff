/// <summary>
/// Three implicitly numbered values, from GOOD as 0 to POOR as 2.
/// </summary>
public enum NetworkStatus
{
    GOOD,
    NORMAL,
    POOR
}
