/*
 * Writes one result row: won and lost rounds and matches plus their differences. Each difference
 * is green with a leading "+" when positive, white at zero and red when negative. Round cells are
 * filled only when both round counts are non-negative, while match cells are always written.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultInfoRow : MonoBehaviour
{
    public Text wonRounds;
    public Text lostRounds;
    public Text wonMatches;
    public Text lostMatches;

    public Text roundDiff;
    public Text matchDiff;


    /// <summary>
    /// Example: 5 won and 3 lost gives a green "+2"; 2 won and 4 lost gives a red "-2", since a
    /// negative int already prints its own minus sign.
    /// </summary>
    public void SetInfo( int wonRound , int lostRound , int wonMatch , int lostMatch )
    {
        if ( wonRound >= 0 && lostRound >= 0 )
        {
            wonRounds.text  = wonRound.ToString();
            lostRounds.text = lostRound.ToString();

            var round_diff = wonRound - lostRound;
            if ( round_diff > 0 )
            {
                roundDiff.text  = "+" + round_diff;
                roundDiff.color = new Color32( 48 , 255 , 0 , 255 );
            }
            else if ( round_diff == 0 )
            {
                roundDiff.text  = round_diff.ToString();
                roundDiff.color = Color.white;
            }
            else
            {
                roundDiff.text  = round_diff.ToString();
                roundDiff.color = new Color32( 255 , 63 , 63 , 255 );
            }
        }
        else
        {
            // When either round count is negative, the round cells are cleared and the difference
            // shows a white "0". The match cells are still filled.
            wonRounds.text  = string.Empty;
            lostRounds.text = string.Empty;

            roundDiff.text  = "0";
            roundDiff.color = Color.white;
        }

        wonMatches.text  = wonMatch.ToString();
        lostMatches.text = lostMatch.ToString();

        var match_diff = wonMatch - lostMatch;
        if ( match_diff > 0 )
        {
            matchDiff.text  = "+" + match_diff;
            matchDiff.color = new Color32( 48 , 255 , 0 , 255 );
        }
        else if ( match_diff == 0 )
        {
            matchDiff.text  = match_diff.ToString();
            matchDiff.color = Color.white;
        }
        else
        {
            matchDiff.text  = match_diff.ToString();
            matchDiff.color = new Color32( 255 , 63 , 63 , 255 );
        }
    }
}
