/// <summary>
/// What confirming a notice dialog does.
/// </summary>
public enum DialogAction
{
    STAY,
    EXIT,
    DISCONNECTED,
    CHARGE_MONEY,
    KICKED_FROM_ROOM,
    LOGIN_GUEST,
    SWITCH_REGION,
    VERSION_CODE_MISMATCH,
    TO_LOBBY,
    TO_SHOP,
    TO_VIP,
    TO_GIFT,
    TO_ACHIEVEMENT,
    TO_USER_INFO,
    TO_TRAINING,
    TO_TUTORIAL
}
