/*
 * Plain data holder for one kill-feed entry, which KillHistoryRow reads and displays.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillHistoryMessage
{
    public string killName;
    public string deathName;
    public SoldierTeam killSide;
    public SoldierTeam deadSide;
    public KillMethod killMethod;
    public float lastUpdate;
}
