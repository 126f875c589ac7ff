/*
 * Holds one notice dialog's UI references. OpenNoticeDialog fills the text, toggles both buttons
 * together, records the action and flag, then activates the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogModule : MonoBehaviour
{
    public GameObject dialogPanel;
    public Text message;
    public GameObject confirmButton;
    public GameObject closeButton;

    [HideInInspector]
    public bool isShowConfirm = false;

    // Open dialog with message and close Action
    public void OpenNoticeDialog(string message, DialogAction actionCode, bool isShowConfirmButton = true)
    {
        this.message.text = message;
        confirmButton.SetActive(isShowConfirmButton);
        closeButton.SetActive(isShowConfirmButton);
        BaseNoticeDialog.action = actionCode;
        dialogPanel.SetActive(true);
        isShowConfirm = isShowConfirmButton;
    }

    public void HideDialog()
    {
        dialogPanel.SetActive(false);
    }

    public bool IsDialogOpen()
    {
        // activeSelf reads only the panel's own flag, so this can be true while an inactive parent
        // keeps it hidden.
        return dialogPanel.gameObject.activeSelf;
    }
}
