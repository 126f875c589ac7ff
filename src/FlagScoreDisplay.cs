/*
 * Shows each team's flag points as a horizontal bar whose x scale runs from 0 up to a cap of 1 at
 * 200 points. A bar tweens only when its value changes, and the middle flag sprite switches when a
 * team reaches exactly 200. ResetForNewRound snaps both bars to zero and clears the stored points.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlagScoreDisplay : MonoBehaviour
{
    public GameObject swatBar;
    public GameObject terroristBar;

    public Image middleFlag;

    public Sprite whiteFlag;
    public Sprite blueFlag;
    public Sprite redFlag;
    int _swatPoint;
    int _terroristPoint;

	void Start ()
	{
        _swatPoint = 0;
        _terroristPoint = 0;
	}

    public void UpdateFlagBar(int swatPoint, int terroristPoint)
    {
        // Update Swat bar
        if (swatPoint != _swatPoint)
        {
            // Example: 150 points gives 0.75, and 260 points would give 1.3, which is clamped to
            // 1.
            float swatBarFilled = (float)swatPoint / 200;
            if (swatBarFilled > 1)
                swatBarFilled = 1;
            LeanTween.scaleX(swatBar, swatBarFilled, 1f);
            _swatPoint = swatPoint;
        }

        // Update Terroriss bar
        if (terroristPoint != _terroristPoint)
        {
            float terroristBarFilled = (float)terroristPoint / 200;
            if (terroristBarFilled > 1)
                terroristBarFilled = 1;
            LeanTween.scaleX(terroristBar, terroristBarFilled, 1f);
            _terroristPoint = terroristPoint;
        }

        // Check Swat win
        if(swatPoint == 200)
        {
            middleFlag.sprite = blueFlag;
        }
        // Check Terroriss win
        if(terroristPoint == 200)
        {
            middleFlag.sprite = redFlag;
        } 
    }

    public void ResetForNewRound()
    {
        swatBar.transform.localScale = new Vector3(0f, 1f, 1f);
        terroristBar.transform.localScale = new Vector3(0f, 1f, 1f);
        middleFlag.sprite = whiteFlag;
        _swatPoint = 0;
        _terroristPoint = 0;
    }
}
