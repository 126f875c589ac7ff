using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Screen of the Login scene: the log-in. It creates the server link, asks the proxy for a game
/// server, signs in as guest over HTTP, connects to the game server with the token, and opens the
/// main menu once the player's data has arrived. A failed sign-in offers a guest log-in again.
/// The log-in starts by itself with a saved region, otherwise from the region chooser's Play.
/// </summary>
public class LoginMenu : MonoBehaviour
{
    /// <summary>
    /// Set by the splash when a proxy address was saved by an earlier session: the log-in then
    /// starts by itself. Cleared when it starts.
    /// </summary>
    public static bool isAutoLogin = false;

    public LoginDialog loginNoticeDialog;
    public ChooseRegionMenu chooseRegionMenu;

    private static LoginMenu instance;

    public static LoginMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<LoginMenu>();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        if (GameManager.Instance.signalR == null)
        {
            GameManager.Instance.signalR = new SignalRConnector();
        }

        EventManager.Instance.AddListener(ActionType.CONNECT_PROXY_SUCCESS, ConnectProxySuccessCallback, true);
        EventManager.Instance.AddListener(ActionType.SERVER_FULL, ServerFullCallback, true);
        EventManager.Instance.AddListener(ActionType.LOGIN, LoginCallback, true);
        EventManager.Instance.AddListener(ActionType.GET_PLAYER_DATA, GetPlayerDataCallback, true);

        if (isAutoLogin)
        {
            isAutoLogin = false;
            StartLogin();
        }
    }

    /// <summary>
    /// Starts the log-in through the chosen region's proxy (GameManager.PRODUCTION_PROXY_URL),
    /// which names the game server. A new log-in ends an earlier kick by another device's log-in.
    /// </summary>
    public void StartLogin()
    {
        GameManager.Instance.isKickedByLoggedOtherPlayer = false;
        GameManager.Instance.signalR.ConnectProxy(GameManager.PRODUCTION_PROXY_URL, ProfileManager.userProfile.userName);
    }

    /// <summary>
    /// Opens the region chooser, whose Play starts the log-in.
    /// </summary>
    public void ChooseRegionOnClick()
    {
        chooseRegionMenu.gameObject.SetActive(true);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// Opens the offline map choice, as the training dialog action does.
    /// </summary>
    public void TrainingOnClick()
    {
        GameManager.playMode = PlayMode.OFFLINE;
        SceneManager.LoadScene("ChooseMapOffline");
        MenuSoundManager.Instance.PlayButtonPress();
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Signs in as guest with the saved user name and this device; the answer comes to
    /// LoginCallback.
    /// </summary>
    public void LoginGuestWhenError()
    {
        loginNoticeDialog.HideDialog();

        Authentication authentication = GameManager.Instance.authentication;
        if (string.IsNullOrEmpty(authentication.baseUrl))
        {
            authentication.baseUrl = ServiceData.baseURL;
        }
        authentication.LoginGuest(ProfileManager.userProfile.userName, SystemInfo.deviceUniqueIdentifier);
    }

    /// <summary>
    /// The proxy named the game server, whose account API signs the player in.
    /// </summary>
    private void ConnectProxySuccessCallback(string serverURL)
    {
        GameManager.Instance.authentication.baseUrl = serverURL;
        LoginGuestWhenError();
    }

    /// <summary>
    /// The proxy has no game server slot left (an empty reply).
    /// </summary>
    private void ServerFullCallback(string data)
    {
        loginNoticeDialog.ShowDialog(DataLoader.responseMessage[ActionType.SERVER_FULL.ToString()], DialogAction.STAY);
    }

    private void LoginCallback(string data)
    {
        ResponseCode code = ServiceResponse.convertToCode(data);
        if (code == ResponseCode.SUCCESS)
        {
            Authentication authentication = GameManager.Instance.authentication;
            GameManager.Instance.signalR.Connect(authentication.baseUrl, authentication.authenToken, AccountType.GUEST);
        }
        else
        {
            loginNoticeDialog.ShowDialog(ServiceResponse.getResponseErrorMessage(code), DialogAction.LOGIN_GUEST);
        }
    }

    /// <summary>
    /// Success carries no payload; an error carries its code.
    /// </summary>
    private void GetPlayerDataCallback(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            CharacterSelector.selectedSoldierClass = (SoldierClass)GameManager.Instance.signalR.dataCache.PLAYER.selected_class;
            GameManager.Instance.signalR.chatHub.GetGameEvent();
            SceneManager.LoadScene("MainMenu");
        }
        else
        {
            loginNoticeDialog.ShowErrorDialog(ServiceResponse.convertToCode(data));
        }
    }
}
