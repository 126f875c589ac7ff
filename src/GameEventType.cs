/// <summary>
/// Kind of a promotion event, as the server numbers it (EVENT.event_id): 15 is the free trial gun
/// and 17 the combo pack. FIRST_TIME_PURCHASE is the client's own first-purchase panel.
/// </summary>
public enum GameEventType
{
    WEAPON_SALE,
    GRENADE_SALE,
    ENHANCE_WEAPON,
    VIP_SALE,
    VIP_BONUS,
    TRY_GUN_FREE = 15,
    COMBO_PACK = 17,
    FIRST_TIME_PURCHASE
}
