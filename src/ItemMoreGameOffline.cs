/*
 * Opens the Android store page for the game id set in the inspector. The iOS id is not read here.
 */
using UnityEngine;

public class ItemMoreGameOffline : MonoBehaviour
{
    public string idGameAndroid;
    public string idGameIos;

    public void OpenMarket()
    {
        Application.OpenURL(string.Format("market://details?id={0}",idGameAndroid));
    }
}
