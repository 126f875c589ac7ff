/*
 * Keeps a link back to the zombie's controller, set through SetZombieController.
 */
using UnityEngine;

public class ZombieHead: MonoBehaviour {
    [HideInInspector]
    public ZombieController zombieCtrl;

    public void SetZombieController(ZombieController zombieController) {
        zombieCtrl         = zombieController;
    }
}
