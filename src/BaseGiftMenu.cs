/*
 * Base class for gift panels that refresh their display when ManualUpdate is called.
 */
using UnityEngine;

public abstract class BaseGiftMenu : MonoBehaviour
{
    public abstract void ManualUpdate();
}
