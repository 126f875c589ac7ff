/*
 * Tests messaging in the menus against the in-process game server: listing, reading, deleting and
 * claiming mail, opening chests, world chat, system notices and quick commands in battle.
 * MenuServerTest loads a scene, connects a game manager, and Fill gives each screen's inspector
 * fields objects before it wakes. Tests then press buttons, read the sealed requests with
 * LastRequest and push replies with Reply, which also runs a frame. State carried between steps
 * lives in static places such as DataCache, HeaderMenu.Instance and the chat hub's message list.
 */
using System.Collections.Generic;
using BestHTTP.SignalR;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A menu scene with the game manager connected to the in-process game server, as after the log-in.
/// </summary>
public abstract class MenuServerTest : GameTest
{
    /// <summary>
    /// Set by Online; null until a test calls it.
    /// </summary>
    protected GameServerStandIn server;

    protected void Online(string scene)
    {
        // The frame after LoadScene lets the load take effect before the game manager is built;
        // objects made before it would belong to the scene being left.
        SceneManager.LoadScene(scene);
        EngineHost.Frame();
        server = ConnectToServer();
    }

    protected static T Ui<T>(string name = null) where T : Component
    {
        // Each UI object gets a RectTransform when it is created, since Graphic.rectTransform is
        // null without one.
        return new GameObject(name ?? typeof(T).Name, typeof(RectTransform)).AddComponent<T>();
    }

    /// <summary>Gives every empty Text, Image and GameObject inspector field of a screen its own object (panels start hidden).</summary>
    protected static void Fill(object screen)
    {
        foreach (var field in screen.GetType().GetFields())
        {
            // Fields the test has already set keep their objects, so Fill can run before or after
            // a test's own assignments.
            if (field.GetValue(screen) != null) continue;
            // Only fields whose type is exactly Text, Image or GameObject are filled, not
            // subclasses.
            if (field.FieldType == typeof(Text)) field.SetValue(screen, Ui<Text>(field.Name));
            else if (field.FieldType == typeof(Image)) field.SetValue(screen, Ui<Image>(field.Name));
            else if (field.FieldType == typeof(GameObject))
            {
                var panel = new GameObject(field.Name);
                // Panels start inactive, as a closed panel would in a scene.
                panel.SetActive(false);
                field.SetValue(screen, panel);
            }
        }
    }

    protected static string Enc(object value)
    {
        // Seals with the client's own encryption, so the client can decrypt the reply as it would
        // one from the server.
        return GameManager.Instance.dataEncryption.Encrypt(JsonConvert.SerializeObject(value));
    }

    /// <summary>The decrypted argument of the last call of that hub method.</summary>
    protected Dictionary<string, string> LastRequest(string hub, string method)
    {
        var calls = server.CallsOf(hub, method);
        Assert.NotEmpty(calls);
        // LastRequest needs at least one call; the first argument of the last call is the sealed
        // JSON, which decrypts to a dictionary of string keys and values.
        string json = GameManager.Instance.dataEncryption.Decrypt(calls[calls.Count - 1].Arguments[0].ToString());
        return JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
    }

    protected void Reply(string hub, string method, object arg)
    {
        // A false return from Send fails the test; the frame that follows lets the menus act on
        // the reply before the test checks them.
        Assert.True(server.Send(hub, method, arg));
        EngineHost.Frame();
    }
}

public class MessageTests : MenuServerTest
{
    MailMenu mailMenu;
    MailRow[] rows;
    MainMenu mainMenu;

    /// <summary>
    /// Every mail comes from GM at the same time, and its subject and text are made from its id, so
    /// rows can be matched by text such as "Subject 7".
    /// </summary>
    static MAIL Mail(long id, int isRead = 0, int type = 0, string data = null)
    {
        return new MAIL { id = id, subject = "Subject " + id, message = "Text " + id, sender = "GM", sender_type = 1, sent_time = 1700000000, is_read = isRead, mail_type = type, data = data };
    }

    void MailScreen()
    {
        mainMenu = InScene<MainMenu>(Fill);
        // Three rows, so that a row left over after a delete shows as hidden.
        rows = new MailRow[3];
        for (int i = 0; i < rows.Length; i++) rows[i] = InScene<MailRow>(Fill);
        mailMenu = InScene<MailMenu>(m =>
        {
            Fill(m);
            m.mailRowList = rows;
            // Five star objects, matching the five stars checked after a chest is opened.
            m.starList = new[] { new GameObject(), new GameObject(), new GameObject(), new GameObject(), new GameObject() };
        });
        InScene<MessageMenu>(m => m.mailMenu = mailMenu);
    }

    void SendMail(params MAIL[] mails)
    {
        // The mails go in as a JSON array under key 12, sealed.
        Reply("ChatHub", "GetMailDataCallback", Enc(new Dictionary<string, string> { { "12", JsonConvert.SerializeObject(mails) } }));
    }

    [Theory]
    [InlineData("MainMenu")]
    [InlineData("Lobby")]
    [InlineData("WaitingRoom")]
    public void MailFromTheServerIsListedAndReadingOrDeletingOneLowersTheScenesUnreadBadge(string scene)
    {
        Online(scene);
        // Set so that the mail screen asks the server for mail when it wakes; the test checks for
        // exactly one GetMailData call.
        DataCache.isNeedRefreshMail = true;
        var menus = new Dictionary<string, (Image frame, Text number)>();
        var lobby = InScene<RoomMenu>(Fill);
        var room = InScene<WaitingRoomMenu>(Fill);
        MailScreen();
        // Each scene's badge (frame and number) is collected, so only the badge of the loaded
        // scene is expected to change.
        menus["MainMenu"] = (mainMenu.mailNotificationFrame, mainMenu.mailNotificationUnreadNumber);
        menus["Lobby"] = (lobby.mailNotificationFrame, lobby.mailNotificationUnreadNumber);
        menus["WaitingRoom"] = (room.mailNotificationFrame, room.mailNotificationUnreadNumber);
        var badge = menus[scene];
        EngineHost.Frame();
        Assert.Single(server.CallsOf("ChatHub", "GetMailData"));

        // Two of the three mails are unread, so the badge and the inner count show 2.
        SendMail(Mail(7), Mail(8), Mail(9, isRead: 1));
        Assert.Equal(new[] { "Subject 7", "Subject 8", "Subject 9" }, System.Array.ConvertAll(rows, r => r.subject.text));
        Assert.True(badge.frame.gameObject.activeSelf);
        Assert.Equal("2", badge.number.text);
        Assert.Equal("2", mailMenu.mailUnreadInnerNumber.text);
        foreach (var other in menus) if (other.Key != scene) Assert.True(string.IsNullOrEmpty(other.Value.number.text));

        // Reading mail 8 sends its id under key 68, shows its text and lowers the count to 1.
        rows[1].ReadMail();
        Assert.Equal("8", LastRequest("ChatHub", "ReadMail")["68"]);
        Assert.Equal("Text 8", mailMenu.message.text);
        Assert.Equal("1", badge.number.text);
        Assert.False(DataCache.IsNeedReloadMail());

        // Deleting the first row moves the list up: the rows show 8 and 9, the third row hides,
        // and the badge hides because mail 9 was already read.
        rows[0].DeleteMail();
        Assert.Equal("7", LastRequest("ChatHub", "DeleteMail")["68"]);
        Assert.Equal(new[] { "Subject 8", "Subject 9" }, new[] { rows[0].subject.text, rows[1].subject.text });
        Assert.False(rows[2].gameObject.activeSelf);
        Assert.False(badge.frame.gameObject.activeSelf);
    }

    /// <summary>The waiting room with its notice dialog, header and message menu labels, where the mail can be claimed.</summary>
    WaitingRoomNoticeDialog RoomWithHeader()
    {
        Online("WaitingRoom");
        DataLoader.LoadData();
        var cache = GameManager.Instance.signalR.dataCache;
        // The player starts with 5 gold (dollar) and 10 silver; the claim reply raises the gold to
        // 105, and the refusal test expects it to stay at 5.
        cache.PLAYER = new PLAYER { player_name = "Me", dollar = 5, coin = 10 };
        cache.SOLDIER = new SOLDIER();
        cache.INVENTORY = new INVENTORY { medic = "[0]" };
        DataCache.inventoryController.InitInventory();
        var dialog = InScene<WaitingRoomNoticeDialog>(d => d.dialogModule = InScene<DialogModule>(Fill));
        InScene<WaitingRoomMenu>(m => { Fill(m); m.noticeDialog = dialog; });
        InScene<HeaderMenu>(h => { Fill(h); h.swatRankSprite = h.terroristRankSprite = new Sprite[10]; });
        InScene<MessageMenuLanguageMap>(Fill);
        MailScreen();
        EngineHost.Frame();
        return dialog;
    }

    /// <summary>Opens a reward mail of 100 gold, with two other reward slots on the mail panel.</summary>
    List<Image> OpenRewardMail()
    {
        var slots = new List<Image>();
        for (int i = 0; i < 3; i++)
        {
            slots.Add(Ui<Image>());
            // Each slot gets its own parent, because an unused slot is hidden through its parent
            // object.
            slots[i].transform.SetParent(new GameObject("slot").transform);
        }
        mailMenu.imgItemList = slots;
        mailMenu.numberList = new List<Text> { Ui<Text>(), Ui<Text>(), Ui<Text>() };
        mailMenu.rewardSpriteList = InScene<RewardSpriteList>(r => r.gold = Sprites(1)[0]);
        // Mail 7 is a reward mail whose data lists one gold reward of 100; mail 8 is plain, so
        // only the first of the three slots is used.
        SendMail(Mail(7, type: (int)MailType.REWARD, data: "[{\"type\":" + (int)RewardType.GOLD + ",\"number\":100}]"), Mail(8));
        rows[0].ReadMail();
        return slots;
    }

    [Fact]
    public void ClaimingAMailRewardUpdatesTheMoneyInTheHeaderAndRemovesTheMail()
    {
        var dialog = RoomWithHeader();
        var slots = OpenRewardMail();
        Assert.Equal("100", mailMenu.numberList[0].text);
        Assert.Same(mailMenu.rewardSpriteList.gold, slots[0].sprite);
        Assert.False(slots[1].transform.parent.gameObject.activeSelf);
        mailMenu.ClaimRewardMail();
        Assert.Equal("7", LastRequest("ChatHub", "ClaimReward")["68"]);

        // This reply is plain JSON, not sealed with Enc.
        Reply("ChatHub", "ClaimRewardCallback", JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            { "0", "0" },
            { "2", JsonConvert.SerializeObject(new PLAYER { player_name = "Me", dollar = 105, coin = 10 }) },
            { "3", JsonConvert.SerializeObject(new SOLDIER()) },
            { "4", JsonConvert.SerializeObject(new INVENTORY { medic = "[0]" }) },
        }));

        // The header's gold follows the dollar value of the player in the reply.
        Assert.Equal("105", HeaderMenu.Instance.goldText.text);
        Assert.Equal("Subject 8", rows[0].subject.text);
        Assert.False(rows[1].gameObject.activeSelf);
        Assert.Equal("You received the mail reward.", dialog.dialogModule.message.text);
    }

    [Theory]
    [InlineData("{\"0\":\"8\"}", "NOT_ENOUGH_DOLLAR")]
    [InlineData("no json", "Could not receive the mail reward.")]
    public void ARefusedOrUnreadableClaimKeepsTheMailAndTheMoney(string reply, string shown)
    {
        var dialog = RoomWithHeader();
        OpenRewardMail();
        mailMenu.ClaimRewardMail();

        Reply("ChatHub", "ClaimRewardCallback", reply);

        // Both mails remain, and the gold stays at 5.
        Assert.Equal(2, GameManager.Instance.signalR.dataCache.mailList.Count);
        Assert.Equal(5, GameManager.Instance.signalR.dataCache.PLAYER.dollar);
        // shown is looked up as a key of the response table and used as literal text when it is
        // not a key.
        string expected = DataLoader.responseMessage.TryGetValue(shown, out string text) ? text : shown;
        Assert.Equal(expected, dialog.dialogModule.message.text);
    }

    [Fact]
    public void OpeningAChestMailRevealsTheWeaponAndAddsItToTheInventory()
    {
        RoomWithHeader();
        // Three medic gun sprites, so weapon 1 revealed from the chest has a sprite.
        InScene<GunSpriteList>(g => g.medic = new Sprite[3]);
        mailMenu.skeAnim = new GameObject().AddComponent<Spine.Unity.SkeletonAnimation>();
        // The chest mail's data holds the chest type under key 69.
        SendMail(Mail(7, type: (int)MailType.CHEST, data: "{\"69\":" + (int)ChestType.GOLD + "}"));
        rows[0].ReadMail();
        Assert.True(mailMenu.chest.activeSelf);
        Assert.Equal("gold idle", mailMenu.skeAnim.state.GetCurrent(0).AnimationName);

        mailMenu.OpenChestReward();
        Assert.Equal("7", LastRequest("ChatHub", "OpenChest")["68"]);
        // The inventory in the reply adds medic weapon 1 to the weapon 0 the player already had.
        Reply("ChatHub", "OpenChestCallback", JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            { "0", "0" }, { "4", JsonConvert.SerializeObject(new INVENTORY { medic = "[0,1]" }) }, { "40", "1" }, { "41", "0" },
        }));

        // The reveal follows the chest animation, so frames run until the receive panel shows, up
        // to 200.
        Assert.True(EngineHost.RunUntil(() => mailMenu.panelReceive.activeSelf, 200));
        Assert.False(mailMenu.chest.activeSelf);
        // The reply has no name or ammo in it, so the name, ammo and two lit stars come from the
        // game data loaded in RoomWithHeader.
        Assert.Equal("UMP45", mailMenu.txtNameReceive.text);
        Assert.Equal("30/120", mailMenu.txtAmmo.text);
        Assert.Equal(new[] { true, true, false, false, false }, System.Array.ConvertAll(mailMenu.starList, s => s.activeSelf));
        Assert.True(DataCache.inventoryController.HaveWeapon(WeaponCategory.GUN_MEDIC, 1));
        Assert.Empty(GameManager.Instance.signalR.dataCache.mailList);
        // The opened chest was the only mail, so the waiting room's badge hides.
        Assert.False(WaitingRoomMenu.Instance.mailNotificationFrame.gameObject.activeSelf);
    }

    /// <summary>
    /// Separate 1x1 sprites, so Assert.Same can tell which one a row shows.
    /// </summary>
    static Sprite[] Sprites(int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
        return sprites;
    }

    ChatDialog chat;
    ChatRow[] chatRows;

    void ChatScreen()
    {
        Online("MainMenu");
        DataLoader.LoadData();
        ProfileManager.userProfile = null;
        // The profile is cleared and created again under a test name, so the player's own chat
        // lines carry the name Me.
        ProfileManager.Init("message-test", "pw");
        ProfileManager.userProfile.userName.Set("Me");
        // With COMMANDO selected, 12000 commando experience gives rank 2, which shows in the sent
        // arguments and as swatRank[2] for the SWAT side.
        GameManager.Instance.signalR.dataCache.SOLDIER = new SOLDIER { commando_exp = 12000 };
        CharacterSelector.selectedSoldierClass = SoldierClass.COMMANDO;
        CharacterSelector.selectedCharacterSide = SoldierTeam.SWAT;
        mainMenu = InScene<MainMenu>(Fill);
        chatRows = new ChatRow[3];
        for (int i = 0; i < chatRows.Length; i++) chatRows[i] = InScene<ChatRow>(Fill);
        chat = InScene<ChatDialog>(c =>
        {
            c.chatDialog = new GameObject("dialog", typeof(RectTransform)).GetComponent<RectTransform>();
            c.chatDialog.gameObject.SetActive(false);
            c.chatInput = Ui<InputField>();
            c.chatRowList = chatRows;
            c.swatAvatar = Sprites(4);
            c.terroristAvatar = Sprites(4);
            c.swatRank = Sprites(5);
            c.terroristRank = Sprites(5);
            c.noChatSprite = Sprites(1)[0];
            c.haveNewChatSprite = Sprites(1)[0];
        });
        InScene<MessageMenu>(m => m.chatDialog = chat);
        EngineHost.Frame();
    }

    [Fact]
    public void APlayersChatLineGoesToTheServerAndALineFromTheServerShowsWithItsSideAndTime()
    {
        // The clock is set to the real time, so the time printed for a received line is within
        // minutes of DateTime.Now.
        TimeUtils.Setup((int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        ChatScreen();
        chat.chatInput.text = "  hello  ";
        chat.SendChatOnClick();

        var call = server.CallsOf("ChatHub", "ChatWorld")[0];
        // The spaces around "hello" are trimmed before it is sent.
        Assert.Equal(new object[] { "hello", (int)SoldierClass.COMMANDO, 2, 0 }, call.Arguments);
        Assert.Equal("", chat.chatInput.text);
        Assert.Equal("Me", chatRows[0].userName.text);
        Assert.Same(chat.swatRank[2], chatRows[0].soldierRank.sprite);

        // The server's line is plain JSON; the test expects the terrorist avatar at index 1 and
        // the rank sprite at index 3.
        Reply("ChatHub", "UpdateChatWorldCallback", "{\"n\":\"Foe\",\"m\":\"hi\",\"s\":1,\"r\":3,\"t\":1}");

        Assert.Equal(new[] { "Foe", "hi" }, new[] { chatRows[1].userName.text, chatRows[1].chatMessage.text });
        Assert.Same(chat.terroristAvatar[1], chatRows[1].soldierAvatar.sprite);
        Assert.Same(chat.terroristRank[3], chatRows[1].soldierRank.sprite);
        var received = System.DateTime.ParseExact(chatRows[1].timeReceive.text, TimeUtils.GetDateTimeFormat(), null);
        Assert.InRange((System.DateTime.Now - received).TotalMinutes, -1, 2);
        // The player's own line and another player's line get different name colours.
        Assert.NotEqual(chatRows[0].userName.color, chatRows[1].userName.color);
        Assert.False(chatRows[2].gameObject.activeSelf);
        // The dialog is closed: the chat button shows that a line came in.
        Assert.Same(chat.haveNewChatSprite, mainMenu.chatImage.sprite);
    }

    [Fact]
    public void ABlankLineIsNotSentButTheInputIsCleared()
    {
        ChatScreen();
        chat.chatInput.text = "   ";
        chat.SendChatOnClick();

        Assert.Empty(server.CallsOf("ChatHub", "ChatWorld"));
        Assert.Empty(GameManager.Instance.signalR.chatHub.chatMessageList);
        Assert.Equal("", chat.chatInput.text);
    }

    [Fact]
    public void OpeningTheChatClearsItsNewLineMarkWhichALineWhileOpenDoesNotSet()
    {
        ChatScreen();
        // A line that arrives while the dialog is closed sets the new-chat mark on the main menu's
        // chat button.
        Reply("ChatHub", "UpdateChatWorldCallback", "{\"n\":\"Foe\",\"m\":\"hi\"}");
        Assert.Same(chat.haveNewChatSprite, mainMenu.chatImage.sprite);
        chat.OpenChatDialog();
        Assert.Same(chat.noChatSprite, mainMenu.chatImage.sprite);

        // With the dialog open, a new line shows but leaves the mark off.
        Reply("ChatHub", "UpdateChatWorldCallback", "{\"n\":\"Foe\",\"m\":\"again\"}");
        Assert.Equal("again", chatRows[1].chatMessage.text);
        Assert.Same(chat.noChatSprite, mainMenu.chatImage.sprite);
        Assert.False(GameManager.Instance.signalR.chatHub.haveNewChat);

        chat.CloseChatDialog();
        // Closing takes several frames, up to 100.
        Assert.True(EngineHost.RunUntil(() => !chat.chatDialog.gameObject.activeSelf, 100));
    }

    [Fact]
    public void TheChatKeepsTheLast50Lines()
    {
        ChatScreen();
        for (int i = 1; i <= 51; i++)
        {
            server.Send("ChatHub", "UpdateChatWorldCallback", "{\"n\":\"Foe\",\"m\":\"line " + i + "\"}");
        }
        EngineHost.Frame();

        var lines = GameManager.Instance.signalR.chatHub.chatMessageList;
        Assert.Equal(50, lines.Count);
        Assert.Equal("line 2", chatRows[0].chatMessage.text);
    }

    [Fact]
    public void SystemNoticesFromTheServerAreListedAndOneCanBeSelected()
    {
        Online("MainMenu");
        int now = TimeUtils.GetCurrentTimeInSecond();
        var noticeRows = new SystemNoticeRow[3];
        for (int i = 0; i < 3; i++) noticeRows[i] = InScene<SystemNoticeRow>(r => { Fill(r); r.background = Ui<Button>(); });
        var menu = InScene<SystemNoticeMenu>(m => { Fill(m); m.systemNoticeRowList = noticeRows; });
        InScene<MessageMenu>(m => m.systemNoticeMenu = menu);
        EngineHost.Frame();

        // "Now" runs from a minute ago to an hour from now and is marked hot; "Past" ended an hour
        // ago.
        Reply("ChatHub", "GetSystemNotificationCallback", JsonConvert.SerializeObject(new[]
        {
            new SYSTEM_NOTICE { title = "Now", message = "On now", start_time = now - 60, end_time = now + 3600 },
            new SYSTEM_NOTICE { title = "Past", message = "Over", start_time = now - 7200, end_time = now - 3600 },
        }));

        Assert.Equal(new[] { "Now", "Past" }, new[] { noticeRows[0].title.text, noticeRows[1].title.text });
        Assert.True(noticeRows[0].hot.gameObject.activeSelf);
        Assert.False(noticeRows[1].hot.gameObject.activeSelf);
        Assert.False(noticeRows[2].gameObject.activeSelf);
        // Without a selection, the first notice's message is shown.
        Assert.Equal("On now", menu.noticeMessage.text);

        noticeRows[1].SelectNotice();
        Assert.Equal("Over", menu.noticeMessage.text);
        // The selected notice's button stops being interactable, and the other stays usable.
        Assert.False(noticeRows[1].background.interactable);
        Assert.True(noticeRows[0].background.interactable);
    }

    [Fact]
    public void AQuickCommandInBattleGoesToTheRoomAndTheRoomsLinesFadeAfterFiveSeconds()
    {
        Online("Map");
        GameManager.playMode = PlayMode.ONLINE;
        ProfileManager.userProfile = null;
        ProfileManager.Init("message-test", "pw");
        GameManager.Instance.signalR.dataCache.PLAYER = new PLAYER { player_name = "Me" };
        // The cached waiting room's name is the room that quick commands go to.
        RoomHub.cachedWaitingRoom = new WaitingRoom { name = "room1" };
        var words = InScene<MapLanguageMapping>(m => { Fill(m); m.gotItlabel = new Text[0]; });
        var lines = new ChatHistoryRow[3];
        for (int i = 0; i < 3; i++) lines[i] = InScene<ChatHistoryRow>(r => { Fill(r); r.emoticonSprites = Sprites(2); });
        var panel = InScene<ChatPanel>(p => { Fill(p); p.chatHistoryRow = lines; });
        var bottom = InScene<ChatInstructionButton>(b => { b.chatPanel = panel; b.chatID = 3; });
        EngineHost.Frame();

        panel.ChatOnClick();
        bottom.OnClick();
        // ChatInstructionRoom gets the button's command id 3 and the room name.
        Assert.Equal(new object[] { 3, "room1" }, server.CallsOf("ChatHub", "ChatInstructionRoom")[0].Arguments);
        Assert.False(panel.chatPanel.activeSelf);
        // The player's own command shows at once, as the mapped bottom label text.
        Assert.Equal(new[] { "Me", words.dataLanguage.bottomLabel }, new[] { lines[0].userName.text, lines[0].chatMessage.text });

        // The m of an emoticon line selects the sprite: "1" picks the second of emoticonSprites.
        Reply("ChatHub", "ChatEmoticonRoomCallback", "{\"n\":\"Foe\",\"m\":\"1\"}");
        Assert.Equal("Foe", lines[1].userName.text);
        Assert.Same(lines[1].emoticonSprites[1], lines[1].emoticon.sprite);
        Assert.True(lines[1].emoticon.gameObject.activeSelf);

        // timeSinceLevelLoad is read before the wait, so the check shows the first line fades only
        // after at least 5 seconds of game time; up to 400 frames are allowed.
        float shown = Time.timeSinceLevelLoad;
        Assert.True(EngineHost.RunUntil(() => !lines[0].gameObject.activeSelf, 400));
        Assert.True(Time.timeSinceLevelLoad - shown >= 5);
    }
}
