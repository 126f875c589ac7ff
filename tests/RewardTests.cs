/*
 * Sets up the log-in every reward test needs and drives the reward and event screens against the
 * in-process hub server. RewardScreenTest.LogIn connects the game manager and answers the player
 * data request with a chosen server time and REWARD. That leaves the game on the main menu, with
 * server, cache and now set for the test. The other helpers build screens by hand (Fill, Child,
 * Dialog), read back the newest encrypted request (LastRequest) and answer hub calls (Reply,
 * SendEvents). Each subclass covers one group of screens, and Dispose puts the clock, ads and play
 * mode back for the test that follows.
 */
using System;
using System.Collections.Generic;
using AdNetwork;
using BestHTTP.SignalR;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The log-in screen with the game manager connected to the in-process game server; the server's player
/// data sets the game's clock (by default to a Sunday noon) and the log-in goes on to the main menu.
/// </summary>
public abstract class RewardScreenTest : GameTest, IDisposable
{
    /// <summary>
    /// The base server time the tests log in at, used as it is or moved by whole days and hours.
    /// </summary>
    protected static readonly int Sunday = TimeUtils.ConvertToTimeInSecond(new DateTime(2024, 6, 2, 12, 0, 0));
    protected const int Day = TimeUtils.secondsPerDay;
    /// <summary>
    /// Set by LogIn: the server the connection talks to, the cache filled from the player data, and
    /// the server time of the log-in.
    /// </summary>
    protected GameServerStandIn server;
    protected DataCache cache;
    protected int now;

    protected void LogIn(int serverTime, REWARD reward = null, int moneyCharged = 0, Dictionary<string, string> dailyLogin = null)
    {
        // Kept so that Event and the tests can place times relative to the log-in.
        now = serverTime;
        // A new event controller goes into the static slot, so events from an earlier test don't
        // carry into this one.
        DataCache.eventController = new EventDataController();
        SceneManager.LoadScene("Login");
        // One frame lets the Login scene become active before its components are added.
        EngineHost.Frame();
        GameManager gm = InScene<GameManager>(g => { g.password = "pw"; g.saltKey = "salt"; });
        InScene<LoginMenu>();
        EngineHost.Frame();
        // Loads the data that later asserts read, such as DataLoader.responseMessage.
        DataLoader.LoadData();
        // Clears the profile left by an earlier test before Init sets one up for reward-test.
        ProfileManager.userProfile = null;
        ProfileManager.Init("reward-test", "pw");
        gm.signalR.Connect("http://127.0.0.1:9/", "token", AccountType.GUEST);
        // Waits for the connection and fails the test if it isn't made within the limit of 5 given
        // to RunUntil.
        Assert.True(EngineHost.RunUntil(() => gm.signalR.isConnected, 5));
        server = gm.signalR.connection.Server;
        cache = gm.signalR.dataCache;
        // The player data reply. "13" carries serverTime, the player starts with dollar 100 and
        // coin 1000, and each inventory class list holds weapon 0. Unless a test passes its own
        // REWARD, the account is five days old and its spin and Sunday gift are stamped at
        // serverTime.
        var playerData = new Dictionary<string, string>
        {
            { "13", serverTime.ToString() },
            { "2", Json(new PLAYER { player_name = "Me", dollar = 100, coin = 1000 }) },
            { "3", Json(new SOLDIER()) },
            { "4", Json(new INVENTORY { medic = "[0]", assassin = "[0]", tank = "[0]", commando = "[0]", common = "[0]" }) },
            { "11", Json(new ENHANCEMENT()) },
            { "9", Json(new ACHIEVEMENT { money_charged = moneyCharged }) },
            { "10", Json(reward ?? new REWARD { created_time = serverTime - 5 * Day, last_spin = serverTime, last_claim_sunday_gift = serverTime }) },
            { "6", "[]" },
        };
        // Extra entries for the daily log-in test; Add throws on a key that is already in the
        // player data, so they must use keys not set above.
        foreach (var pair in dailyLogin ?? new Dictionary<string, string>()) playerData.Add(pair.Key, pair.Value);
        // The reply is encrypted like the other player data replies, and the scene check after it
        // shows the log-in went on to the main menu.
        Reply("PlayerHub", "GetPlayerDataCallback", Enc(playerData));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    /// <summary>A server event of that kind, on from an hour ago for the given seconds from now.</summary>
    protected object Event(GameEventType type, object data, int secondsLeft = 3600)
    {
        // For example, secondsLeft 7200 gives one occurrence from an hour ago to two hours ahead,
        // which the trial gun's countdown shows as 02:00:00. A negative value ends the occurrence
        // before now, while end_time still lies a day ahead.
        return new EVENT { event_id = (int)type, data = Json(data), start_time = now - 3600, end_time = now + Day, occur_time = Json(new[] { new[] { now - 3600, now + secondsLeft } }) };
    }

    /// <summary>The server answers the event request of the log-in.</summary>
    protected void SendEvents(params object[] events)
    {
        // Exactly one event request must have been made since the log-in; the reply is encrypted,
        // and with no arguments it is an empty list.
        Assert.Single(server.CallsOf("ChatHub", "GetGameEvent"));
        Reply("ChatHub", "GetGameEventCallback", Enc(events));
    }

    protected static string Json(object value)
    {
        return JsonConvert.SerializeObject(value);
    }

    protected static string Enc(object value)
    {
        // A string is encrypted as it is and any other value is serialized to JSON first, so
        // Enc(Data(...)) sends the dictionary as a JSON object.
        return GameManager.Instance.dataEncryption.Encrypt(value as string ?? Json(value));
    }

    protected Dictionary<string, string> LastRequest(string hub, string method)
    {
        // Takes the newest call of that hub method, decrypts its first argument and parses it as a
        // string dictionary, so a test can check the fields a screen sent; it fails when no such
        // call was made.
        var calls = server.CallsOf(hub, method);
        Assert.NotEmpty(calls);
        return JsonConvert.DeserializeObject<Dictionary<string, string>>(GameManager.Instance.dataEncryption.Decrypt(calls[calls.Count - 1].Arguments[0].ToString()));
    }

    protected void Reply(string hub, string method, object arg)
    {
        // The frame after the send gives the screens one update to react before the asserts read
        // them.
        Assert.True(server.Send(hub, method, arg));
        EngineHost.Frame();
    }

    /// <summary>
    /// Only these field types get objects from Fill; arrays, sprites and all other types stay null,
    /// which is why the tests set arrays such as timeRemainingLabel by hand.
    /// </summary>
    static readonly Type[] UiTypes = { typeof(Text), typeof(Image), typeof(Button), typeof(Toggle), typeof(RectTransform) };

    /// <summary>Gives every empty Text, Image, Button, Toggle, RectTransform and GameObject field of a screen its own object.</summary>
    protected static void Fill(object screen)
    {
        // GetFields with no flags returns only public fields, so private ones are left alone; a
        // field that is already set is skipped, so setup done before Fill survives it.
        foreach (var field in screen.GetType().GetFields())
        {
            if (field.GetValue(screen) != null) continue;
            // A GameObject field gets a bare object named after the field.
            if (field.FieldType == typeof(GameObject)) field.SetValue(screen, new GameObject(field.Name));
            else if (Array.IndexOf(UiTypes, field.FieldType) >= 0)
            {
                // UI types get an object that already has a RectTransform: a RectTransform field
                // takes that one, and any other type is added to the object.
                var go = new GameObject(field.Name, typeof(RectTransform));
                field.SetValue(screen, go.GetComponent(field.FieldType) ?? go.AddComponent(field.FieldType));
            }
        }
    }

    /// <summary>A component on a new child of an inactive parent: it wakes when the parent shows it.</summary>
    protected static T Child<T>(Transform parent, Action<T> inspector = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name, typeof(RectTransform));
        // A null parent leaves the object at the root of the scene, which is how the tests make
        // loose texts and images.
        go.transform.SetParent(parent);
        T component = go.AddComponent<T>();
        // Fill runs before the inspector, so the inspector can use or replace the filled fields.
        Fill(component);
        inspector?.Invoke(component);
        return component;
    }

    protected static T Dialog<T>() where T : BaseNoticeDialog
    {
        // The dialog's module is a filled DialogModule, so dialogModule.message.text can be read
        // after a screen shows a notice.
        return InScene<T>(d => d.dialogModule = InScene<DialogModule>(Fill));
    }

    protected static void Sprites()
    {
        // All six gun sprite lists share one three-slot array of null sprites.
        InScene<GunSpriteList>(g => g.medic = g.sniper = g.tank = g.commando = g.pistol = g.sword = new Sprite[3]);
    }

    /// <summary>The device clock, no ad loaded and the offline mode again for the tests that follow.</summary>
    void IDisposable.Dispose()
    {
        // The clock goes back to the device time, since LogIn and some tests set the game clock to
        // fixed server times.
        TimeUtils.Setup(TimeUtils.ConvertToTimeInSecond(DateTime.Now));
        AdNetworkService.Reset();
        AdsController.RequestRewardBasedVideo();
        GameManager.playMode = PlayMode.OFFLINE;
        // The unqualified call reaches the Dispose inherited from GameTest, not this explicit
        // interface method.
        Dispose();
    }
}

/// <summary>
/// Event panel tests: each one builds the main menu's event panel by hand, sends events through
/// SendEvents, and checks which tabs show and what their actions send to the hubs.
/// </summary>
public class RewardEventTests : RewardScreenTest
{
    NewEventsPanel panel;
    TrialWeaponEventMenu trial;
    NewVipEvent vip;
    EventCombo combo;
    FirstTimePurchase ftp;
    /// <summary>
    /// The tab button for each event type, filled by Tab.
    /// </summary>
    readonly Dictionary<GameEventType, Button> tabs = new Dictionary<GameEventType, Button>();
    OnlineGiftNoticeDialog dialog;

    static Dictionary<string, string> Data(params string[] keyValues)
    {
        var data = new Dictionary<string, string>();
        // Pairs alternating keys and values, so Data("2", "0", "3", "1") gives {"2": "0", "3":
        // "1"}; an odd count throws when it reads the missing value.
        for (int i = 0; i < keyValues.Length; i += 2) data.Add(keyValues[i], keyValues[i + 1]);
        return data;
    }

    /// <summary>The main menu with its dialog and the hidden event panel: tabs for the first purchase, trial gun, VIP and combo pack.</summary>
    void MainMenuScene()
    {
        // Fill leaves arrays null, so the label array is set to an empty one.
        InScene<EventPanelLanguageMap>(m => { Fill(m); m.timeRemainingLabel = new Text[0]; });
        InScene<FirstTimePurchaseLanguageMap>();
        Sprites();
        dialog = Dialog<OnlineGiftNoticeDialog>();
        var go = new GameObject("NewEventsPanel", typeof(RectTransform));
        // Kept inactive while its children and lists are set; after that, whether it shows is up
        // to the events that arrive.
        go.SetActive(false);
        panel = go.AddComponent<NewEventsPanel>();
        Fill(panel);
        panel.panelShowList = new List<GameObjectDictionary>();
        panel.buttonShowList = new List<ButtonDictionary>();
        // One indicator dot to start with; the two-event test adds a second one.
        panel.eventIndicator = Child<EventIndicator>(go.transform, i => i.indicatorList = new List<Image> { Child<Image>(null) });
        ftp = Tab<FirstTimePurchase>(GameEventType.FIRST_TIME_PURCHASE, f =>
        {
            f.newEventPanel = panel;
            f.rewardList = new List<FirstTimePurchaseRewardItem>();
            // Three reward items, each with a toggle image; the three rewards the server sends
            // fill them in the same order.
            for (int i = 0; i < 3; i++) f.rewardList.Add(Child<FirstTimePurchaseRewardItem>(null, r => r.toggle.image = Child<Image>(null)));
        });
        trial = Tab<TrialWeaponEventMenu>(GameEventType.TRY_GUN_FREE, t => t.newEventPanel = panel);
        vip = Tab<NewVipEvent>(GameEventType.VIP_BONUS, v => v.newEventPanel = panel);
        combo = Tab<EventCombo>(GameEventType.COMBO_PACK, c =>
        {
            c.newEventPanel = panel;
            // Four rows for the combo items; the pack sent has three items, so the last row hides.
            c.allRow = new[] { Row(), Row(), Row(), Row() };
        });
        InScene<MainMenu>(m => { m.newEventPanel = panel; m.mainMenuDialog = dialog; });
        // Lets the menu and panel run their start-up before any events are sent.
        EngineHost.Run(2);
    }

    static ComboItemRow Row()
    {
        // A combo row with one grenade image and a three-slot sprite array, both of which Fill
        // would leave null.
        return Child<ComboItemRow>(null, r => { r.grenadeImages = new[] { Child<Image>(null) }; r.grenadeSprite = new Sprite[3]; });
    }

    T Tab<T>(GameEventType type, Action<T> inspector) where T : Component
    {
        // The tab's content and its button both sit under the panel and are listed under the same
        // event type in the panel's two lists.
        T tab = Child(panel.transform, inspector);
        tabs[type] = Child<Button>(panel.transform);
        panel.panelShowList.Add(new GameObjectDictionary { key = type, value = tab.gameObject });
        panel.buttonShowList.Add(new ButtonDictionary { key = type, value = tabs[type] });
        return tab;
    }

    /// <summary>The header of a menu scene, with its trial weapon dialog.</summary>
    TrialWeaponBuyDialog Header()
    {
        InScene<_HeaderMenu_Mapping>(Fill);
        Sprites();
        // The buy dialog's own object starts hidden, so an assert can tell whether the header
        // opened it.
        var buy = InScene<TrialWeaponBuyDialog>(d => { Fill(d); d.dialog.SetActive(false); });
        InScene<HeaderMenu>(h => { Fill(h); h.swatRankSprite = h.terroristRankSprite = new Sprite[10]; h.trialWeaponBuyDialog = buy; });
        EngineHost.Frame();
        return buy;
    }

    [Fact]
    public void TheServersEventsShowInTheEventPanelOnTheFirstVisitOfTheMainMenu()
    {
        LogIn(Sunday);
        MainMenuScene();
        Assert.False(panel.eventButton.activeSelf);
        // Here the events arrive after the main menu is open; the trial gun has two more hours and
        // the VIP bonus has the default hour.
        SendEvents(Event(GameEventType.TRY_GUN_FREE, Data("2", "0", "3", "1"), 7200),
            Event(GameEventType.VIP_BONUS, Data("4", "0.1", "5", "0.05")));

        Assert.True(panel.gameObject.activeSelf);
        Assert.True(panel.eventButton.activeSelf);
        // The trial gun's content shows first; VIP gets only its button, and the combo tab, which
        // has no event, gets neither.
        Assert.True(trial.gameObject.activeSelf);
        Assert.False(vip.gameObject.activeSelf);
        Assert.True(tabs[GameEventType.VIP_BONUS].gameObject.activeSelf);
        Assert.False(tabs[GameEventType.COMBO_PACK].gameObject.activeSelf);
        Assert.Equal("UMP45", trial.gunName.text);
        Assert.Matches("^(02:00:00|01:59:5[0-9])$", trial.timeRemaining.text);
        // While the event runs, it makes medic gun 1 free.
        Assert.True(DataCache.eventController.IsFreeWeapon(WeaponCategory.GUN_MEDIC, 1));

        tabs[GameEventType.VIP_BONUS].onClick.Invoke();
        EngineHost.Frame();
        Assert.True(vip.gameObject.activeSelf);
        Assert.False(trial.gameObject.activeSelf);
        Assert.Equal("Gold VIP \n10% EXP bonus\n10% silver bonus\n", vip.goldBonusText.text);
        Assert.Equal(1, panel.eventIndicator.currentIndicator);

        // With no video, the trial gun goes on to the Shop without the main menu's notice; a free button shows it.
        InScene<MainMenu_Mapping>(Fill);
        // The trial tab is shown again before its use button is pressed.
        tabs[GameEventType.TRY_GUN_FREE].onClick.Invoke();
        trial.OnUseNowClick();
        Assert.Single(server.CallsOf("ShopHub", "EquipPrimary"));
        string noVideo = MainMenu_Mapping.Instance.dataLanguage.noVideo;
        Assert.NotEqual(noVideo, dialog.dialogModule.message.text);
        MainMenu.Instance.FreeGoldOnClick();
        Assert.Equal(noVideo, dialog.dialogModule.message.text);
    }

    [Theory]
    [InlineData("none")]
    [InlineData("unreadable")]
    [InlineData("period over")]
    [InlineData("event over")]
    public void WithNoEventOnTheEventPanelAndItsButtonStayHidden(string events)
    {
        LogIn(Sunday);
        // The gun event lasts an hour, unless "period over" ends its occurrence a minute ago;
        // "event over" instead moves end_time a minute back.
        var gun = (EVENT)Event(GameEventType.TRY_GUN_FREE, Data("2", "0", "3", "1"), events == "period over" ? -60 : 3600);
        if (events == "event over") gun.end_time = now - 60;
        // Sent unencrypted, which bypasses SendEvents, so the reply can't be read as events.
        if (events == "unreadable") Reply("ChatHub", "GetGameEventCallback", Json(new[] { gun }));
        else SendEvents(events == "none" ? new object[0] : new object[] { gun });
        // Unlike the first test, the events come in before the main menu is built.
        MainMenuScene();

        Assert.False(panel.gameObject.activeSelf);
        Assert.False(panel.eventButton.activeSelf);
        // Expired events still sit in the cache's list as exactly one entry; "none" and
        // "unreadable" leave some other count there.
        Assert.Equal(events == "period over" || events == "event over", cache.EVENT_LIST.Count == 1);
    }

    [Theory]
    [InlineData("0.2", "24", "2400")]
    [InlineData("1", "1", "1")]
    [InlineData(null, "30", "3000")]
    public void AWeaponSaleLowersThePricesOfferedForATrialGun(string discount, string gold, string silver)
    {
        LogIn(Sunday);
        // With a discount, the sale is the only event; a null discount sends none.
        SendEvents(discount == null ? new object[0] : new[] { Event(GameEventType.WEAPON_SALE, Data("1", discount)) });
        TrialWeaponBuyDialog buy = Header();

        // Asks the header to offer medic gun 1 for sale.
        HeaderMenu.Instance.OpenBuyTrialWeapon(1, WeaponCategory.GUN_MEDIC);

        Assert.True(buy.dialog.activeSelf);
        // Without a sale the gun costs 30 gold and 3000 silver, 0.2 off gives 24 and 2400, and a
        // discount of 1 shows 1 and 1 rather than 0.
        Assert.Equal(gold, buy.goldPrice.text);
        Assert.Equal(silver, buy.silverPrice.text);
    }

    [Fact]
    public void AnExpiredTrialGunIsTakenBackWithAnOfferToBuyIt()
    {
        LogIn(Sunday);
        // A trial of one minute, which the header on the main menu doesn't offer for sale yet.
        SendEvents(Event(GameEventType.TRY_GUN_FREE, Data("2", "0", "3", "1"), 60));
        Assert.False(Header().dialog.activeSelf);
        Assert.True(DataCache.eventController.IsFreeWeapon(WeaponCategory.GUN_MEDIC, 1));

        // The game clock moves two minutes on, past the end of the trial's occurrence, and the
        // header of the next scene finds the trial expired.
        TimeUtils.Setup(now + 120);
        SceneManager.LoadScene("Shop");
        EngineHost.Frame();
        TrialWeaponBuyDialog buy = Header();

        Assert.True(buy.dialog.activeSelf);
        Assert.Equal("The trial period of UMP45 has expired.", buy.message.text);
        Assert.False(DataCache.eventController.IsFreeWeapon(WeaponCategory.GUN_MEDIC, 1));
        // Closing the offer hands the gun back to the server with one ResetWeapon call.
        buy.CloseOnClick();
        Assert.Single(server.CallsOf("ShopHub", "ResetWeapon"));
        Assert.False(buy.dialog.activeSelf);
    }

    [Fact]
    public void WithTwoEventsOnTwoDotsBothShowAndATrialPistolGoesToThePlayersClass()
    {
        LogIn(Sunday);
        MainMenuScene();
        panel.eventIndicator.indicatorList.Add(Child<Image>(null)); // a dot for each of the two events
        // The trial gun here is a pistol; it ends up as the medic's secondary weapon 1.
        SendEvents(Event(GameEventType.TRY_GUN_FREE, Data("2", ((int)WeaponCategory.PISTOL).ToString(), "3", "1")),
            Event(GameEventType.VIP_BONUS, Data("4", "0.1", "5", "0.05")));
        Assert.True(panel.eventIndicator.indicatorList[1].gameObject.activeSelf);

        // A medic who last looked at a commando gun in the shop.
        CharacterSelector.selectedSoldierClass = SoldierClass.COMMANDO;
        // Using the trial equips it as a secondary and switches the selected class back to medic,
        // whatever class the shop last showed.
        trial.OnUseNowClick();
        Assert.Equal("0", LastRequest("ShopHub", "EquipSecondary")["44"]);
        Assert.Equal(1, DataCache.soldierController.GetSecondaryWeaponID(SoldierClass.MEDIC));
        Assert.Equal(SoldierClass.MEDIC, CharacterSelector.selectedSoldierClass);
    }

    /// <summary>The combo pack's event comes to the open main menu; the pack itself comes after it.</summary>
    void ComboOnSale()
    {
        LogIn(Sunday);
        MainMenuScene();
        // The event names pack 5, which the menu then asks the shop for with GetComboPackInfo.
        SendEvents(Event(GameEventType.COMBO_PACK, Data("6", "5", "1", "0.1")));
        Assert.Equal(5, server.CallsOf("ShopHub", "GetComboPackInfo")[0].Arguments[0]);
        // Item prices of 80 + 10 + 10 give the old total of 100, and the event's 0.1 takes it down
        // to 90.
        var pack = new COMBO_PACK
        {
            id = 5,
            item_list = new List<COMBO_ITEM>
            {
                new COMBO_ITEM { type = (int)ComboItem.WEAPON, weaponCategory = (int)WeaponCategory.GUN_MEDIC, ItemId = 2, price = 80 },
                new COMBO_ITEM { type = (int)ComboItem.GRENADE, ItemId = (int)GrenadeType.EXPLOSIVE, quantity = 2, price = 10 },
                new COMBO_ITEM { type = (int)ComboItem.SILVER, quantity = 500, price = 10 },
            }
        };
        Reply("ShopHub", "GetComboPackInfoCallback", Json(Data("0", "0", "96", Json(pack))));
    }

    [Fact]
    public void AComboPackOfTheServerIsBoughtAndItsItemsGoToTheInventory()
    {
        ComboOnSale();
        Assert.True(combo.gameObject.activeSelf);
        Assert.Equal("Total : 100", combo.totalOldPrice.text);
        Assert.Equal("90", combo.totalNewPrice.text);
        Assert.Equal("VECTOR", combo.allRow[0].nameItem.text);
        Assert.False(combo.allRow[3].gameObject.activeSelf);

        combo.BuyCombo();
        Assert.Equal("5", LastRequest("ShopHub", "BuyComboPack")["96"]);
        // After the reply, dollar is 10 (100 less the price of 90) and coin is 1500 (1000 plus the
        // pack's 500); the two grenades and medic gun 2 join the inventory.
        Reply("ShopHub", "BuyComboPackCallback", Json(Data("0", "0", "15", "10")));

        Assert.Equal("You bought the combo pack.", dialog.dialogModule.message.text);
        Assert.Equal(10, cache.PLAYER.dollar);
        Assert.Equal(1500, cache.PLAYER.coin);
        Assert.Equal(2, cache.INVENTORY.grenade_explosive);
        Assert.True(DataCache.inventoryController.HaveWeapon(WeaponCategory.GUN_MEDIC, 2));
        Assert.False(panel.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(89, null)]
    [InlineData(100, "8")]
    public void AComboPackThatCannotBePaidChangesNothing(int dollar, string refusal)
    {
        ComboOnSale();
        cache.PLAYER.dollar = dollar;

        // With 89 of the 90 needed, the menu refuses without sending a request; with 100 the
        // request goes out and the server's refusal brings the same message.
        combo.BuyCombo();
        if (refusal != null) Reply("ShopHub", "BuyComboPackCallback", Json(Data("0", refusal)));

        Assert.Equal(refusal == null ? 0 : 1, server.CallsOf("ShopHub", "BuyComboPack").Count);
        Assert.Equal(DataLoader.responseMessage["NOT_ENOUGH_DOLLAR"], dialog.dialogModule.message.text);
        Assert.Equal(dollar, cache.PLAYER.dollar);
        Assert.False(DataCache.inventoryController.HaveWeapon(WeaponCategory.GUN_MEDIC, 2));
        Assert.True(combo.gameObject.activeSelf);
    }

    /// <summary>A player of the given account age and payments: no event but the first-purchase gift, whose rewards the server sends.</summary>
    void FirstPurchaseOffer(int age, int moneyCharged, bool claimed = false, string code = "0")
    {
        // age moves created_time back from Sunday, and moneyCharged goes into the achievement
        // data.
        LogIn(Sunday, new REWARD { created_time = Sunday - age, is_claim_first_purchase_gift = claimed }, moneyCharged);
        MainMenuScene();
        // No events are sent, so the first-purchase gift is the only thing the panel can show.
        SendEvents();
        // A null code means the gift is not expected to ask for its rewards, so no reply is given.
        if (code != null)
        {
            Assert.Single(server.CallsOf("RewardHub", "GetFirstTimePurchaseRewardData"));
            // Medic gun 0 is already in the starting inventory; medic gun 2 and sniper gun 1 are
            // not.
            var rewards = new[]
            {
                new FIRST_TIME_PURCHASE_REWARD { weaponCategory = (int)WeaponCategory.GUN_MEDIC, weaponId = 0 },
                new FIRST_TIME_PURCHASE_REWARD { weaponCategory = (int)WeaponCategory.GUN_MEDIC, weaponId = 2 },
                new FIRST_TIME_PURCHASE_REWARD { weaponCategory = (int)WeaponCategory.GUN_SNIPER, weaponId = 1 },
            };
            Reply("RewardHub", "GetFirstTimePurchaseRewardDataCallback", Json(Data("0", code, "97", Json(rewards))));
        }
    }

    [Fact]
    public void APayingPlayerPicksAndClaimsTheFirstPurchaseGift()
    {
        // Ten days old and has paid 5, so the gift is offered as a claim with no countdown.
        FirstPurchaseOffer(10 * Day, 5);
        Assert.True(ftp.gameObject.activeSelf);
        Assert.True(ftp.firstTimePurchaseButton.activeSelf);
        Assert.Equal("Claim", ftp.purchaseButtonText.text);
        Assert.False(ftp.countDownTimePanel.activeSelf);
        // Reward 0 is the medic gun 0 the player starts with, so it can't be picked.
        Assert.False(ftp.rewardList[0].toggle.interactable);
        Assert.Equal("Owned", ftp.rewardList[0].possessedText.text);
        Assert.True(ftp.rewardList[1].toggle.isOn);

        ftp.rewardList[1].toggle.isOn = false;
        ftp.rewardList[2].toggle.isOn = true;
        // The claim sends the picked reward's category and id as the call's arguments, and the
        // button stays off until the answer arrives.
        ftp.purchaseButton.onClick.Invoke();
        Assert.Equal(new object[] { (int)WeaponCategory.GUN_SNIPER, 1 }, server.CallsOf("RewardHub", "GetFirstTimePurchaseGift")[0].Arguments);
        Assert.False(ftp.purchaseButton.interactable);
        // The encrypted reply puts sniper gun 1 in the inventory and marks the gift as claimed.
        Reply("RewardHub", "GetFirstTimePurchaseGiftCallback", Enc(Data("0", "0", "40", "1", "41", ((int)WeaponCategory.GUN_SNIPER).ToString())));

        Assert.True(DataCache.inventoryController.HaveWeapon(WeaponCategory.GUN_SNIPER, 1));
        Assert.True(cache.REWARD.is_claim_first_purchase_gift);
        Assert.Equal("SVD", ftp.gunName.text);
        Assert.True(panel.panelCongratulationEvent.activeSelf);
        Assert.False(tabs[GameEventType.FIRST_TIME_PURCHASE].gameObject.activeSelf);

        // A restart keeps that the offer was auto-shown; the next visit hides the button of the claimed offer.
        ProfileManager.userProfile = null;
        ProfileManager.Init("reward-test", "pw");
        Assert.True(ProfileManager.userProfile.isFirstTimePurchasePanelShown);
        SceneManager.LoadScene("MainMenu");
        EngineHost.Frame();
        MainMenuScene();
        Assert.False(ftp.firstTimePurchaseButton.activeSelf);
    }

    [Fact]
    public void APlayerWhoNeverPaidSeesTheOfferCountDownAndGoesToThePurchaseMenu()
    {
        // A day and an hour old and never paid, so the offer is to buy, with a countdown to the
        // end of the account's third day.
        FirstPurchaseOffer(Day + 3600, 0);
        Assert.True(ftp.gameObject.activeSelf);
        Assert.Equal("Purchase", ftp.purchaseButtonText.text);
        Assert.True(ftp.countDownTimePanel.activeSelf);
        // The account's age comes from the wall clock, which may tick while the test runs.
        int created = GameManager.Instance.timeFromPlayerCreated;
        Assert.InRange(created, Day + 3600, Day + 3602);
        // For example, created 90000 leaves 3 * 86400 - 90000 = 169200 seconds to show.
        Assert.Equal(TimeUtils.FormatTime(3 * Day - created), ftp.countDownTimeText.text);

        // Runs long enough for the count to drop by exactly one second, as the next asserts
        // expect.
        EngineHost.Run(61);
        Assert.Equal(TimeUtils.FormatTime(3 * Day - created - 1), ftp.countDownTimeText.text);
        Assert.Equal(created + 1, GameManager.Instance.timeFromPlayerCreated);
        // Back from another app, the count still runs to the end of the three days.
        ftp.gameObject.SendMessage("OnApplicationFocus", false);
        ftp.gameObject.SendMessage("OnApplicationFocus", true);
        Assert.Equal(TimeUtils.FormatTime(3 * Day - created - 1), ftp.countDownTimeText.text);

        ftp.purchaseButton.onClick.Invoke();
        EngineHost.Frame();
        Assert.Equal("PurchaseMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheFirstPurchaseOfferAutoShowsByTheRowOfTodaysStart()
    {
        // Day 0 shows it at 100%, 50% and 30% on the first, second and third start.
        FirstPurchaseOffer(10 * 3600, 0);
        // Cleared so that the offer counts as not yet shown.
        ProfileManager.userProfile.isFirstTimePurchasePanelShown.Set(false);
        UnityEngine.Random.InitState(30); // the roll is 100
        Assert.True(ftp.CheckAutoShowPanel());
        // With the log-in count at 3, the same seeded roll no longer shows the offer.
        ProfileManager.userProfile.todayLoginTimes.Set(3);
        UnityEngine.Random.InitState(30);
        Assert.False(ftp.CheckAutoShowPanel());
    }

    [Theory]
    [InlineData(3 * Day, 0, false, null)]
    [InlineData(10 * Day, 5, true, null)]
    [InlineData(10 * Day, 5, false, "1")]
    public void TheFirstPurchaseGiftIsNotOfferedAfterItsDaysOrItsClaimOrWithoutItsRewards(int age, int moneyCharged, bool claimed, string code)
    {
        // Three days old and never paid is past the offer; ten days old and claimed has nothing
        // left to give; paid and unclaimed with a refused rewards reply keeps the button but shows
        // no panel.
        FirstPurchaseOffer(age, moneyCharged, claimed, code);

        // The rewards are asked for exactly once only in the refused-reply case.
        Assert.Equal(code == null ? 0 : 1, server.CallsOf("RewardHub", "GetFirstTimePurchaseRewardData").Count);
        Assert.Equal(moneyCharged > 0 && !claimed, ftp.firstTimePurchaseButton.activeSelf);
        Assert.False(ftp.gameObject.activeSelf);
        Assert.False(tabs[GameEventType.FIRST_TIME_PURCHASE].gameObject.activeSelf);
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void ARefusedFirstPurchaseClaimGivesNoWeapon()
    {
        FirstPurchaseOffer(10 * Day, 5);
        // The reward picked by default, medic gun 2, is claimed.
        ftp.purchaseButton.onClick.Invoke();

        Reply("RewardHub", "GetFirstTimePurchaseGiftCallback", Enc(Data("0", "1")));

        Assert.Equal(DataLoader.responseMessage["UNKNOWN_ERROR"], dialog.dialogModule.message.text);
        Assert.False(DataCache.inventoryController.HaveWeapon(WeaponCategory.GUN_MEDIC, 2));
        Assert.False(cache.REWARD.is_claim_first_purchase_gift);
        Assert.True(tabs[GameEventType.FIRST_TIME_PURCHASE].gameObject.activeSelf);
    }
}

/// <summary>
/// Tests of the daily gift screen and the gift state: the online-time tab, the Sunday tab and the
/// free spin check, each starting from a REWARD given to LogIn.
/// </summary>
public class RewardGiftTests : RewardScreenTest
{
    OnlineGiftNoticeDialog dialog;
    OnlineTimeGiftMenu online;
    SundayGiftMenu sunday;

    /// <summary>The daily gift scene: its dialog and texts, the online-time tab (a row more than there are gifts) and the Sunday tab.</summary>
    void GiftScene()
    {
        SceneManager.LoadScene("DailyGift");
        EngineHost.Frame();
        // Fill leaves arrays null, so the row texts array is set to an empty one.
        InScene<DailyGift_Mapping>(m => { Fill(m); m.receiveRows = new Text[0]; });
        dialog = Dialog<OnlineGiftNoticeDialog>();
        var rows = new OnlineTimeGiftRow[5];
        for (int i = 0; i < rows.Length; i++)
        {
            OnlineTimeGiftRow row = rows[i] = InScene<OnlineTimeGiftRow>(Fill);
            // Each row's button is wired to that row's own receive handler, so onClick.Invoke
            // claims through the row.
            row.receiveButton.onClick.AddListener(row.ReceiveOnlineTimeGift);
        }
        online = InScene<OnlineTimeGiftMenu>(m => { Fill(m); m.onlineTimeGiftRowList = rows; });
        sunday = InScene<SundayGiftMenu>(Fill);
        // The Sunday button is wired to its claim handler in the same way.
        sunday.claimReward.onClick.AddListener(sunday.ClaimSundayGiftReward);
        InScene<GiftMenu>(g => { g.giftDialog = dialog; g.giftMenus = new BaseGiftMenu[] { online, sunday }; });
        EngineHost.Run(2);
        // Calls made while the scene starts are cleared, so later counts see only the test's own
        // calls.
        server.ClearCalls();
    }

    static void AssertCountdown(int seconds, string shown)
    {
        // The same two-second allowance as AssertRemaining, for a countdown that ticks while the
        // test runs.
        Assert.Contains(shown, new[] { TimeUtils.FormatTime(seconds), TimeUtils.FormatTime(seconds - 1), TimeUtils.FormatTime(seconds - 2) });
    }

    [Fact]
    public void OnlineTimeReachesAGiftThatIsClaimedOnce()
    {
        // An online time of 299000 leaves the first gift just short: its bar is past 0.99 but its
        // button stays off until time runs on. The 300000 of the refusal test makes the gift
        // claimable at once.
        LogIn(Sunday, new REWARD { created_time = Sunday - Day, online_time = 299000 });
        GiftScene();
        OnlineTimeGiftRow first = online.onlineTimeGiftRowList[0];
        OnlineTimeGiftRow second = online.onlineTimeGiftRowList[1];
        Assert.Equal("Online for 5 minutes to get a gift", first.desc.text);
        Assert.Equal("200", first.silver.text);
        Assert.False(online.onlineTimeGiftRowList[4].gameObject.activeSelf);
        Assert.False(first.receiveButton.interactable);
        Assert.True(first.progressImage.fillAmount > 0.99f);

        // Waits, up to the limit of 90, for the online time to reach the gift.
        Assert.True(EngineHost.RunUntil(() => first.receiveButton.interactable, 90));
        first.receiveButton.onClick.Invoke();
        Assert.Equal("Retrieving data...", dialog.dialogModule.message.text);
        Assert.False(dialog.dialogModule.confirmButton.activeSelf);
        Assert.Single(server.CallsOf("RewardHub", "ClaimOnlineTimeGift"));
        // The reply brings 200 silver, so coin goes from 1000 to 1200 and the gift index moves on
        // to the next gift.
        Reply("RewardHub", "ClaimOnlineTimeGiftCallback", Json(new Dictionary<string, string> { { "0", "0" }, { "15", "0" }, { "14", "200" } }));
        EngineHost.Frame();

        Assert.Equal(1200, cache.PLAYER.coin);
        Assert.Equal("+200", online.coinTxt.text);
        Assert.False(dialog.IsDialogOpen());
        Assert.False(first.receiveButton.gameObject.activeSelf);
        Assert.False(second.receiveButton.interactable);
        Assert.Equal(1, cache.REWARD.online_gift_index);
    }

    [Theory]
    [InlineData("{\"0\":\"1\"}", "Something went wrong. Please try again.")]
    [InlineData("not json", "Could not claim the gift.")]
    public void ARefusedOnlineTimeGiftStaysToClaim(string reply, string shown)
    {
        LogIn(Sunday, new REWARD { created_time = Sunday - Day, online_time = 300000 });
        GiftScene();
        // The gift is claimable at once and is claimed straight away.
        online.onlineTimeGiftRowList[0].receiveButton.onClick.Invoke();

        // The reply is either a refused code or text that is not JSON at all; both keep the gift
        // unclaimed.
        Reply("RewardHub", "ClaimOnlineTimeGiftCallback", reply);
        EngineHost.Frame();

        Assert.Equal(shown, dialog.dialogModule.message.text);
        Assert.Equal(1000, cache.PLAYER.coin);
        Assert.Equal(0, cache.playerOnlineTime.giftIndex);
        Assert.True(online.onlineTimeGiftRowList[0].receiveButton.interactable);
    }

    [Fact]
    public void TheSundayGiftIsClaimedOnceOnSunday()
    {
        // Last claimed a week ago, so on Sunday the gift is ready.
        LogIn(Sunday, new REWARD { created_time = Sunday - 30 * Day, last_claim_sunday_gift = Sunday - 7 * Day });
        GiftScene();
        Assert.True(sunday.claimReward.interactable);
        Assert.Equal("Ready", sunday.countDownTime.text);

        sunday.claimReward.onClick.Invoke();
        Assert.Single(server.CallsOf("RewardHub", "ClaimSundayGift"));
        // The claim raises dollar from 100 to 105.
        Reply("RewardHub", "ClaimSundayGiftCallback", Json(new Dictionary<string, string> { { "0", "0" }, { "67", "1" } }));
        EngineHost.Frame();

        Assert.Equal(105, cache.PLAYER.dollar);
        Assert.Equal("You received gold.", dialog.dialogModule.message.text);
        Assert.False(sunday.claimReward.interactable);
        // After the claim, the countdown runs to the next Sunday, which from Sunday noon is 6 days
        // and 12 hours away.
        AssertCountdown(6 * Day + Day / 2, sunday.countDownTime.text);
    }

    [Theory]
    [InlineData(-1, -8 * 24, Day / 2)]
    [InlineData(0, -2, 6 * Day + Day / 2)]
    public void TheSundayGiftWaitsForASundayWithoutAClaim(int days, int lastClaimHours, int countdown)
    {
        // Saturday noon with the last claim eight days back gives 12 hours to Sunday; Sunday noon
        // with a claim two hours ago gives 6 days and 12 hours to the next one.
        LogIn(Sunday + days * Day, new REWARD { created_time = Sunday - 30 * Day, last_claim_sunday_gift = Sunday + lastClaimHours * 3600 });
        GiftScene();

        Assert.False(sunday.claimReward.interactable);
        AssertCountdown(countdown, sunday.countDownTime.text);
        Assert.False(DataCache.giftController.HaveSundayGift());
    }

    [Theory]
    [InlineData(-25, 0, true)]
    [InlineData(-3, 0, false)]
    [InlineData(-3, 2, true)]
    [InlineData(3, 7, false)]
    public void AFreeSpinComesOncePerHalfDay(int lastSpinHours, int hoursLater, bool free)
    {
        // 10:00 on the Sunday; last_spin and the log-in time are whole hours away from it.
        int tenAM = Sunday - 2 * 3600;
        // The cases: a spin 25 hours back is free at 10:00; 7:00 to 10:00 is not; 7:00 to noon is;
        // 13:00 to 17:00 is not.
        LogIn(tenAM + hoursLater * 3600, new REWARD { created_time = Sunday - 30 * Day, last_spin = tenAM + lastSpinHours * 3600 });

        Assert.Equal(free, DataCache.giftController.HaveFreeSpin());
    }
}

/// <summary>
/// Tests of the video that doubles the reward after an online game.
/// </summary>
public class RewardDoubleTests : RewardScreenTest
{
    DoubleReward doubleReward;
    OnlineGiftNoticeDialog dialog;

    /// <summary>An online game just over: 120 exp and 300 silver won, the pause board with its dialog and the double reward buttons.</summary>
    void GameOver(bool hasAd)
    {
        LogIn(Sunday);
        // Sets whether a rewarded video is available for the ads controller to get.
        AdNetworkService.SetFill(AdFormat.RewardedVideo, hasAd);
        AdsController.RequestRewardBasedVideo(); // as the splash asks at start
        SceneManager.LoadScene("Map");
        EngineHost.Frame();
        GameManager.playMode = PlayMode.ONLINE;
        // The player's own statistics hold what the double reward sends: 120 exp and 300 silver.
        var me = new PlayerInfo { inGameId = 1, name = "Me" };
        me.statisticData.kill = 3;
        me.statisticData.exp = 120;
        me.statisticData.silver = 300;
        GameManager.Instance.playerInfo = me;
        GameManager.Instance.curJoinedGame = new Game();
        GameManager.Instance.curJoinedGame.AddPlayer(me);

        InScene<MapLanguageMapping>(m => { Fill(m); m.gotItlabel = new Text[0]; });
        dialog = Dialog<OnlineGiftNoticeDialog>();
        // The double reward's buttons and panels start hidden, so the asserts see only what the
        // game over turns on.
        doubleReward = InScene<DoubleReward>(d => { Fill(d); d.viewVideoButton.SetActive(false); d.shareFBButton.SetActive(false); d.panelWaiting.SetActive(false); d.panelShareFacebook.SetActive(false); });
        var pause = InScene<GamePausePanel>(p => { Fill(p); p.rows = new GamePauseRow[0]; p.ingameDialog = dialog; p.doubleReward = doubleReward; });
        // The battle's UI controller, asleep: only its pause board is read here.
        var ui = new GameObject("UIController");
        ui.SetActive(false);
        UIController.Instance = ui.AddComponent<UIController>();
        UIController.Instance.gamePausePanel = pause;
        EngineHost.Run(2);

        pause.GameOver();
    }

    [Fact]
    public void AVideoAfterTheGameDoublesTheExpAndSilverWon()
    {
        GameOver(true);
        Assert.True(doubleReward.viewVideoButton.activeSelf);

        doubleReward.ViewAdsGetDoubleReward();
        // The request carries the exp and silver won.
        var request = LastRequest("ShopHub", "ViewAdsGetDoubleReward");
        Assert.Equal("120", request["72"]);
        Assert.Equal("300", request["14"]);
        Reply("ShopHub", "ViewAdsDoubleRewardCallback", Json(new Dictionary<string, string> { { "0", "0" } }));

        // The second 300 silver gives 1000 + 300 = 1300, and the medic's exp goes from 0 to 120.
        Assert.Equal(1300, cache.PLAYER.coin);
        Assert.Equal(120, cache.SOLDIER.medic_exp);
        Assert.Equal("+300", doubleReward.silverEffectText.text);
        Assert.False(doubleReward.viewVideoButton.activeSelf);
    }

    [Theory]
    [InlineData("no ad", "No video is available now.")]
    [InlineData("refused", "Something went wrong. Please try again.")]
    [InlineData("share", null)]
    public void WithoutAVideoOrWithARefusalOrAShareTheRewardStaysSingle(string how, string shown)
    {
        GameOver(how != "no ad");

        // Sharing waits a few updates for its panel to close and never sends the video request.
        if (how == "share")
        {
            doubleReward.ShareFacebookOnClick();
            EngineHost.Run(3);
            Assert.False(doubleReward.panelShareFacebook.activeSelf);
        }
        else doubleReward.ViewAdsGetDoubleReward();
        if (how == "refused") Reply("ShopHub", "ViewAdsDoubleRewardCallback", Json(new Dictionary<string, string> { { "0", "1" } }));

        // Only a refused video reaches the server; in each case coin and exp stay at their log-in
        // values.
        Assert.Equal(how == "refused" ? 1 : 0, server.CallsOf("ShopHub", "ViewAdsGetDoubleReward").Count);
        Assert.Equal(1000, cache.PLAYER.coin);
        Assert.Equal(0, cache.SOLDIER.medic_exp);
        Assert.False(doubleReward.panelWaiting.activeSelf);
        if (shown != null) Assert.Equal(shown, dialog.dialogModule.message.text);
    }
}

/// <summary>
/// Tests of the spin wheel: the free spin the server allows and the spin paid for by a video.
/// </summary>
public class RewardSpinTests : RewardScreenTest
{
    SpinRewardMenu spin;
    OnlineGiftNoticeDialog dialog;

    /// <summary>The spin reward scene with its dialog and texts, a rewarded video ready or not, last spun two days ago; the screen asks for a free spin.</summary>
    void SpinScene(bool hasAd)
    {
        // Last spun two days ago; whether the free spin is open comes from the server's CanSpin
        // answer.
        LogIn(Sunday, new REWARD { created_time = Sunday - 30 * Day, last_spin = Sunday - 2 * Day });
        AdNetworkService.SetFill(AdFormat.RewardedVideo, hasAd);
        AdsController.RequestRewardBasedVideo();
        SceneManager.LoadScene("SpinReward");
        EngineHost.Frame();
        InScene<SpinReward_Mapping>(Fill);
        dialog = Dialog<OnlineGiftNoticeDialog>();
        // Three slots indexed from 0; the spin replies name an index, where 1 pays 5 gold and 2
        // pays 300 silver.
        spin = InScene<SpinRewardMenu>(s => { Fill(s); s.spinRewardDialog = dialog; s.wheelSlots = new[] { new WheelSlot { silver = 100 }, new WheelSlot { gold = 5 }, new WheelSlot { silver = 300 } }; });
        EngineHost.Frame();
        Assert.Single(server.CallsOf("RewardHub", "CanSpin"));
    }

    [Fact]
    public void AFreeSpinAndASpinAfterAVideoPayTheirRewards()
    {
        SpinScene(true);
        Reply("RewardHub", "CanSpinCallback", true);
        Assert.True(spin.freeSpinButton.interactable);

        spin.FreeSpinOnClick();
        Assert.Single(server.CallsOf("RewardHub", "Spin"));
        // Slot 1 pays 5 gold, so dollar goes from 100 to 105.
        Reply("RewardHub", "SpinCallback", 1);
        Assert.Equal(105, cache.PLAYER.dollar);
        Assert.Equal("+5", spin.dollarTxt.text);
        Assert.False(spin.freeSpinButton.interactable);
        Assert.False(DataCache.giftController.HaveFreeSpin());

        spin.SpinNowOnClick();
        // A spin after a video names the spin reward type in its request.
        Assert.Equal(((int)ViewAdsReward.SPIN).ToString(), LastRequest("RewardHub", "SpinByViewVideo")["71"]);
        Reply("RewardHub", "SpinByViewVideoCallback", 2);
        Assert.Equal(1300, cache.PLAYER.coin);
        Assert.Equal(105, cache.PLAYER.dollar);
        Assert.Equal("+300", spin.coinTxt.text);
        // The second win shows only in the silver text, and the gold text is cleared.
        Assert.Equal(string.Empty, spin.dollarTxt.text);
    }

    [Fact]
    public void WithoutAVideoNoSpinIsAskedFor()
    {
        SpinScene(false);
        Reply("RewardHub", "CanSpinCallback", false);
        Assert.False(spin.freeSpinButton.interactable);

        // With no video loaded, the click shows a notice instead of sending a request.
        spin.SpinNowOnClick();

        Assert.Empty(server.CallsOf("RewardHub", "SpinByViewVideo"));
        Assert.Equal("No video is available now.", dialog.dialogModule.message.text);
        Assert.Equal(1000, cache.PLAYER.coin);
    }
}

/// <summary>
/// Tests of the daily log-in panel that the player data can bring.
/// </summary>
public class RewardDailyLoginTests : RewardScreenTest
{
    /// <summary>Without "46" the reward's content ("73") alone shows no panel.</summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheDailyRewardOfThePlayerDataShowsOnceOnTheMainMenu(bool daily)
    {
        // The reward's content alone; when daily is true, the test adds "46" and the other entries
        // the panel reads.
        var dailyLogin = new Dictionary<string, string> { { "73", "{\"gold\":5,\"silver\":300}" } };
        if (daily) { dailyLogin.Add("46", "3"); dailyLogin.Add("47_1", "2"); dailyLogin.Add("74", "2"); }
        LogIn(Sunday, dailyLogin: dailyLogin);
        InScene<DailyLogin_Mapping>(Fill);
        var panel = InScene<DailyLoginPanel>(p => { Fill(p); p.expCardTxt = new[] { Child<Text>(null), Child<Text>(null) }; });
        EngineHost.Frame();

        Assert.Equal(daily, panel.gameObject.activeSelf);
        if (daily)
        {
            Assert.Equal("5", panel.dollarTxt.text);
            Assert.Equal("300", panel.coinTxt.text);
            Assert.Equal("TANK", panel.expCardTxt[0].text);
            Assert.False(panel.expCardTxt[1].gameObject.activeSelf);
            Assert.Equal("2", panel.rewardMultiplierTxt.text);
            panel.CloseOnClick();
            Assert.False(panel.gameObject.activeSelf);
        }

        // A second visit to the main menu in the same session leaves the panel hidden, whether or
        // not it showed the first time.
        SceneManager.LoadScene("MainMenu");
        EngineHost.Frame();
        panel = InScene<DailyLoginPanel>(Fill);
        EngineHost.Frame();
        Assert.False(panel.gameObject.activeSelf);
    }
}
