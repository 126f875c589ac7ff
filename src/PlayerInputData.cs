/// <summary>
/// The controls of an online player or bot, sent with its state so that the other clients can
/// replay them.
/// </summary>
public class PlayerInputData
{
    public float axisX;
    public float axisY;
    public bool isJumped;
    public bool isFired;
    public bool isFacingRight = true;
    public bool isThrowGrenade;
    public int grenadeType;
    public int gunIndex;
    public bool isUsingSkill;
    public bool canUseGrenade = true;

    public void SetValue(PlayerInputData other)
    {
        axisX = other.axisX;
        axisY = other.axisY;
        isJumped = other.isJumped;
        isFired = other.isFired;
        isFacingRight = other.isFacingRight;
        isThrowGrenade = other.isThrowGrenade;
        grenadeType = other.grenadeType;
        gunIndex = other.gunIndex;
        isUsingSkill = other.isUsingSkill;
        canUseGrenade = other.canUseGrenade;
    }
}
