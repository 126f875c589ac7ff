/*
 * Turns the action set on a waiting-room notice dialog into what happens when each of its buttons
 * is pressed. Confirm mostly leaves through a hub call that moves the player to the pre-lobby or
 * lobby, then loads the target scene. Close and back skip the hub call. They only leave for the
 * main menu, lobby or login on exit, kick or disconnect, and otherwise hide the dialog. Every
 * handler ends by playing the button-press sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WaitingRoomNoticeDialog : BaseNoticeDialog
{
    public WaitingRoomNoticeDialog()
    {

    }

    /// <summary>
    /// Kick and disconnect make no hub call and go straight to the lobby or login, while STAY and
    /// any unlisted action only hide the dialog. Both TO_USER_INFO and TO_ACHIEVEMENT load the same
    /// UserInfo scene.
    /// </summary>
    public override void ConfirmOnClick()
    {
        switch (action)
        {
            case DialogAction.EXIT:
                QuitToMenu();
                ServiceUtils.LoadLargeScene("MainMenu");
                break;
            case DialogAction.TO_LOBBY:
                QuitToLobby();
                ServiceUtils.LoadLargeScene("Lobby");
                break;
            case DialogAction.TO_USER_INFO:
                QuitToMenu();
                SceneManager.LoadScene("UserInfo");
                break;
            case DialogAction.TO_VIP:
                QuitToMenu();
                SceneManager.LoadScene("VIPMenu");
                break;
            case DialogAction.TO_SHOP:
                QuitToMenu();
                Loading.LoadScene("Shop");
                break;
            case DialogAction.TO_TRAINING:
                QuitToMenu();
                // The play mode is set before the scene load so the offline map chooser starts in
                // offline mode.
                GameManager.playMode = PlayMode.OFFLINE;
                SceneManager.LoadScene("ChooseMapOffline");
                break;
            case DialogAction.TO_TUTORIAL:
                QuitToMenu();
                BaseTutorialMenu.StartTutorial();
                break;
            case DialogAction.SWITCH_REGION:
                QuitToMenu();
                SceneManager.LoadScene("Login");
                break;
            case DialogAction.TO_ACHIEVEMENT:
                QuitToMenu();
                SceneManager.LoadScene("UserInfo");
                break;
            case DialogAction.TO_GIFT:
                QuitToMenu();
                SceneManager.LoadScene("SpinReward");
                break;
            case DialogAction.KICKED_FROM_ROOM:
                ServiceUtils.LoadLargeScene("Lobby");
                break;
            case DialogAction.STAY:
                HideDialog();
                break;
            case DialogAction.DISCONNECTED:
                SceneManager.LoadScene("Login");
                break;
            default:
                HideDialog();
                break;
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// The "WaitingRoom" entry is removed from the scene stack on every action, including those
    /// that only hide the dialog.
    /// </summary>
    public override void CloseOnClick()
    {
        SceneStacksManager.Instance.RemoveScene("WaitingRoom");
        switch (action)
        {
            case DialogAction.EXIT:
                ServiceUtils.LoadLargeScene("MainMenu");
                break;
            case DialogAction.KICKED_FROM_ROOM:
                ServiceUtils.LoadLargeScene("Lobby");
                break;
            case DialogAction.DISCONNECTED:
                SceneManager.LoadScene("Login");
                break;
            default:
                HideDialog();
                break;
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// Back routes actions exactly as close does, but it leaves the scene stack untouched.
    /// </summary>
    public override void BackOnClick()
    {
        switch (action)
        {
            case DialogAction.EXIT:
                ServiceUtils.LoadLargeScene("MainMenu");
                break;
            case DialogAction.KICKED_FROM_ROOM:
                ServiceUtils.LoadLargeScene("Lobby");
                break;
            case DialogAction.DISCONNECTED:
                SceneManager.LoadScene("Login");
                break;
            default:
                HideDialog();
                break;
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }

    private void QuitToLobby()
    {
        // If there is no game manager or SignalR connection, the hub call is skipped without error
        // and the caller still loads its scene.
        if (GameManager.Instance != null && GameManager.Instance.signalR != null)
        {
            GameManager.Instance.signalR.roomHub.JoinLobby();
        }
    }

    /// <summary>
    /// Every confirm action that leaves for a menu-side scene goes through here, so it joins the
    /// pre-lobby and not the lobby.
    /// </summary>
    private void QuitToMenu()
    {
        if (GameManager.Instance != null && GameManager.Instance.signalR != null)
        {
            GameManager.Instance.signalR.roomHub.JoinPreLobby();
        }
    }
}
