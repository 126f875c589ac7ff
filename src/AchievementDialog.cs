/*
 * Each of the three button handlers (confirm, close, back) does the same thing, driven by the
 * inherited action: EXIT loads the main menu scene, DISCONNECTED loads the login scene, and any
 * other action only hides the dialog. The button sound then plays on every path.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AchievementDialog : BaseNoticeDialog {
    public override void ConfirmOnClick() {
        switch (action) {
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
        // This runs after the switch even when a scene load was requested, because LoadScene only
        // switches scenes at the next frame.
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public override void CloseOnClick() {
        switch (action) {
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

    public override void BackOnClick() {
        switch (action) {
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
