using System;
using BestHTTP.SignalR;
using UnityEngine;

/// <summary>
/// The game's SignalR link and the player's server data. The log-in creates one and keeps it in
/// GameManager.signalR, then:
/// 1. ConnectProxy(proxy address, user name): asks the proxy for a game server; ProxyHub raises
///    CONNECT_PROXY_SUCCESS with the address (also kept in ServiceData.baseURL) or SERVER_FULL.
/// 2. Connect(server address, log-in token, account type): connects every game hub; once
///    connected it hands the token to the server and asks for the player's data, which PlayerHub
///    stores in dataCache and announces with GET_PLAYER_DATA.
/// The hubs are reached through the fields below (GameManager.Instance.signalR.shopHub, ...).
/// When the game server connection closes, for whatever reason, ON_DISCONNECTED is raised and the
/// screen's notice dialog shows the lost link.
/// </summary>
public class SignalRConnector
{
    #region Hubs
    public ProxyHub proxyHub;
    public PlayerHub playerHub;
    public RoomHub roomHub;
    public GameHub gameHub;
    public ChatHub chatHub;
    public ShopHub shopHub;
    public RewardHub rewardHub;
    public AchievementHub achievementHub;
    public ServicesHub servicesHub;
    public ZombieHub zombieHub;
    #endregion

    public DataCache dataCache;

    /// <summary>
    /// Connection to the game server (null before Connect).
    /// </summary>
    public Connection connection;

    /// <summary>
    /// Connection to the proxy, open only while the game server address is asked for.
    /// </summary>
    public Connection proxyConnection;

    private string authenToken;
    private AccountType accountType;

    public SignalRConnector()
    {
        dataCache = new DataCache();

        proxyHub = new ProxyHub("ProxyHub");
        playerHub = new PlayerHub("PlayerHub");
        roomHub = new RoomHub("RoomHub");
        gameHub = new GameHub("GameHub");
        chatHub = new ChatHub("ChatHub");
        shopHub = new ShopHub("ShopHub");
        rewardHub = new RewardHub("RewardHub");
        achievementHub = new AchievementHub("AchievementHub");
        servicesHub = new ServicesHub("ServicesHub");
        zombieHub = new ZombieHub("ZombieHub");

        EventManager.Instance.AddListener(ActionType.ON_DISCONNECTED, ShowDisconnectedDialog, true);
    }

    /// <summary>
    /// True while the game server connection is up.
    /// </summary>
    public bool isConnected
    {
        get { return connection != null && connection.State == ConnectionStates.Connected; }
    }

    /// <summary>
    /// State of the game server connection; Closed before any connection is made.
    /// </summary>
    public ConnectionStates GetConnectionState()
    {
        return connection != null ? connection.State : ConnectionStates.Closed;
    }

    /// <summary>
    /// Opens the proxy connection and, once it is up, asks it for a game server for this user.
    /// </summary>
    public void ConnectProxy(string proxyURL, string userName)
    {
        CloseProxy();
        proxyConnection = new Connection(GetSignalRUri(proxyURL), proxyHub);
        proxyConnection.OnConnected += conn => proxyHub.GetConnection(userName);
        proxyConnection.OnError += (conn, error) => Debug.LogWarning("Proxy connection error: " + error);
        proxyConnection.Open();
    }

    /// <summary>
    /// Closes the proxy connection (if any) and connects to the game server with every game hub.
    /// </summary>
    public void Connect(string serverURL, string token, AccountType type)
    {
        CloseProxy();
        if (connection != null)
        {
            // The old link is dropped quietly: this is a new connection, not a lost one.
            Connection oldConnection = connection;
            connection = null;
            oldConnection.Close();
        }

        authenToken = token;
        accountType = type;
        connection = new Connection(GetSignalRUri(serverURL), playerHub, roomHub, gameHub, chatHub, shopHub, rewardHub, achievementHub, servicesHub, zombieHub);
        connection.OnConnected += OnConnected;
        connection.OnClosed += OnClosed;
        connection.OnError += OnError;
        connection.Open();
    }

    /// <summary>
    /// Closes the game server connection; ON_DISCONNECTED follows.
    /// </summary>
    public void Disconnect()
    {
        if (connection != null)
        {
            connection.Close();
        }
        CloseProxy();
    }

    /// <summary>
    /// SignalR answers under "signalr" on the server's address (the address the account API
    /// also uses), e.g. http://host:8080/ gives http://host:8080/signalr.
    /// </summary>
    static Uri GetSignalRUri(string serverURL)
    {
        Uri uri = new Uri(serverURL);
        if (uri.AbsolutePath.TrimEnd('/').EndsWith("/signalr", StringComparison.OrdinalIgnoreCase))
        {
            return uri;
        }
        return new Uri(new Uri(serverURL.TrimEnd('/') + "/"), "signalr");
    }

    void CloseProxy()
    {
        if (proxyConnection != null)
        {
            proxyConnection.Close();
            proxyConnection = null;
        }
    }

    void OnConnected(Connection conn)
    {
        if (conn != connection)
        {
            return;
        }
        if (!string.IsNullOrEmpty(authenToken))
        {
            roomHub.SetUserToken(authenToken);
        }
        playerHub.GetPlayerData(accountType);
    }

    void OnClosed(Connection conn)
    {
        if (conn != connection)
        {
            return;
        }
        EventManager.Instance.Invoke(ActionType.ON_DISCONNECTED);
    }

    /// <summary>
    /// The screen's notice dialog tells the player that the link is lost.
    /// </summary>
    void ShowDisconnectedDialog(string data)
    {
        BaseNoticeDialog dialog = BaseNoticeDialog.GetDialogByScene();
        if (dialog != null)
        {
            dialog.ShowConnectionStatusDialog();
        }
    }

    void OnError(Connection conn, string error)
    {
        Debug.LogWarning("SignalR connection error: " + error);
    }
}
