using System.Collections.Generic;

/// <summary>
/// The player's data as the server last sent it (one instance, SignalRConnector.dataCache), and
/// the controllers that read and update it (shared, DataCache.*). The refresh flags say which
/// server data must be asked for again before a screen shows it: all of them after a match, each
/// cleared when its data has arrived.
/// </summary>
public class DataCache
{
    #region Server data
    public PLAYER PLAYER;
    public SOLDIER SOLDIER;
    public INVENTORY INVENTORY;
    public ENHANCEMENT ENHANCEMENT;
    public ACHIEVEMENT ACHIEVEMENT;
    public REWARD REWARD;
    public MISSION MISSION;
    public GAME_RESULT GAME_RESULT;
    public List<GAME_FEATURES_LOCKED> GAME_FEATURES_LOCKED_LIST;
    public List<GameEvent> EVENT_LIST = new List<GameEvent>();
    public List<MAIL> mailList = new List<MAIL>();
    public List<FIRST_TIME_PURCHASE_REWARD> firstTimePurchaseRewardData;
    public COMBO_PACK comboPack;
    public PlayerOnlineTime playerOnlineTime;
    #endregion

    #region Controllers
    public static SoldierDataController soldierController = new SoldierDataController();
    public static InventoryDataController inventoryController = new InventoryDataController();
    public static ShopDataController shopController = new ShopDataController();
    public static EnhancementDataController enhancementController = new EnhancementDataController();
    public static AchievementDataController achievementController = new AchievementDataController();
    public static MissionDataController missionController = new MissionDataController();
    public static MailDataController mailController = new MailDataController();
    public static EventDataController eventController = new EventDataController();
    public static GiftDataController giftController = new GiftDataController();
    #endregion

    #region Refresh flags
    public static bool isNeedRefreshMail = true;
    public static bool isNeedRefreshAchievement = true;
    public static bool isNeedRefreshMission = true;
    public static bool isNeedRefreshGameResult = true;

    /// <summary>
    /// After a match the server holds new results, achievements, missions and mail.
    /// </summary>
    public static void NeedRefresh()
    {
        isNeedRefreshMail = true;
        isNeedRefreshAchievement = true;
        isNeedRefreshMission = true;
        isNeedRefreshGameResult = true;
    }

    public static bool IsNeedReloadMail()
    {
        return isNeedRefreshMail;
    }

    public static void CompleteLoadAchievement()
    {
        isNeedRefreshAchievement = false;
    }

    public static void CompleteLoadMission()
    {
        isNeedRefreshMission = false;
    }

    public static void CompleteLoadGameResult()
    {
        isNeedRefreshGameResult = false;
    }
    #endregion
}
