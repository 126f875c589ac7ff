/// <summary>
/// Result code of a server or client operation. The server sends it as a number under key "0";
/// SUCCESS is 0, and OK and Success are other names of it. The names key
/// DataLoader.responseMessage.
/// </summary>
public enum ResponseCode
{
    SUCCESS = 0,
    UNKNOWN_ERROR,
    RESPONSE_NULL,
    BAD_FORMAT_DATA,
    TIME_OUT,
    VERSION_CODE_MISMATCH,
    PLAYER_NULL,
    NOT_ENOUGH_COIN,
    NOT_ENOUGH_DOLLAR,
    MAX_GRENADE_REACHED,
    WEAPON_IS_ENHANCING,
    MAX_ENHANCEMENT_QUEUE_REACHED,
    ENHANCING_ITEM_NOT_FOUND,

    OK = SUCCESS,
    Success = SUCCESS
}
