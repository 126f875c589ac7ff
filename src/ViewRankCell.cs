/*
 * Fills a leaderboard row for either the deathmatch board or the team board and highlights the row
 * of the logged-in player. Both setters treat rank -1 as an empty row and blank it. Otherwise they
 * write the stats and let SetRank pick an icon from the daily or weekly sprites according to
 * Ranking.rankType.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// A leaderboard row shown inside the scroller
/// </summary>
public class ViewRankCell : EnhancedScrollerCellView
{
    public Image rowImage;
    public Outline outline;
    public Text rank;
    public Text name;
    public Text kill;
    public Text dead;
    public Text win;
    public Text lose;
    public Text killdead;

    public Image rankIcon;

    public Sprite[] dayRankSprite;
    public Sprite[] weekRankSprite;

    /// <summary>
    /// Row width captured on the first highlight and used as the base for widening.
    /// </summary>
    float startWidth;
    /// <summary>
    /// The player's own row uses an opaque darker blue, and other rows a lighter blue with alpha 65
    /// of 255.
    /// </summary>
    Color colorMe = new Color32(113, 133, 159, 255);
    Color colorOther = new Color32(148, 183, 228, 65);

    public void SetDataDead(RankScrollerData data)
    {
        if (data.rank != -1)
        {
            // A zero CompareTo result means the row's user id equals the current player's id.
            if (data.idUser.CompareTo(GameManager.Instance.playerInfo.id) == 0)
            {
                HighlightPlayer(true);
            }
            else
            {
                HighlightPlayer(false);
            }

            rank.text = data.rank.ToString();
            name.text = data.name;
            kill.text = data.killNum.ToString();
            dead.text = data.deadNum.ToString();
            // Combined text, e.g. 12 kills and 3 deaths gives "12 / 3".
            killdead.text = data.killNum + " / " + data.deadNum;
            SetRank(data.rank);
        }
        else
        {
            rank.text = string.Empty;
            name.text = string.Empty;
            kill.text = string.Empty;
            dead.text = string.Empty;
            killdead.text = string.Empty;
            rankIcon.enabled = false;
            HighlightPlayer(false);
        }

    }

    public void SetDataTeam(RankScrollerData data)
    {
        if(data.rank != -1)
        {         
           
            if (data.idUser.CompareTo(GameManager.Instance.playerInfo.id) == 0)
            {
                HighlightPlayer(true);
            }
            else
            {
                HighlightPlayer(false);
            }

            rank.text = data.rank.ToString();
            name.text = data.name;
            win.text = data.winNum.ToString();
            lose.text = data.loseNum.ToString();
            // Team rows fill win and lose instead of kill and dead, and join the counts with "/"
            // without spaces.
            killdead.text = data.killNum.ToString() + "/" + data.deadNum.ToString();
            SetRank(data.rank);
        }      
        else
        {
            name.text = string.Empty;
            kill.text = string.Empty;
            dead.text = string.Empty;
            killdead.text = string.Empty;
            rankIcon.enabled = false;
            rank.text = string.Empty;
            HighlightPlayer(false);
        }

        
    
    }

    private void SetRank(int rankOfPlayer)
    {
        // Ranks above 100 get no icon.
        if (rankOfPlayer>100){
			rankIcon.enabled = false; 
			return;
		}

        RankType rankType = Ranking.rankType;

        Sprite[] iconList = null;

        if (rankType == RankType.DEAD_MATCH_THIS_DAY || rankType == RankType.TEAM_MATCH_THIS_DAY)
        {
            iconList = dayRankSprite;
        }
        else
        {
            iconList = weekRankSprite;
        }

        int spriteIndex = 0;

        // Ranks 1 to 3 map to sprites 0 to 2, ranks 4 to 10 to sprite 3, and ranks 11 to 100 to
        // sprite 4, so rank 7 uses index 3.
        if (rankOfPlayer <= 3)
        {
            spriteIndex = rankOfPlayer - 1;
            if (rankType == RankType.DEAD_MATCH_THIS_WEEK || rankType == RankType.TEAM_MATCH_THIS_WEEK)
            {
                // On weekly boards the top three show only the icon, with the number text cleared.
                rank.text = string.Empty;
            }
        }
        else if(rankOfPlayer <= 10)
        {
            spriteIndex = 3;
        }
        else
        {
            spriteIndex = 4;
        }

        // A sprite array too short for the index hides the icon instead of indexing past its end.
        if (spriteIndex < iconList.Length)
        {
            rankIcon.enabled = true; 
			rankIcon.sprite = iconList[spriteIndex];
        }
        else
        {
            rankIcon.enabled = false; 
        }

        rankIcon.SetNativeSize();
    }

    private void HighlightPlayer(bool isMe)
    {
        // A startWidth of 0 means it has not been measured yet. It is captured once, so repeated
        // highlights do not keep widening the row.
        if (startWidth == 0)
        {
            startWidth = rowImage.rectTransform.rect.width;
        }
 
        outline.enabled = isMe;
        rowImage.color = isMe ? colorMe : colorOther;
        // The player's row is 26 units wider than the captured width, and the height is kept from
        // the current rect.
        rowImage.rectTransform.sizeDelta = isMe ? new Vector2(startWidth + 26, rowImage.rectTransform.rect.height) : new Vector2(startWidth, rowImage.rectTransform.rect.height);

    }

}
