/*
 * Shows, times out and hides a per-scene notice dialog, and leaves button handling to subclasses.
 * ShowDialog and the error and connection helpers all pass through DialogModule.OpenNoticeDialog,
 * which also stores the chosen DialogAction in the static action field shared by every dialog.
 * Update hides an open dialog three real-time seconds after the last ShowDialog. It does so only
 * when autoClose is set after the show call, because ShowDialog resets it to false.
 * GetDialogByScene maps the active scene name to that scene's menu singleton, so code outside a
 * menu can reach its dialog.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseNoticeDialog : MonoBehaviour
{
    public DialogModule dialogModule;

    /// <summary>
    /// Real-time timestamp of the most recent ShowDialog call, which Update measures the timeout
    /// against.
    /// </summary>
    private float lastShowDialog;
    public bool autoClose { get; set; }
    /// <summary>
    /// Static, so one value is shared by every dialog instance, and each OpenNoticeDialog call
    /// overwrites it.
    /// </summary>
    public static DialogAction action = DialogAction.STAY;
    protected BaseNoticeMessage messageLanguage = new BaseNoticeMessage();

    void Update()
    {
        if(autoClose)
        {
            // realtimeSinceStartup ignores Time.timeScale, so the timeout still runs while the
            // game is paused. For example, a dialog shown at 10.0s is hidden on the first frame
            // after 13.0s.
            if(IsDialogOpen() && Time.realtimeSinceStartup - lastShowDialog > 3)
            {
                HideDialog();
            }
        }
    }

    // Show dialog with detailed message
    public void ShowDialog(string message, DialogAction actionCode, bool isShowConfirmButton = true)
    {
        dialogModule.OpenNoticeDialog(message, actionCode, isShowConfirmButton);
        // Every show turns auto-close off, so a caller wanting a self-closing dialog must set
        // autoClose to true after calling this.
        autoClose = false;

        lastShowDialog = Time.realtimeSinceStartup;
    }

    // Show dialog for the SignalR connection state
    public void ShowConnectionStatusDialog()
    {
        // The language enum value is used as the index into the per-language message arrays.
        int index = (int)LanguageLoad.currentLanguage;
        // Connecting and Reconnecting share the reconnect text, and Closed gets the
        // network-problem text. Any other state shows no dialog.
        switch (GameManager.Instance.signalR.GetConnectionState())
        {
            case BestHTTP.SignalR.ConnectionStates.Connecting:
                ShowDialog(messageLanguage.reconnect[index], DialogAction.DISCONNECTED);
                break;
            case BestHTTP.SignalR.ConnectionStates.Reconnecting:
                ShowDialog(messageLanguage.reconnect[index], DialogAction.DISCONNECTED);
                break;
            case BestHTTP.SignalR.ConnectionStates.Closed:
                ShowDialog(messageLanguage.networkProblem[index], DialogAction.DISCONNECTED);
                break;
        }
    }

    // Show dialog with code
    public void ShowErrorDialog(Dictionary<string, string> dataList)
    {
        // The code is read from key "0", and a missing key throws KeyNotFoundException.
        ResponseCode responseCode = ServiceResponse.convertToCode(dataList["0"]);
        ShowErrorDialog(responseCode);
    }

    public void ShowErrorDialog(ResponseCode responseCode)
    {
        string msg = ServiceResponse.getResponseErrorMessage(responseCode);

        // The critical-error check runs first, so it wins over the coin and dollar shortage
        // branch.
        if(ServiceResponse.IsCriticalError(responseCode))
        {
            ShowDialog(msg, DialogAction.DISCONNECTED);
        }
        else if(responseCode == ResponseCode.NOT_ENOUGH_COIN || responseCode == ResponseCode.NOT_ENOUGH_DOLLAR)
        {
            ShowDialog(msg, DialogAction.CHARGE_MONEY);
        }
        else
        {
            ShowDialog(msg, DialogAction.STAY);
        }
    }

    public abstract void ConfirmOnClick();
    public abstract void CloseOnClick();
    public abstract void BackOnClick();
    
    //Control dialog
    public void HideDialog()
    {
        dialogModule.HideDialog();
    }

    public bool IsDialogOpen()
    {
        return dialogModule.IsDialogOpen();
    }

    // Return base dialog by scene
    public static BaseNoticeDialog GetDialogByScene()
    {
        // Stays null for any scene not listed below, so callers must handle a null result.
        BaseNoticeDialog dialog = null;
        switch (SceneManager.GetActiveScene().name)
        {
            case "Achievement":
                dialog = AchievementMenu.Instance.achievementDialog;
                break;
            case "ChangeName":
                dialog = ChangeNameMenu.Instance.changeNameMenuDialog;
                break;
            case "DailyGift":
                dialog = GiftMenu.Instance.giftDialog;
                break;
            case "Enhancement":
                dialog = EnhancementMenu.Instance.enhancementDialog;
                break;
            case "Lobby":
                dialog = RoomMenu.Instance.noticeDialog;
                break;
            case "Login":
                dialog = LoginMenu.Instance.loginNoticeDialog;
                break;
            case "MainMenu":
                dialog = MainMenu.Instance.mainMenuDialog;
                break;
            case "Mission":
                dialog = MissionMenu.Instance.missionDialog;
                break;
            case "PurchaseMenu":
                dialog = PurchaseMenu.Instance.purchaseNoticeDialog;
                break;
            case "Shop":
                dialog = Shop.Instance.shopDialog;
                break;
            case "SpinReward":
                dialog = SpinRewardMenu.Instance.spinRewardDialog;
                break;
            case "UserInfo":
                dialog = UserInfoMenu.Instance.userInfoDialog;
                break;
            case "VIPMenu":
                dialog = VipMenu.Instance.vipNoticeDialog;
                break;
            case "WaitingRoom":
                dialog = WaitingRoomMenu.Instance.noticeDialog;
                break;
        }

        return dialog;
    }
}
