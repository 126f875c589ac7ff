/*
 * Confirm, close and back handlers for the login screen's notice dialog. Confirm acts on the
 * dialog's current action: it hides the dialog, retries as a guest, opens the more-games link on a
 * version mismatch, or quits. Close and back always just hide the dialog. Every handler ends with
 * the button sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginDialog : BaseNoticeDialog
{
    override public void ConfirmOnClick()
    {
        // Unknown actions fall through to simply hiding the dialog, the same as STAY.
        switch(action)
        {
            case DialogAction.STAY:
                HideDialog();
                break;
            case DialogAction.LOGIN_GUEST:
                LoginMenu.Instance.LoginGuestWhenError();
                break;
            case DialogAction.VERSION_CODE_MISMATCH:
                CustomerCareController.OpenMoreGameURL();
                break;
            case DialogAction.EXIT:
                Application.Quit();
                break;
            default:
                HideDialog();
                break;
        }

        MenuSoundManager.Instance.PlayButtonPress();
    }

    override public void CloseOnClick()
    {
        HideDialog();
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public override void BackOnClick()
    {
        HideDialog();
        MenuSoundManager.Instance.PlayButtonPress();
    }
}
