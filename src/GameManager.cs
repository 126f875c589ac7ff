/*
 * Persistent singleton that holds the session state: the connection, the encryption and
 * authentication helpers, the current game, player info, play-mode statics and a queue of pending
 * events. It also runs per-frame housekeeping: a one-second ping to the game hub, a playtime
 * counter and the ads update. It responds to application pause, focus, quit and scene loads. Awake
 * must run before other code reads dataEncryption, authentication or pendingEventQueue, because
 * that is where they are created.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.dev.util;
using LitJson;

public class GameManager : MonoBehaviour {
    public static OfflineMode offlineMode;
    public static string PRODUCTION_PROXY_URL;
    public static int countMissionPlayed;


    public bool shouldShowNewEventPanel = true;

    #region Event Manager
    public SignalRConnector signalR;
    public Authentication authentication;
    /// <summary>
    /// Built in Awake from the inspector-set password and saltKey fields below.
    /// </summary>
    public SecurityHelper.DataEncryption dataEncryption;
    #endregion

    #region Game data
    /// <summary>
    /// Counts whole seconds. It grows by one per second in Update, and by the real time spent
    /// paused when the app resumes.
    /// </summary>
    public int timeFromPlayerCreated;

    private static GameManager instance;
    #region Ping variables
    public long currentLatency = 0;
    float pingTimer;
    #endregion

    /// <summary>
    /// Collects deltaTime between the one-second ticks of timeFromPlayerCreated.
    /// </summary>
    float firstTimePurchaseTimer=0;
    #region Game variables
    public Game curJoinedGame;
    public Game updatedGame;

    public PlayerInfo playerInfo;
    public ZombiePlayer zombiePlayerInfo;

    public bool isJoinedMiddleGame = false;

    #endregion
    #endregion

    #region Control flow

    public bool isNewPlayerInOtherMachine;
    public bool isKickedByLoggedOtherPlayer;
    public bool isLogout;
    public bool isForceDisconnect;

    public string password;
    public string saltKey;

    public string PROXY_REMOTE_URL;
    public string PROXY_LOCAL_URL;
    public string LOCAL_HOST_URL;
    public string DEV_SERVER_URL;

    /// <summary>
    /// Replaced by a new empty queue in each Awake.
    /// </summary>
    public Queue<KeyValuePair<ActionType, string>> pendingEventQueue;
    #endregion

    #region Mode settings
    public static GameServer gameServerType;
    public static PlayMode playMode = PlayMode.OFFLINE;
    public static ProxyServer proxyServerType = ProxyServer.NOT_USE;
    #endregion

    #region Pause System

    public bool isPaused = false;
    private float pausedTime = 0;

    #endregion

    /// <summary>
    /// Falls back to searching the scene when Awake has not yet assigned the instance.
    /// </summary>
    public static GameManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<GameManager>();
            }

            return instance;
        }
    }

    void Awake() {

        // Singleton pattern
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(this);
        } else {
            // A second copy destroys its own object, so the first GameManager survives across
            // scene loads.
            if (this != instance) {
                Destroy(gameObject);
            }
        }

		dataEncryption = new SecurityHelper.DataEncryption (password,saltKey);
		// Encryption hashes with MD5, while decryption uses no hash.
		dataEncryption.encryptionHashMode = SecurityHelper.DataEncryption.HASH_MODE.MODE_1_MD5;
		dataEncryption.decryptionHashMode = SecurityHelper.DataEncryption.HASH_MODE.MODE_0_NO_HASH;
        authentication = new Authentication(EventManager.Instance);
        currentLatency = 0;

        pendingEventQueue = new Queue<KeyValuePair<ActionType, string>>();
    }
    void OnLevelWasLoaded(int level) {
        if (signalR != null) {
            // On every scene load, the shop hub is asked to check enhancements, but only once a
            // connection object exists.
            signalR.shopHub.CheckEnhancement();
        }
    }
    void OnApplicationQuit() {
        if (signalR != null) {
            // Only offline and zombie modes move the player back to the pre-lobby and leave the
            // game before quitting.
            if (GameManager.playMode == PlayMode.OFFLINE || GameManager.playMode == PlayMode.ZOMBIE) {
                if (signalR.roomHub != null) {
                    signalR.roomHub.JoinPreLobby();
                }
                GameHubSplitter.LeaveGame();
            }
        }
    }

    void OnApplicationPause(bool isPause) {
        if (isPause) {
			pausedTime = Time.realtimeSinceStartup;
            // Only reacts if a combat UI exists, combat is running and the game is not already
            // paused. Zombie mode is never paused this way, and only offline mode also freezes
            // game time.
            if (UIController.Instance != null && !UIController.Instance.gamePausePanel.isPause && GameController.Instance.InCombat) {
                if (GameManager.playMode != PlayMode.ZOMBIE) {
                    UIController.Instance.gamePausePanel.Pause();
                }
                if (GameManager.playMode == PlayMode.OFFLINE) {
                    Time.timeScale = 0;
                }
            }
        } else {
			// Adds the unscaled seconds spent paused, truncated. For example, pausing at 100.0 and
			// resuming at 163.7 adds 63.
			timeFromPlayerCreated += (int)(Time.realtimeSinceStartup - pausedTime);
        }
    }

    void OnApplicationFocus(bool focusStatus) {
        isPaused = !focusStatus;
    }

    void Update() {
        if (signalR != null) {
            pingTimer += Time.deltaTime;
            // pingTimer is only reset after a ping attempt, so while disconnected it keeps growing
            // and the ping goes out on the first connected frame.
            if (pingTimer >= 1.0f && signalR.isConnected) {
                if (curJoinedGame != null && playerInfo != null) {
                    signalR.gameHub.Ping(curJoinedGame.name, playerInfo.inGameId.ToString());
                }
                pingTimer = 0;
            }
            //firstTimePurchaseTimer 计数
            if (signalR.dataCache != null && signalR.dataCache.REWARD != null && !signalR.dataCache.REWARD.is_claim_first_purchase_gift)
            {
                // deltaTime is scaled, so this counter stops while Time.timeScale is 0 during an
                // offline pause. It only runs until the first-purchase gift is claimed.
                firstTimePurchaseTimer +=Time.deltaTime;
                if (firstTimePurchaseTimer >= 1.0f)
                {
                    timeFromPlayerCreated++;
                    firstTimePurchaseTimer = 0;
                }
            }
        }
        // Runs every frame whether or not a connection exists.
        AdsController.Update(Time.deltaTime);
    }

	
	
}
