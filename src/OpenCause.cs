/// <summary>
/// Why the trial weapon dialog opens.
/// </summary>
public enum OpenCause
{
    TRIAL_EXPIRED,
    TRIAL_ENHANCE
}
