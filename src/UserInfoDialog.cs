/*
 * Confirm, close and back all use the same mapping from the dialog's action. EXIT loads the
 * MainMenu scene, DISCONNECTED loads the Login scene, and anything else just hides the dialog. A
 * button sound plays in every case.
 */
using UnityEngine.SceneManagement;

public class UserInfoDialog : BaseNoticeDialog
{
    public override void ConfirmOnClick()
    {
        switch ( action )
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

        // LoadScene only completes on the next frame, so this sound call still runs after a scene
        // switch is requested.
        MenuSoundManager.Instance.PlayButtonPress();
    }


    /// <summary>
    /// This switch matches the one in ConfirmOnClick and BackOnClick. A change to one must be
    /// copied to the others to keep the three buttons consistent.
    /// </summary>
    public override void CloseOnClick()
    {
        switch ( action )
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
        switch ( action )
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
