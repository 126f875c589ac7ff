/// <summary>
/// Screens that have a language file. The member name is the file name under
/// Data/Language/&lt;Language&gt;/, so renaming a member renames the file LanguageLoad looks for.
/// </summary>
public enum SceneID
{
    Login,
    Loading,
    ChooseMapOffline,
    Achievement,
    ChangeName,
    ChooseRegion,
    DailyGift,
    DailyLogin,
    Enhancement,
    Lobby,
    Mission,
    PurchaseMenu,
    Shop,
    SpinReward,
    UserInfo,
    VipMenu,
    WaitingRoom,
    Map,
    EnhancementTut,
    FirstSceneTut,
    LobbyTut,
    MainMenuTut,
    Map_HamToiTut,
    ShopTut,
    WaitingRoomTut,
    MainMenu
}
