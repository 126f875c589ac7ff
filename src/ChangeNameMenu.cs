using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen of the ChangeName scene; its notice dialog is the one BaseNoticeDialog.GetDialogByScene returns there.
/// Confirm sends the typed name to the server; Random fills the field with a name made as the bots' names are.
/// </summary>
public class ChangeNameMenu : MonoBehaviour
{
    public BaseNoticeDialog changeNameMenuDialog;
    public InputField nameInput;

    private static ChangeNameMenu instance;

    public static ChangeNameMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ChangeNameMenu>();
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
        EventManager.Instance.AddListener(ActionType.CHANGE_NAME, ChangeNameCallback, true);
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    #region Buttons
    public void ConfirmOnClick()
    {
        GameManager.Instance.signalR.playerHub.ChangeName(nameInput.text);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public void RandomOnClick()
    {
        nameInput.text = NameUtils.GetRandomName();
        MenuSoundManager.Instance.PlayButtonPress();
    }
    #endregion

    /// <summary>
    /// No code fixes this reply; it is read like a mail reward's: the code under "0" and the player as the server
    /// now keeps it under "2".
    /// </summary>
    private void ChangeNameCallback(string data)
    {
        Dictionary<string, string> reply = ServiceResponse.ReadReply(data, changeNameMenuDialog);
        if (reply != null)
        {
            PLAYER player = GameManager.Instance.signalR.dataCache.PLAYER = JsonConvert.DeserializeObject<PLAYER>(reply["2"]);
            ProfileManager.userProfile.userName.Set(player.player_name);
            ProfileManager.SaveAll();
            if (HeaderMenu.Instance != null)
            {
                HeaderMenu.Instance.SetPlayerInfo((SoldierClass)player.selected_class);
            }
        }
    }
}
