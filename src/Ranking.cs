using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// Leaderboard screen. The board on show is static so the scroller's cells (ViewRankCell) read
/// which icon set to use. Shown, it fills its scroller with the board's page that ServicesHub
/// keeps (rankInfo), one cell a row in rank order, and fills it again when a page arrives.
/// </summary>
public class Ranking : MonoBehaviour, IEnhancedScrollerDelegate
{
    public static RankType rankType = RankType.DEAD_MATCH_THIS_DAY;

    public EnhancedScroller scroller;
    public ViewRankCell cellViewPrefab;

    private List<RankScrollerData> rows = new List<RankScrollerData>();

    void OnEnable()
    {
        EventManager.Instance.AddListener(ActionType.GET_RANK, GetRankCallback, true);
        scroller.Delegate = this;
        ShowBoard();
    }

    /// <summary>
    /// Handler of a tab, with its board's RankType as an integer.
    /// </summary>
    public void TabOnClick(int type)
    {
        rankType = (RankType)type;
        ShowBoard();
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// A board whose page has not arrived yet shows no row.
    /// </summary>
    private void ShowBoard()
    {
        rows.Clear();
        Dictionary<int, RankData> page;
        if (GameManager.Instance.signalR.servicesHub.rankInfo.TryGetValue(rankType, out page))
        {
            foreach (KeyValuePair<int, RankData> row in page.OrderBy(r => r.Key))
            {
                rows.Add(new RankScrollerData { rank = row.Key, idUser = row.Value.idUser, name = row.Value.name, killNum = row.Value.killNum, deadNum = row.Value.deadNum, winNum = row.Value.winNum, loseNum = row.Value.loseNum });
            }
        }
        scroller.ReloadData();
    }

    private void GetRankCallback(string data)
    {
        ShowBoard();
    }

    #region Scroller
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return rows.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return cellViewPrefab.GetComponent<RectTransform>().rect.height;
    }

    /// <summary>
    /// Team boards show wins and losses, deathmatch boards kills and deaths.
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        ViewRankCell cell = (ViewRankCell)scroller.GetCellView(cellViewPrefab);
        if (rankType == RankType.TEAM_MATCH_THIS_DAY || rankType == RankType.TEAM_MATCH_THIS_WEEK)
        {
            cell.SetDataTeam(rows[dataIndex]);
        }
        else
        {
            cell.SetDataDead(rows[dataIndex]);
        }
        return cell;
    }
    #endregion
}
