/*
 * Shows one kill message on a UI row. It sets the killer and victim names, colours each name by
 * team and picks the method icon, then activates the row; Clear hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillHistoryRow : MonoBehaviour
{
    public Text killer;
    public Text dead;
    public Image killMethod;

    private static readonly Color swatColor = new Color32(0, 216, 255, 255);
    private static readonly Color terroristColor = new Color32(255, 63, 63, 255);

    public void UpdateMessage(KillHistoryMessage killHistoryMessage)
    {
        killer.text = killHistoryMessage.killName;
        dead.text = killHistoryMessage.deathName;
        if(killHistoryMessage.killSide == SoldierTeam.SWAT)
        {
            killer.color = swatColor;
        }
        else
        {
            // Any team other than SWAT gets the red colour.
            killer.color = terroristColor;
        }
        if (killHistoryMessage.deadSide == SoldierTeam.SWAT)
        {
            dead.color = swatColor;
        }
        else
        {
            dead.color = terroristColor;
        }

        // The KillMethod value is cast to an index into the KillHistoryDisplay singleton's sprite
        // array, so that array's order must match the enum's order.
        killMethod.sprite = KillHistoryDisplay.Instance.killMethod[(int)killHistoryMessage.killMethod];

        gameObject.SetActive(true);
    }

    public void Clear()
    {
        gameObject.SetActive(false);
    }
}
