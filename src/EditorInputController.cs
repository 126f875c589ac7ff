/*
 * Maps keyboard keys to hero actions for the local hero only. Each ProcessInput call polls Unity's
 * Input for the current frame. It forwards jump, weapon switch, grenade, fire start and stop,
 * skill, reload and C4 drop to the hero, its gun or the GameController singleton. A hero flagged
 * as another player is ignored. The method has to run every frame, or it misses key-down and
 * key-up events.
 */
using UnityEngine;
public class EditorInputController
{
    HeroController heroController;
    Gun gunScript;

    public EditorInputController(HeroController _heroController, Gun _gun)
    {
        heroController = _heroController;
        gunScript = _gun;
    }

    public void ProcessInput()
    {
        // Player One Controller
        if (!heroController.isOtherPlayer)
        {
            // Space uses GetKey, so holding it calls Jump on every frame, while Keypad0 triggers
            // only on the frame it goes down.
            if (Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKey(KeyCode.Space))
            {
                heroController.Jump();
            }
            if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyUp(KeyCode.L))
            {
                heroController.SwitchWeapon();
            }
            if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.E))
            {
                heroController.ThrowNade();
            }
            if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.J))
            {
                gunScript.StartFire();
            }
            // Firing is split across two events: the press starts the gun and the release stops
            // it.
            if (Input.GetKeyUp(KeyCode.Keypad2) || Input.GetKeyUp(KeyCode.J))
            {
                gunScript.StopFire();
            }
            if (Input.GetKeyUp(KeyCode.Q))
            {
                GameController.Instance.PlayerUseSkill();
            }
            if (Input.GetKeyUp(KeyCode.R))
            {
                GameController.Instance.PlayerReload();
            }
            // The C4 drop works only in online play inside a joined ANNIHILATIONC4 game; the null
            // check comes before the mode is read.
            if (Input.GetKeyUp(KeyCode.K) && GameManager.playMode == PlayMode.ONLINE && GameManager.Instance.curJoinedGame != null && GameManager.Instance.curJoinedGame.mode == (int)GameMode.ANNIHILATIONC4)
            {
                GameController.Instance.PlayerDropC4();
            }
        }
    }
}
