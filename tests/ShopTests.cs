/*
 * Plays the shop, the weapon enhancement screen and in-app billing through their own UI components
 * against an in-process server. Online loads a scene, connects and seeds the shared DataCache with
 * one known player. ShopScene, EnhancementScene and PurchaseScene then create the screen
 * components, give their empty UI fields fresh objects by reflection and wire them together. A
 * test presses buttons or calls menu methods, reads the last encrypted hub request back with
 * LastRequest, and answers with Reply, which also steps one frame, before checking the cache, the
 * dialog and the header. EnhancementScene expects Online to have run first, so a test can replace
 * the enhancement record in between.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BestHTTP.SignalR;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shop (buying and equipping weapons and grenades), the enhancement screen and in-app billing, played against
/// the in-process game server.
/// </summary>
public class ShopTests : GameTest
{
    /// <summary>
    /// The hub that ConnectToServer returns: CallsOf lists the client's calls by hub and method,
    /// and Send pushes callbacks to the client.
    /// </summary>
    GameServerStandIn server;
    /// <summary>
    /// The connected client's DataCache, which every test seeds through Online and reads afterwards
    /// to see what a server reply changed.
    /// </summary>
    DataCache cache;
    /// <summary>
    /// The one dialog that Online places in the scene. The shop, enhancement and purchase dialogs
    /// are all given it, so every message and panel check reads this object.
    /// </summary>
    DialogModule dialog;

    #region Scene
    /// <summary>
    /// A menu scene connected to the game server, as after the log-in: a level 3 medic (MP5 and Glock equipped,
    /// owning them and the knife) with 5000 silver, 50 gold and 2 explosive grenades.
    /// </summary>
    void Online(string scene)
    {
        // The engine applies LoadScene when the frame ends, so one frame is stepped before
        // anything is added to the new scene.
        SceneManager.LoadScene(scene);
        EngineHost.Frame();
        DataLoader.LoadData();
        server = ConnectToServer();

        cache = GameManager.Instance.signalR.dataCache;
        // The cache is seeded after connecting and before the controllers are initialised.
        // InitInventory and InitEnhancement read these objects, so a test that later replaces
        // INVENTORY or ENHANCEMENT calls them again, as the enhancement tests do.
        cache.PLAYER = new PLAYER { player_name = "p", coin = 5000, dollar = 50 };
        cache.SOLDIER = new SOLDIER { medic_exp = 3000, equipped_grenade = (int)GrenadeType.EXPLOSIVE };
        // The ownership lists are JSON arrays held as strings. With medic "[0]", the MP5 is the
        // only medic gun owned, so the UMP45 in gun row 1 starts with its buy buttons.
        cache.INVENTORY = new INVENTORY { medic = "[0]", common = "[0,10000]", grenade_explosive = 2 };
        cache.ENHANCEMENT = new ENHANCEMENT { medic = "[]", current_enhance = "[]" };
        cache.EVENT_LIST.Clear();
        DataCache.inventoryController.InitInventory();
        DataCache.enhancementController.InitEnhancement();
        CharacterSelector.selectedSoldierClass = SoldierClass.MEDIC;
        // Fixes the game clock at the test's start. Enhancement start times are written relative
        // to Now, and a later Setup with a larger value moves the clock forward.
        TimeUtils.Setup(Now);
        // Fill runs on the dialog, so its panel, message and confirm button exist before any
        // screen shows a message.
        dialog = InScene<DialogModule>(Fill);
    }

    /// <summary>Gives every empty Text, Image, Button, ScrollRect, GameObject, Image[] and Sprite[] field its own object.</summary>
    static void Fill(object screen)
    {
        // GetFields with no flags returns only public fields, both static and instance. Private
        // fields are therefore untouched, and static ones are skipped below.
        foreach (var field in screen.GetType().GetFields())
        {
            Type t = field.FieldType;
            // A field that is already set is left alone, so a value given before Fill survives,
            // and a second Fill on the same object changes nothing.
            if (field.IsStatic || field.GetValue(screen) != null) continue;
            // Each UI component gets its own GameObject carrying a RectTransform. Arrays get a
            // fixed length: ten images or objects, and eleven sprites. Code that indexes them must
            // stay below those lengths.
            if (t == typeof(Text) || t == typeof(Image) || t == typeof(Button) || t == typeof(ScrollRect))
                field.SetValue(screen, new GameObject(field.Name, typeof(RectTransform)).AddComponent(t));
            else if (t == typeof(GameObject)) field.SetValue(screen, new GameObject(field.Name));
            else if (t == typeof(Image[])) field.SetValue(screen, Array.ConvertAll(new int[10], _ => new GameObject(field.Name).AddComponent<Image>()));
            else if (t == typeof(GameObject[])) field.SetValue(screen, Array.ConvertAll(new int[10], _ => new GameObject(field.Name)));
            else if (t == typeof(Sprite[])) field.SetValue(screen, Array.ConvertAll(new int[11], _ => Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero)));
        }
    }

    /// <summary>
    /// Creates a row component with its empty UI fields filled, then lets the caller set fields
    /// such as the grenade type. Its three buttons are then connected to the row's buy and equip
    /// handlers, so Press goes through the row's own logic.
    /// </summary>
    static T Row<T>(Action<T> inspector = null) where T : WeaponRow
    {
        return InScene<T>(r =>
        {
            Fill(r);
            inspector?.Invoke(r);
            // The scene's buttons call the row's handlers.
            r.buyByCoinButton.onClick.AddListener(r.BuyByCoin);
            r.buyByDollarButton.onClick.AddListener(r.BuyByDollar);
            r.equipButton.onClick.AddListener(r.Equip);
        });
    }

    /// <summary>
    /// The rows handed to the Shop in ShopScene, in the order the shop fills them: gun row 1 is the
    /// UMP45, and after choosing SNIPER the rows read SCOUT, SVD and AWM.
    /// </summary>
    GunRow[] gunRows;
    KnifeRow[] knifeRows;
    GrenadeRow[] grenadeRows;
    /// <summary>
    /// The header built by whichever scene builder ran last. Its silver and gold texts show the
    /// cache's coin and dollar, as the 5000 and 50 checks show.
    /// </summary>
    HeaderMenu header;

    /// <summary>
    /// Builds the shop in this order: mapping and sprite-list components, then the header and rows,
    /// and last the Shop itself. Its setup action hands the Shop the rows, the shared dialog and
    /// three tab panels. The closing frame comes before any test reads the rows, which by then show
    /// the seeded data.
    /// </summary>
    void ShopScene()
    {
        Online("Shop");
        InScene<Shop_Mapping>(Fill);
        InScene<GunSpriteList>(Fill);
        header = InScene<HeaderMenu>(Fill);
        gunRows = new[] { Row<GunRow>(), Row<GunRow>(), Row<GunRow>() };
        knifeRows = new[] { Row<KnifeRow>(), Row<KnifeRow>(), Row<KnifeRow>() };
        grenadeRows = new[] { Row<GrenadeRow>(r => r.grenadeType = GrenadeType.EXPLOSIVE), Row<GrenadeRow>(r => r.grenadeType = GrenadeType.FLASH_BANG) };
        InScene<Shop>(s =>
        {
            s.shopDialog = InScene<UserInfoDialog>(d => d.dialogModule = dialog);
            s.tabPanels = new[] { new GameObject(), new GameObject(), new GameObject() };
            // The shop gets empty arrays for tab scrolls and pistol rows, so only the gun, knife
            // and grenade rows are shown and checked.
            s.tabScrolls = new ScrollRect[0];
            s.gunRows = gunRows;
            s.pistolRows = new GunRow[0];
            s.knifeRows = knifeRows;
            s.grenadeRows = grenadeRows;
        });
        EngineHost.Frame();
    }

    /// <summary>
    /// Seconds since the Unix epoch, read anew on each use and narrowed to int. TimeUtils and the
    /// enhancement start times both use this scale.
    /// </summary>
    static int Now
    {
        get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    static void Press(Button button)
    {
        // A hidden or non-interactable button fails the test here instead of firing, so tests
        // press only what a player could press.
        Assert.True(button.gameObject.activeSelf && button.interactable, button.name + " cannot be pressed");
        button.onClick.Invoke();
    }

    /// <summary>The decrypted argument of the last call of that hub method.</summary>
    Dictionary<string, string> LastRequest(string method)
    {
        // Only the most recent call is decoded. Earlier calls of the same method stay in the
        // server's list, which the Empty checks elsewhere count.
        var calls = server.CallsOf("ShopHub", method);
        Assert.NotEmpty(calls);
        // Requests go out as an encrypted string in the first argument. The game's own decryption
        // turns it back into JSON mapping string keys to string values.
        string json = GameManager.Instance.dataEncryption.Decrypt(calls[calls.Count - 1].Arguments[0].ToString());
        return JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
    }

    void Reply(string method, object reply)
    {
        // A string reply is sent unchanged, so malformed text such as "not json" reaches the
        // client's callback; any other reply is serialized first. The frame that follows comes
        // before the test's checks.
        Assert.True(server.Send("ShopHub", method, reply as string ?? JsonConvert.SerializeObject(reply)));
        EngineHost.Frame();
    }
    #endregion

    #region Shop
    [Fact]
    public void BuyingAGunWithSilverAddsItToTheRowsAndHeaderThenEquipsIt()
    {
        ShopScene();
        GunRow ump = gunRows[1];
        Assert.Equal("UMP45", ump.weaponName.text);
        Assert.Equal("5000", header.silverText.text);

        // Pressing buy sends the request but changes nothing yet. The dialog shows a waiting
        // message with no confirm button until the callback arrives.
        Press(ump.buyByCoinButton);

        Assert.Equal(new Dictionary<string, string> { { "41", "0" }, { "40", "1" }, { "45", "1" }, { "44", "0" }, { "75", "1" } }, LastRequest("BuyWeapon"));
        Assert.Equal("Buying UMP45...", dialog.message.text);
        Assert.False(dialog.confirmButton.activeSelf);

        // The header's 2000 comes from this reply, not from the 5000 shown before the purchase.
        Reply("BuyWeaponCallback", new Dictionary<string, string> { { "0", "0" }, { "40", "1" }, { "41", "0" }, { "45", "1" }, { "14", "2000" } });

        Assert.False(dialog.dialogPanel.activeSelf);
        Assert.Equal("2000", header.silverText.text);
        Assert.True(DataCache.inventoryController.HaveWeapon(WeaponCategory.GUN_MEDIC, 1));
        Assert.False(ump.buyByCoinButton.gameObject.activeSelf);
        Assert.Equal("Equip", ump.equipText.text);

        // Equipping the bought gun moves the mark. The UMP45's button turns off, and the MP5 in
        // row 0, equipped until now, becomes equippable again.
        Press(ump.equipButton);
        Assert.Equal("1", LastRequest("EquipPrimary")["40"]);
        Reply("EquipPrimaryCallback", new Dictionary<string, string> { { "0", "0" }, { "40", "1" } });

        Assert.Equal(1, cache.SOLDIER.medic_primary);
        Assert.Equal("Equipped", ump.equipText.text);
        Assert.False(ump.equipButton.interactable);
        Assert.True(gunRows[0].equipButton.interactable);
    }

    [Fact]
    public void KnifeRowsShowLockBuyOrEquipByOwnershipAndABoughtKnifeCanBeEquipped()
    {
        ShopScene();
        KnifeRow knife = knifeRows[0], machete = knifeRows[1], katana = knifeRows[2];
        // Owned: equip, no buy buttons; level 3 reached: buy buttons; level 6 not reached: locked.
        Assert.True(knife.equipButton.interactable);
        Assert.False(knife.buyByCoinButton.gameObject.activeSelf);
        Assert.True(machete.buyByCoinButton.gameObject.activeSelf && machete.buyByCoinButton.interactable);
        Assert.False(machete.lockPanel.activeSelf);
        Assert.True(katana.lockPanel.activeSelf);
        Assert.Equal("Unlock at level 6", katana.unlockText.text);

        // The machete's request carries its own id. Once the reply arrives, both buy buttons hide
        // and its equip button works.
        Press(machete.buyByCoinButton);
        Assert.Equal("10001", LastRequest("BuyWeapon")["40"]);
        Reply("BuyWeaponCallback", new Dictionary<string, string> { { "0", "0" }, { "40", "10001" }, { "41", "5" }, { "45", "1" }, { "14", "2000" } });

        Assert.False(machete.buyByCoinButton.gameObject.activeSelf);
        Assert.False(machete.buyByDollarButton.gameObject.activeSelf);
        Press(machete.equipButton);
        Reply("EquipPrimaryCallback", new Dictionary<string, string> { { "0", "0" }, { "40", "10001" } });
        Assert.Equal(10001, cache.SOLDIER.medic_primary);
        Assert.False(machete.equipButton.interactable);
    }

    /// <summary>
    /// Coin and dollar are changed after the shop is built, so the check runs against the cache
    /// when the button is pressed, not against the values shown at start.
    /// </summary>
    [Theory]
    [InlineData(true, 2999, 50, "Not enough silver.")]
    [InlineData(false, 5000, 29, "Not enough gold.")]
    public void AGunThePlayerCannotPayForIsNotSentToTheServer(bool silver, int coin, int dollar, string message)
    {
        ShopScene();
        cache.PLAYER.coin = coin;
        cache.PLAYER.dollar = dollar;

        Press(silver ? gunRows[1].buyByCoinButton : gunRows[1].buyByDollarButton);

        // The purchase is refused on the client: no BuyWeapon call is recorded, and the notice
        // dialog's static action is set to CHARGE_MONEY.
        Assert.Empty(server.CallsOf("ShopHub", "BuyWeapon"));
        Assert.Equal(message, dialog.message.text);
        Assert.Equal(DialogAction.CHARGE_MONEY, BaseNoticeDialog.action);
    }

    /// <summary>
    /// Three replies are tried: a known error code, an unknown one, and text that is not JSON. Each
    /// leaves the dialog open with its own message, and silver, inventory and the buy button stay
    /// as seeded.
    /// </summary>
    [Theory]
    [InlineData("{\"0\":\"7\"}", "You do not have enough silver.")]
    [InlineData("{\"0\":\"1\"}", "Something went wrong. Please try again.")]
    [InlineData("not json", "The server sent data the game cannot read.")]
    public void AFailedPurchaseShowsTheServersErrorAndChangesNothing(string reply, string message)
    {
        ShopScene();
        Press(gunRows[1].buyByCoinButton);

        Reply("BuyWeaponCallback", reply);

        Assert.Equal(message, dialog.message.text);
        Assert.True(dialog.dialogPanel.activeSelf);
        Assert.Equal(5000, cache.PLAYER.coin);
        Assert.False(DataCache.inventoryController.HaveWeapon(WeaponCategory.GUN_MEDIC, 1));
        Assert.True(gunRows[1].buyByCoinButton.gameObject.activeSelf);
    }

    [Fact]
    public void BuyingAGrenadeWithGoldRaisesItsCountAndEquippingItMarksTheRow()
    {
        ShopScene();
        GrenadeRow flash = grenadeRows[1];
        Assert.False(flash.equipButton.gameObject.activeSelf); // none in stock
        // The flash bang starts with none in stock. After the reply, its row counts 1 and the
        // header shows the 49 gold the reply holds.
        Press(flash.buyByDollarButton);
        Assert.Equal(new Dictionary<string, string> { { "42", "2" }, { "45", "0" } }, LastRequest("BuyGrenade"));
        Reply("BuyGrenadeCallback", new Dictionary<string, string> { { "0", "0" }, { "42", "2" }, { "45", "0" }, { "15", "49" } });

        Assert.Equal("1", flash.number.text);
        Assert.Equal("49", header.goldText.text);

        // Equipping it moves the mark off the explosive grenade that Online equipped.
        Press(flash.equipButton);
        Assert.Equal("2", LastRequest("EquipGrenade")["42"]);
        Reply("EquipGrenadeCallback", new Dictionary<string, string> { { "0", "0" }, { "42", "2" } });
        Assert.Equal("Equipped", flash.equipText.text);
        Assert.Equal("Equip", grenadeRows[0].equipText.text);
    }

    [Fact]
    public void ChoosingAClassTellsTheServerAndShowsThatSoldiersGunsAndLevel()
    {
        ShopScene();
        // The experience is set before the CharacterSelector is built, and the following frame
        // shows it as level 7 in the second info row.
        cache.SOLDIER.assassin_exp = 7000;
        SoldierInfoRow[] infoRows = { InScene<SoldierInfoRow>(Fill), InScene<SoldierInfoRow>(Fill), InScene<SoldierInfoRow>(Fill), InScene<SoldierInfoRow>(Fill) };
        CharacterSelector selector = InScene<CharacterSelector>(c => { Fill(c); c.soldierInfoRows = infoRows; });
        EngineHost.Frame();
        Assert.True(gunRows[2].lockPanel.activeSelf);
        Assert.Equal("LEVEL 7", infoRows[1].level.text);

        // Choosing a class sends its request and changes the cached class at once. The header then
        // shows level 7, from the same 7000 experience.
        selector.SelectSoldierClass((int)SoldierClass.SNIPER);

        Assert.Equal("1", LastRequest("SelectClass")["44"]);
        Assert.Equal((int)SoldierClass.SNIPER, cache.PLAYER.selected_class);
        Assert.Equal("LEVEL 7", header.playerLevel.text);
        // The same three gun rows are refilled with the new class's guns. The third, locked at the
        // medic's level 3, is buyable at level 7.
        Assert.Equal(new[] { "SCOUT", "SVD", "AWM" }, Array.ConvertAll(gunRows, r => r.weaponName.text));
        Assert.False(gunRows[2].lockPanel.activeSelf);
        Assert.True(gunRows[2].buyByCoinButton.interactable);
    }

    [Theory]
    [InlineData(100, 5000, "You cannot carry more grenades of this kind.")]
    [InlineData(2, 99, "Not enough silver.")]
    public void AGrenadeOverTheLimitOrUnpaidIsNotSentToTheServer(int count, int coin, string message)
    {
        // 100 stored explosive grenades trips the carry limit. 2 grenades with 99 silver passes
        // the limit but not the price. Neither case reaches the server.
        ShopScene();
        cache.INVENTORY.grenade_explosive = count;
        cache.PLAYER.coin = coin;

        Press(grenadeRows[0].buyByCoinButton);

        Assert.Empty(server.CallsOf("ShopHub", "BuyGrenade"));
        Assert.Equal(message, dialog.message.text);
    }
    #endregion

    #region Enhancement
    /// <summary>
    /// The Enhancement scene's objects: the menu, three item rows for the weapon list, and four
    /// stat tabs in the order damage, fire rate, accuracy, ammo.
    /// </summary>
    EnhancementMenu menu;
    EnhancementItemRow[] itemRows;
    EnhancementTab[] tabs;

    /// <summary>The Enhancement scene on the MP5's damage tab.</summary>
    void EnhancementScene()
    {
        // The static selections are set before the menu exists, so it opens on medic gun 0 (the
        // MP5) and its damage tab.
        EnhancementMenu.selectedWeaponCategory = WeaponCategory.GUN_MEDIC;
        EnhancementMenu.selectedWeaponID = 0;
        EnhancementMenu.selectedEnhanceTab = EnhanceType.ENHANCE_DAMAGE;
        InScene<Enhancement_Mapping>(Fill);
        InScene<GunSpriteList>(Fill);
        header = InScene<HeaderMenu>(Fill);
        itemRows = new[] { InScene<EnhancementItemRow>(Fill), InScene<EnhancementItemRow>(Fill), InScene<EnhancementItemRow>(Fill) };
        // The tabs array keeps the EnhanceType order given here, so tabs[0] is the damage tab that
        // the tests read.
        tabs = Array.ConvertAll(new[] { EnhanceType.ENHANCE_DAMAGE, EnhanceType.ENHANCE_FIRE_RATE, EnhanceType.ENHANCE_ACCURACY, EnhanceType.ENHANCE_AMMO },
            type => InScene<EnhancementTab>(t => { Fill(t); t.type = type; }));
        menu = InScene<EnhancementMenu>(m =>
        {
            Fill(m);
            m.enhancementDialog = InScene<UserInfoDialog>(d => d.dialogModule = dialog);
            m.enhancementItemRow = itemRows;
            m.enhancementTabs = tabs;
        });
        EngineHost.Frame();
    }

    /// <summary>
    /// Builds the server's ENHANCEMENT JSON. current_enhance is itself a JSON string inside it, so
    /// the list is serialized twice. With no items it holds "[]", which the tests use for an empty
    /// queue.
    /// </summary>
    static string Enhancement(string medicLevels, params EnhancingItem[] enhancing)
    {
        return JsonConvert.SerializeObject(new ENHANCEMENT { medic = medicLevels, current_enhance = JsonConvert.SerializeObject(enhancing) });
    }

    /// <summary>
    /// An item under enhancement for the medic gun with the given id. Its start time lies that many
    /// seconds before Now; for example, 50 gives Now - 50.
    /// </summary>
    static EnhancingItem Enhancing(int id, EnhanceType type, int startedSecondsAgo = 0)
    {
        return new EnhancingItem { id = id, category = (int)WeaponCategory.GUN_MEDIC, enhance_type = (int)type, time = Now - startedSecondsAgo };
    }

    [Fact]
    public void EnhancingAStatQueuesItAndFinishingItNowRaisesTheLevelShown()
    {
        Online("Enhancement");
        EnhancementScene();
        // The MP5's damage with no level shows 18 on the damage tab; after level 1 finishes, it
        // reads 20.
        Assert.Equal("18", tabs[0].attributePoint.text);

        menu.Enhance();

        Assert.Equal(new Dictionary<string, string> { { "40", "0" }, { "41", "0" }, { "52", "0" } }, LastRequest("EnhanceItem"));
        // The reply replaces the whole enhancement record. The MP5's damage is now queued, so only
        // the first item row shows the enhancing icon.
        Reply("EnhanceItemCallback", new Dictionary<string, string> { { "0", "0" }, { "15", "45" }, { "11", Enhancement("[]", Enhancing(0, EnhanceType.ENHANCE_DAMAGE)) } });

        Assert.Equal("45", header.goldText.text);
        Assert.True(itemRows[0].enhancingNotificationIcon.gameObject.activeSelf);
        Assert.False(itemRows[1].enhancingNotificationIcon.gameObject.activeSelf);

        // Finishing now is paid in gold: the reply takes it from 45 to 44. The returned record has
        // damage level 1 and an empty queue.
        menu.FinishNow();

        Assert.Equal("0", LastRequest("FinishEnhanceItem")["52"]);
        Reply("FinishEnhanceItemCallback", new Dictionary<string, string> { { "0", "0" }, { "15", "44" }, { "11", Enhancement("[{\"id\":0,\"damage_level\":1}]") } });

        // The first level marker lights, the second stays off, and the success effect is shown.
        Assert.Equal("20", tabs[0].attributePoint.text);
        Assert.True(tabs[0].upgradedLevel[0].gameObject.activeSelf);
        Assert.False(tabs[0].upgradedLevel[1].gameObject.activeSelf);
        Assert.False(itemRows[0].enhancingNotificationIcon.gameObject.activeSelf);
        Assert.True(menu.enhanceSuccessEffect.activeSelf);
    }

    [Fact]
    public void AnEnhancementIsPricedAtTheWeaponsLevelAlsoWhenNoneIsUnderWay()
    {
        Online("Enhancement");
        cache.PLAYER.dollar = 7;
        // The MP5's damage is at level 1, whose next step costs 10 gold; nothing is being enhanced.
        cache.ENHANCEMENT = new ENHANCEMENT { medic = "[{\"id\":0,\"damage_level\":1}]" };
        // InitEnhancement is called again so the controller reads the replaced record before the
        // scene is built.
        DataCache.enhancementController.InitEnhancement();
        EnhancementScene();

        menu.Enhance();

        Assert.Empty(server.CallsOf("ShopHub", "EnhanceItem"));
        Assert.Equal("You do not have enough gold.", dialog.message.text);
    }

    [Theory]
    [InlineData(EnhanceType.ENHANCE_DAMAGE, 1, 50, "This weapon is already being enhanced.")]
    [InlineData(EnhanceType.ENHANCE_AMMO, 4, 50, "You can enhance at most four weapons at a time.")]
    [InlineData(EnhanceType.ENHANCE_AMMO, 3, 4, "You do not have enough gold.")]
    public void AnEnhancementThatCannotStartIsNotSent(EnhanceType tab, int queued, int gold, string message)
    {
        Online("Enhancement");
        cache.PLAYER.dollar = gold;
        // The queue holds the damage of weapons 0 (the MP5) and up; the MP5's ammo costs 5 gold.
        cache.ENHANCEMENT = JsonConvert.DeserializeObject<ENHANCEMENT>(Enhancement("[]", Array.ConvertAll(Enumerable.Range(0, queued).ToArray(), i => Enhancing(i, EnhanceType.ENHANCE_DAMAGE))));
        DataCache.enhancementController.InitEnhancement();
        EnhancementScene();

        // The tab is switched before Enhance, so the ammo cases check the MP5's ammo rather than
        // its damage.
        menu.SelectEnhanceTab((int)tab);
        menu.Enhance();

        Assert.Empty(server.CallsOf("ShopHub", "EnhanceItem"));
        Assert.Equal(message, dialog.message.text);
    }

    [Theory]
    [InlineData(false, 50, "This enhancement has already finished.")]
    [InlineData(true, 0, "You do not have enough gold.")]
    public void AnEnhancementThatCannotBeFinishedNowIsNotSent(bool enhancing, int gold, string message)
    {
        Online("Enhancement");
        cache.PLAYER.dollar = gold;
        // One case queues the MP5's damage and gives no gold. The other queues nothing, so there
        // is no enhancement to finish.
        cache.ENHANCEMENT = JsonConvert.DeserializeObject<ENHANCEMENT>(enhancing ? Enhancement("[]", Enhancing(0, EnhanceType.ENHANCE_DAMAGE)) : Enhancement("[]"));
        DataCache.enhancementController.InitEnhancement();
        EnhancementScene();

        menu.FinishNow();

        Assert.Empty(server.CallsOf("ShopHub", "FinishEnhanceItem"));
        Assert.Equal(message, dialog.message.text);
    }

    [Fact]
    public void AnEnhancementWhoseTimeRanOutIsAskedForOnTheNextSceneAndItsLevelShown()
    {
        // The game starts in MainMenu, and the Enhancement scene is loaded below. The call counts
        // after each load show that the time check happens when that scene loads.
        Online("MainMenu");
        // The MP5's damage level 1 takes 60 s.
        cache.ENHANCEMENT = JsonConvert.DeserializeObject<ENHANCEMENT>(Enhancement("[]", Enhancing(0, EnhanceType.ENHANCE_DAMAGE, 50)));
        DataCache.enhancementController.InitEnhancement();
        SceneManager.LoadScene("Enhancement");
        EngineHost.Frame();
        // Started 50 s ago, 10 s short of the 60 s it takes, so loading the scene asks nothing.
        Assert.Empty(server.CallsOf("ShopHub", "UpdateEnhancingItem"));

        // Moving the clock 20 s on puts the start 70 s back, past the 60 s. Loading the scene
        // again then sends one UpdateEnhancingItem.
        TimeUtils.Setup(Now + 20);
        SceneManager.LoadScene("Enhancement");
        EngineHost.Frame();
        Assert.Single(server.CallsOf("ShopHub", "UpdateEnhancingItem"));

        // The enhancing icon still shows until the server's reply with level 1 replaces the
        // record.
        EnhancementScene();
        Assert.True(itemRows[0].enhancingNotificationIcon.gameObject.activeSelf);
        Reply("UpdateEnhancingItemCallback", new Dictionary<string, string> { { "0", "0" }, { "11", Enhancement("[{\"id\":0,\"damage_level\":1}]") } });

        Assert.Equal("20", tabs[0].attributePoint.text);
        Assert.False(itemRows[0].enhancingNotificationIcon.gameObject.activeSelf);
    }
    #endregion

    #region In-app purchase
    /// <summary>
    /// Builds the billing screen. The achievement record is reset so the charged total starts
    /// empty, and OpenIABTest is placed in the scene. Three frames run before the menu is returned.
    /// </summary>
    PurchaseMenu PurchaseScene()
    {
        Online("PurchaseMenu");
        cache.ACHIEVEMENT = new ACHIEVEMENT();
        InScene<_HeaderMenu_Mapping>(Fill);
        header = InScene<HeaderMenu>(Fill);
        InScene<OpenIABTest>();
        PurchaseMenu purchaseMenu = InScene<PurchaseMenu>(m => m.purchaseNoticeDialog = InScene<UserInfoDialog>(d => d.dialogModule = dialog));
        EngineHost.Run(3);
        return purchaseMenu;
    }

    [Fact]
    public void AnUnpaidPackShowsTheFailureAndReachesNoServer()
    {
        PurchaseMenu purchaseMenu = PurchaseScene();

        // Without ApproveNextPurchaseForTest the billing purchase fails, so nothing is sent and
        // the gold stays at the seeded 50.
        purchaseMenu.BuyPack(OpenIABTest.GOLD_PACK_1);
        EngineHost.Frame();

        Assert.Equal("Purchase failed.", dialog.message.text);
        Assert.Empty(server.CallsOf("ShopHub", "PurchaseIAP"));
        Assert.Equal("50", header.goldText.text);
    }

    [Fact]
    public void APaidPackIsSentToTheServerWhoseReplyCreditsTheGoldAndSetsTheChargedTotal()
    {
        PurchaseMenu purchaseMenu = PurchaseScene();
        // The approval is set before BuyPack, so the next billing purchase succeeds and its data
        // is sent to the server.
        OnePF.OpenIAB.ApproveNextPurchaseForTest();

        purchaseMenu.BuyPack(OpenIABTest.GOLD_PACK_1);
        EngineHost.Frame();

        Dictionary<string, string> request = LastRequest("PurchaseIAP");
        // The purchase data travels as a JSON string inside one request value, so it is parsed a
        // second time to reach the Sku.
        Assert.Equal("goldpack1", JsonConvert.DeserializeObject<Dictionary<string, string>>(request["60"])["Sku"]);
        // The gold of 150 and the charged total of 59.98 both come from this reply; the
        // achievement controller then reports that total.
        Reply("PurchaseIAPCallback", new Dictionary<string, string> { { "0", "0" }, { "14", "5000" }, { "15", "150" }, { "61", "59.98" } });

        Assert.Equal("150", header.goldText.text);
        Assert.Equal(59.98, DataCache.achievementController.GetAchievementMoneyProgress());
        Assert.Equal("Purchase successful.", dialog.message.text);
    }
    #endregion
}
