/// <summary>
/// The controls of a player in a zombie game, sent with its state so that the other clients can
/// replay them; isUsePrimary tells which of the two weapons is in hand.
/// </summary>
public class ZombiePlayerInput
{
    public float axisX;
    public float axisY;
    public bool isJumped;
    public bool isFired;
    public bool isFacingRight = true;
    public bool isThrowGrenade;
    public int grenadeType;
    public bool isUsePrimary = true;
    public bool isUsingSkill;
    public bool canUseGrenade = true;

    public void SetValue(ZombiePlayerInput other)
    {
        axisX = other.axisX;
        axisY = other.axisY;
        isJumped = other.isJumped;
        isFired = other.isFired;
        isFacingRight = other.isFacingRight;
        isThrowGrenade = other.isThrowGrenade;
        grenadeType = other.grenadeType;
        isUsePrimary = other.isUsePrimary;
        isUsingSkill = other.isUsingSkill;
        canUseGrenade = other.canUseGrenade;
    }
}
