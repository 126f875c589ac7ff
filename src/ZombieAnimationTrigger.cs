/// <summary>
/// Parameter names of the zombie animator.
/// </summary>
public static class ZombieAnimationTrigger
{
    /// <summary>
    /// Each value must match an animator parameter name exactly, because Unity looks parameters up
    /// by this string. Renaming one here without renaming it in the animator leaves those calls
    /// unmatched.
    /// </summary>
    public const string MoveSpeed = "MoveSpeed";
    public const string AttackSpeed = "AttackSpeed";
    public const string IsWalking = "IsWalking";
    public const string AttackingTrigger1 = "AttackingTrigger1";
    public const string AttackingTrigger2 = "AttackingTrigger2";
    public const string JumpingTrigger = "JumpingTrigger";
    public const string LandingTrigger = "LandingTrigger";
    public const string DieTrigger = "DieTrigger";
    public const string RespawnTrigger = "RespawnTrigger";
}
