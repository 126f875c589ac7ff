using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Message panel opened over the MainMenu, Lobby and WaitingRoom scenes, with its world chat,
/// system notice and mail tabs. It has no dialog of its own: notices go to the dialog of the
/// scene it is shown in.
/// </summary>
public class MessageMenu : MonoBehaviour
{
    public ChatDialog chatDialog;
    public SystemNoticeMenu systemNoticeMenu;
    public MailMenu mailMenu;

    private static MessageMenu instance;

    public static MessageMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MessageMenu>();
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

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void ShowDialog(string message, DialogAction actionCode, bool isShowConfirmButton = true)
    {
        BaseNoticeDialog dialog = BaseNoticeDialog.GetDialogByScene();
        if (dialog != null)
        {
            dialog.ShowDialog(message, actionCode, isShowConfirmButton);
        }
    }

    /// <summary>
    /// Shows the error for the code under key "0" of a server reply.
    /// </summary>
    public void ShowErrorDialog(Dictionary<string, string> dataList)
    {
        BaseNoticeDialog dialog = BaseNoticeDialog.GetDialogByScene();
        if (dialog != null)
        {
            dialog.ShowErrorDialog(dataList);
        }
    }
}
