/*
 * Drives the log-in flow against two in-process servers: an HTTP listener on the loopback that
 * plays the account API, and the game's SignalR server object, which plays the proxy and game
 * hubs. Each test goes through Splash to the Login scene, builds that scene's objects, picks a
 * region in the chooser and feeds the proxy's reply. It then checks what the account API received,
 * which calls the game server recorded, which dialog and message show, and which scene loads.
 * EngineHost.RunUntil pumps frames where only engine time matters; Until is used where HTTP
 * replies arrive on the listener's thread in real time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using com.dev.util;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LoginTests : GameTest, IDisposable
{
    const string Password = "game-password";
    const string Salt = "game-salt";

    /// <summary>A server on the loopback: answers each request with answer(path, body), and a .png path with image.</summary>
    internal sealed class LoopbackServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string Url;
        readonly List<string> requests = new List<string>();
        /// <summary>
        /// The serving thread appends while a test reads, so the getter returns a copy taken under
        /// the same lock.
        /// </summary>
        public List<string> Requests { get { lock (requests) return new List<string>(requests); } }
        /// <summary>
        /// Every path gets 404 with an empty body until a test assigns its own answer.
        /// </summary>
        public Func<string, string, (int status, string body)> answer = (path, body) => (404, "");
        /// <summary>
        /// Bytes sent as the body for any path ending in .png.
        /// </summary>
        public byte[] image;

        public LoopbackServer()
        {
            // Binding a TCP listener to port 0 makes the system pick a free port, which is then
            // released and handed to the HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            Start();
        }

        /// <summary>
        /// Stop followed by Start brings the listener back; the timeout test does this, and each
        /// Start begins a new serving thread.
        /// </summary>
        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop() { listener.Stop(); }

        /// <summary>
        /// Handles one request at a time on its own thread, until the listener stops.
        /// </summary>
        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once the listener is stopped or closed, which ends this
                // thread.
                try { context = listener.GetContext(); } catch { return; }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                string path = context.Request.Url.PathAndQuery;
                // Each entry is the path, one space, then the body; the guest test splits an entry
                // at its first space to get the body back.
                lock (requests) { requests.Add(path + " " + body); }
                // A .png path bypasses answer: status 200, and the null reply makes the next line
                // pick image as the body.
                var (status, reply) = path.EndsWith(".png") ? (200, null) : answer(path, body);
                byte[] data = reply == null ? image : Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }

        public void Dispose() { listener.Close(); }
    }

    /// <summary>Runs frames until done, for as long as real time allows (HTTP replies arrive on their own).</summary>
    internal static bool Until(Func<bool> done, int seconds = 10)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            EngineHost.Frame();
            Thread.Sleep(1);
        }
        return true;
    }

    /// <summary>
    /// One listener per test; it is created with the test instance and closed in Dispose.
    /// </summary>
    readonly LoopbackServer api = new LoopbackServer();
    /// <summary>
    /// Uses the same password and salt that the game manager receives, so a test can read sealed
    /// requests and seal replies the way the game's server would.
    /// </summary>
    readonly SecurityHelper.DataEncryption server = new SecurityHelper.DataEncryption(Password, Salt);
    LoginDialog dialog;
    LoginMenu menu;
    ChooseRegionMenu chooser;

    /// <summary>
    /// This class lists IDisposable again, so xUnit's Dispose call maps to this method, which hides
    /// GameTest.Dispose; it closes the listener first and then runs the base cleanup.
    /// </summary>
    public new void Dispose()
    {
        api.Dispose();
        base.Dispose();
    }

    /// <summary>
    /// The Login scene's objects: the game manager with its settings, the log-in screen, its notice dialog and its
    /// region chooser (closed), whose two regions have the in-process server as proxy; the first is recommended.
    /// </summary>
    void BuildLoginScene()
    {
        InScene<GameManager>(g => { g.password = Password; g.saltKey = Salt; });
        var module = InScene<DialogModule>(m =>
        {
            m.dialogPanel = new GameObject("panel");
            m.dialogPanel.SetActive(false);
            m.message = new GameObject("message").AddComponent<Text>();
            m.confirmButton = new GameObject("confirm");
            m.closeButton = new GameObject("close");
        });
        dialog = InScene<LoginDialog>(d => d.dialogModule = module);
        var panel = new GameObject("ChooseRegion");
        // The panel stays inactive, so the chooser's fields are set before it can wake and the
        // chooser starts closed.
        panel.SetActive(false);
        chooser = panel.AddComponent<ChooseRegionMenu>();
        // Both proxy URLs are paths on the loopback server; the guest test recognises the saved
        // region by the europe URL.
        chooser.regions = new[] { new Region { name = "Asia", proxyURL = api.Url + "asia/" }, new Region { name = "Europe", proxyURL = api.Url + "europe/" } };
        chooser.regionToggleList = new[] { new GameObject("asia").AddComponent<Toggle>(), new GameObject("europe").AddComponent<Toggle>() };
        chooser.regionNameList = new[] { new GameObject("asia name").AddComponent<Text>(), new GameObject("europe name").AddComponent<Text>() };
        chooser.recommendedMark = new GameObject("recommended").transform;
        menu = InScene<LoginMenu>(m => { m.loginNoticeDialog = dialog; m.chooseRegionMenu = chooser; });
    }

    /// <summary>
    /// Read again on every use rather than stored, so after EngineHost.Reset it refers to the game
    /// manager of the newly built scene.
    /// </summary>
    static SignalRConnector Link => GameManager.Instance.signalR;

    /// <summary>A start of the game: Splash loads the profile saved on this device (none at first), then the Login scene.</summary>
    void ToLoginScene()
    {
        // userProfile is static; it is cleared so Splash has to load the profile from the test's
        // data folder.
        ProfileManager.userProfile = null;
        new GameObject("Splash").AddComponent<Splash>();
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Login", 120));
        BuildLoginScene();
    }

    /// <summary>
    /// A fresh install: Splash, the Login scene, the chooser's Play on the second region, then the proxy's reply
    /// naming the loopback server (or an empty one: the servers are full).
    /// </summary>
    void StartLogin(bool serverFull = false)
    {
        // The static auto-login flag is turned off, so this start waits for the chooser instead of
        // logging in by itself.
        LoginMenu.isAutoLogin = false;
        ToLoginScene();
        // One frame lets the Login scene's new objects start before the chooser is opened.
        EngineHost.Frame();
        menu.ChooseRegionOnClick();
        // With no region saved yet, the first (recommended) region's toggle is on.
        Assert.True(chooser.regionToggleList[0].isOn);
        PlayRegion(serverFull);
    }

    /// <summary>In the open chooser: Play on the second region, then the proxy's reply.</summary>
    void PlayRegion(bool serverFull = false)
    {
        chooser.RegionOnClick(1);
        chooser.PlayOnClick();
        // The null-conditionals cover frames in which the connector or its proxy connection does
        // not exist yet; the reply is sent only after exactly one GetConnection call is recorded.
        Assert.True(EngineHost.RunUntil(() => Link?.proxyConnection?.Server.CallsOf("ProxyHub", "GetConnection").Count == 1, 10));
        // An empty string is the proxy's answer when the servers are full; otherwise it names the
        // loopback URL, to which the guest log-in then posts.
        Link.proxyConnection.Server.Send("ProxyHub", "GetConnectionStringCallback", serverFull ? "" : api.Url);
    }

    /// <summary>
    /// Builds a GetPlayerData reply: a dictionary of string keys to JSON texts, sealed with the
    /// server's key, or with the given encryption so that a test can make decryption fail. The
    /// player plays TANK, and only the medic inventory holds an item.
    /// </summary>
    string PlayerDataReply(string name, SecurityHelper.DataEncryption sealing = null)
    {
        var player = new Dictionary<string, string>
        {
            ["13"] = "1700000000",
            ["2"] = JsonConvert.SerializeObject(new PLAYER { player_name = name, selected_class = (int)SoldierClass.TANK }),
            ["3"] = "{}",
            ["4"] = JsonConvert.SerializeObject(new INVENTORY { medic = "[1]", assassin = "[]", tank = "[]", commando = "[]", common = "[]" }),
            ["11"] = "{}",
            ["9"] = "{}",
            ["10"] = "{}",
            ["6"] = "[]",
        };
        return (sealing ?? server).Encrypt(JsonConvert.SerializeObject(player));
    }

    /// <summary>
    /// Only the guest log-in path gets a token; every other path gets 404.
    /// </summary>
    static (int, string) GuestLogin(string path, string body) =>
        path == "/api/Account/GuestLogin" ? (200, "{\"access_token\":\"token-1\"}") : (404, "");

    [Fact]
    public void GuestLogsInThroughTheChosenRegionThenMainMenuLoadsAndTheNextStartLogsInBySelf()
    {
        api.answer = GuestLogin;
        StartLogin();

        // Until rather than RunUntil, because the token arrives from the listener thread in real
        // time.
        Assert.True(Until(() => Link.isConnected));
        Assert.False(chooser.gameObject.activeSelf);
        // The account API got the guest's name (none yet) and device, sealed with the game's password.
        string sent = JsonConvert.DeserializeObject<InputModel>(api.Requests[0].Substring(api.Requests[0].IndexOf(' ') + 1)).d;
        // sent was cut from Requests[0] after the first space, which separates path from body; its
        // d field is decrypted with the server's key.
        var guest = JsonConvert.DeserializeObject<GuestLoginModel>(server.Decrypt(sent));
        Assert.Equal("", guest.userName);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, guest.deviceID);
        var gameServer = Link.connection.Server;
        // The access_token from the account API's reply reaches the room hub unchanged.
        Assert.Equal("token-1", gameServer.CallsOf("RoomHub", "SetUserToken")[0].Arguments[0]);
        Assert.Equal((int)AccountType.GUEST, gameServer.CallsOf("PlayerHub", "GetPlayerData")[0].Arguments[1]);

        gameServer.Send("PlayerHub", "GetPlayerDataCallback", PlayerDataReply("Hero"));

        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 10));
        Assert.Equal("Hero", Link.dataCache.PLAYER.player_name);
        Assert.Equal("Hero", (string)ProfileManager.userProfile.userName);
        Assert.Equal(SoldierClass.TANK, CharacterSelector.selectedSoldierClass);
        Assert.Equal(4, gameServer.CallsOf("ServicesHub", "GetRank").Count);

        // The next start asks the saved region's proxy by itself, under the saved name; the chooser shows that region.
        EngineHost.Reset();
        // The proxy URL is static; clearing it shows that the saved region sets it again on the
        // next start, not a value left from the first start.
        GameManager.PRODUCTION_PROXY_URL = null;
        ToLoginScene();
        Assert.True(EngineHost.RunUntil(() => Link?.proxyConnection?.Server.CallsOf("ProxyHub", "GetConnection").Count == 1, 10));
        // GetConnection's first argument is the user name saved by the first log-in.
        Assert.Equal("Hero", Link.proxyConnection.Server.CallsOf("ProxyHub", "GetConnection")[0].Arguments[0]);
        Assert.Equal(api.Url + "europe/", GameManager.PRODUCTION_PROXY_URL);
        menu.ChooseRegionOnClick();
        Assert.True(chooser.regionToggleList[1].isOn);
        Assert.False(chooser.regionToggleList[0].isOn);
    }

    [Fact]
    public void AKickedPlayerLogsInAgainAndMultiplayerJoinsTheLobby()
    {
        api.answer = GuestLogin;
        StartLogin();
        Assert.True(Until(() => Link.isConnected));
        Link.connection.Server.Send("PlayerHub", "GetPlayerDataCallback", PlayerDataReply("Hero"));
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 10));
        // The game hub's kick for a newer log-in of the same account sends the game back to the
        // Login scene.
        Link.connection.Server.Send("GameHub", "KickByNewLoggedPlayer");
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Login", 10));

        // The Login scene was loaded again, so its objects are built again before the chooser is
        // used.
        BuildLoginScene();
        EngineHost.Frame();
        menu.ChooseRegionOnClick();
        PlayRegion();
        // Waits for the connection and for the single GetPlayerData call of this second log-in.
        Assert.True(Until(() => Link.isConnected && Link.connection.Server.CallsOf("PlayerHub", "GetPlayerData").Count == 1));
        Link.connection.Server.Send("PlayerHub", "GetPlayerDataCallback", PlayerDataReply("Hero"));
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 10));
        InScene<MainMenu>().MultiplayerOnClick();

        // The lobby join is checked right after the click, before any frame runs, so the click
        // itself sends it.
        Assert.Single(Link.connection.Server.CallsOf("RoomHub", "JL"));
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Loading", 5));
        InScene<Loading_Mapping>();
        InScene<Loading>(l =>
        {
            l.loading = new[] { new GameObject("layout").AddComponent<Image>() };
            l.tip = new[] { new GameObject("tip").AddComponent<Text>() };
            // The three indicators share one Image, which has a RectTransform.
            l.smallIndicator = l.mediumIndicator = l.largeIndicator = new GameObject("indicator", typeof(RectTransform)).AddComponent<Image>();
        });
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name != "Loading", 10));
        EngineHost.Run(2);
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EmptyProxyReplyShowsServerFullThenTrainingOpensTheOfflineMaps()
    {
        // api.answer keeps its 404 default; with the servers full, the test checks the dialog and
        // that no game connection exists.
        StartLogin(serverFull: true);

        Assert.True(EngineHost.RunUntil(() => dialog.IsDialogOpen(), 10));
        // The expected text is taken from DataLoader's message table under SERVER_FULL.
        Assert.Equal(DataLoader.responseMessage["SERVER_FULL"], dialog.dialogModule.message.text);
        Assert.Equal(DialogAction.STAY, BaseNoticeDialog.action);
        Assert.Null(Link.connection);

        // playMode is static; it is set to ONLINE first, so the OFFLINE check below shows that
        // Training changed it.
        GameManager.playMode = PlayMode.ONLINE;
        menu.TrainingOnClick();

        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "ChooseMapOffline", 2));
        Assert.Equal(PlayMode.OFFLINE, GameManager.playMode);
    }

    [Theory]
    [InlineData(500, "{}", ResponseCode.UNKNOWN_ERROR)]
    [InlineData(200, "{\"token\":\"x\"}", ResponseCode.UNKNOWN_ERROR)]
    [InlineData(0, "", ResponseCode.TIME_OUT)]
    public void FailedSignInShowsTheErrorAndRetriesAsGuest(int status, string body, ResponseCode shown)
    {
        // Status 0: the account API is down at first, so no reply comes.
        bool failed = status == 0;
        // With the listener stopped, the first sign-in gets no reply, and the dialog shows the
        // TIME_OUT message.
        if (status == 0) api.Stop();
        api.answer = (path, request) =>
        {
            if (failed) return GuestLogin(path, request);
            failed = true;
            return (status, body);
        };
        StartLogin();

        Assert.True(Until(() => dialog.IsDialogOpen()));
        // Restarted only after the error shows, so the retry triggered by Confirm can reach it.
        if (status == 0) api.Start();
        Assert.Equal(ServiceResponse.getResponseErrorMessage(shown), dialog.dialogModule.message.text);
        Assert.Equal(DialogAction.LOGIN_GUEST, BaseNoticeDialog.action);
        Assert.Null(Link.connection);

        // With the action LOGIN_GUEST, Confirm closes the dialog and tries the guest log-in again.
        dialog.ConfirmOnClick();

        Assert.False(dialog.IsDialogOpen());
        Assert.True(Until(() => Link.isConnected));
    }

    [Theory]
    [InlineData("", ResponseCode.RESPONSE_NULL, DialogAction.DISCONNECTED)]
    [InlineData("other password", ResponseCode.RESPONSE_NULL, DialogAction.DISCONNECTED)]
    [InlineData("{\"0\":\"5\"}", ResponseCode.VERSION_CODE_MISMATCH, DialogAction.DISCONNECTED)]
    [InlineData("{\"0\":\"1\"}", ResponseCode.UNKNOWN_ERROR, DialogAction.STAY)]
    [InlineData("{\"13\":\"1700000000\"}", ResponseCode.BAD_FORMAT_DATA, DialogAction.DISCONNECTED)]
    public void PlayerDataErrorShowsItsMessageAndStaysOnLogin(string reply, ResponseCode shown, DialogAction action)
    {
        api.answer = GuestLogin;
        StartLogin();
        Assert.True(Until(() => Link.isConnected));

        // An empty reply is sent unsealed, the other password's reply is sealed with a different
        // key, and every other reply is sealed with the server's key.
        string sealedReply = reply == "" ? "" : reply == "other password"
            ? PlayerDataReply("Hero", new SecurityHelper.DataEncryption("another password", Salt))
            : server.Encrypt(reply);
        Link.connection.Server.Send("PlayerHub", "GetPlayerDataCallback", sealedReply);

        Assert.True(EngineHost.RunUntil(() => dialog.IsDialogOpen(), 10));
        Assert.Equal(ServiceResponse.getResponseErrorMessage(shown), dialog.dialogModule.message.text);
        Assert.Equal(action, BaseNoticeDialog.action);
        Assert.Equal("Login", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DroppedConnectionShowsTheDisconnectedDialog()
    {
        api.answer = GuestLogin;
        StartLogin();
        Assert.True(Until(() => Link.isConnected));

        // The expected text depends on the static current language, so English is set before the
        // drop.
        LanguageLoad.currentLanguage = Language.English;
        // The game server ends the connection from its side, giving that reason.
        Link.connection.Server.Disconnect("network lost");

        Assert.True(EngineHost.RunUntil(() => dialog.IsDialogOpen(), 10));
        Assert.Equal("Network Connection Problem", dialog.dialogModule.message.text);
        Assert.Equal(DialogAction.DISCONNECTED, BaseNoticeDialog.action);
    }

    [Fact]
    public void ProtocolEncryptionRoundTripsAndRefusesAnotherPassword()
    {
        InScene<GameManager>(g => { g.password = Password; g.saltKey = Salt; });
        var client = GameManager.Instance.dataEncryption;
        string text = "{\"38\":\"Tí Nguyễn\"}";

        // Text with non-ASCII letters must survive sealing in either direction, client to server
        // and server to client.
        Assert.Equal(text, server.Decrypt(client.Encrypt(text)));
        Assert.Equal(text, client.Decrypt(server.Encrypt(text)));
        // The requests carry their digest; a reply without one fails a decryption that asks for it.
        var strict = new SecurityHelper.DataEncryption(Password, Salt) { decryptionHashMode = SecurityHelper.DataEncryption.HASH_MODE.MODE_1_MD5 };
        Assert.Equal(text, strict.Decrypt(client.Encrypt(text)));
        Assert.Null(strict.Decrypt(server.Encrypt(text)));
        var stranger = new SecurityHelper.DataEncryption("another password", Salt);
        // Repeated 2000 times, so that a wrong key which only occasionally decrypts to some text
        // would still fail the test.
        for (int i = 0; i < 2000; i++)
        {
            Assert.Null(client.Decrypt(stranger.Encrypt(text)));
        }
    }
}
