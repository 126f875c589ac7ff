using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the achievement screen; Achievement_Mapping writes its receive label.
/// </summary>
public class AchievementRow : MonoBehaviour
{
    public Text receiveText;
}
