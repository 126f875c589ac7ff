/*
 * Confirm, close and back handlers for the gift screen's notice dialog. All three behave the same
 * way: EXIT loads MainMenu, DISCONNECTED loads Login, and any other action only hides the dialog.
 * These loads call SceneManager directly, so they skip the Loading screen. Each handler then plays
 * the button sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OnlineGiftNoticeDialog : BaseNoticeDialog
{
    override public void ConfirmOnClick()
    {
        switch (action)
        {
            case DialogAction.EXIT:
                // Leaving the scene takes the dialog with it, so it is not hidden first.
                SceneManager.LoadScene("MainMenu");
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

    override public void CloseOnClick()
    {
        switch (action)
        {
            case DialogAction.EXIT:
                SceneManager.LoadScene("MainMenu");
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

    public override void BackOnClick()
    {
        switch (action)
        {
            case DialogAction.EXIT:
                SceneManager.LoadScene("MainMenu");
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
}
