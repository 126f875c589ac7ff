/*
 * Drives one row of a Unity mission list: SetInfo fills the title, map sprite, position and scale,
 * and SetStar shows the level out of 12 and animates its frame. Selecting the row brightens the
 * map and reports its id to the shared mission state and the menu; deselecting dims it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionRow : MonoBehaviour
{
	[HideInInspector]
	public int id;
	public Text title;
	public Image missionMap;
	public Text missionStar;
	public Image missionStarFrame;
	/// <summary>
	/// Dimmed tint for an unselected row: white at about 36% alpha.
	/// </summary>
	private Color missionColor = new Color(1f, 1f, 1f, 0.36078432f);
	/// <summary>
	/// Reused buffer whose z stays 1, since only x and y are overwritten.
	/// </summary>
	private Vector3 mapScale = Vector3.one;

	public void OnMissionRowSelected(bool isSelected)
	{
		if (isSelected)
		{
			missionMap.color = Color.white;
			// Stores the id in the static MissionData before notifying the menu.
			MissionData.missionID = id;
			MissionMenu.Instance.OnSelectMissionRow(id);
			MenuSoundManager.Instance.PlayButtonPress();
		}
		else
		{
			missionMap.color = missionColor;
		}
	}

	public void FocusMissionRow()
	{
		missionMap.color = Color.white;
	}

	public void SetInfo(MissionInfo missionInfo, MissionMapPositionItem missionMapPositionItem)
	{
		title.text = MissionDescMapping.Instance.dataLanguage["name" + missionInfo.id].ToString();
		missionMap.sprite = MissionMenu.Instance.mapPreview[missionInfo.map];
		missionMap.SetNativeSize();
		Vector3 anchoredPosition = missionMap.rectTransform.anchoredPosition;
		anchoredPosition.x = missionMapPositionItem.x;
		anchoredPosition.y = missionMapPositionItem.y;
		missionMap.rectTransform.anchoredPosition = anchoredPosition;
		mapScale.x = missionMapPositionItem.w;
		mapScale.y = missionMapPositionItem.h;
		missionMap.rectTransform.localScale = mapScale;
	}

	public void SetStar(int level, MissionDifficulty missionDifficulty)
	{
		missionStar.text = level + "/12";
		// A level of 0 or less shows, for example, "0/12", hides the frame and skips the
		// animation.
		if (level <= 0)
		{
			missionStarFrame.gameObject.SetActive(false);
			return;
		}
		missionStarFrame.gameObject.SetActive(true);
		// Tweens from 0.5 to 1 over 1.5 seconds, passing each value to UpdateStarFrame.
		LeanTween.value(base.gameObject, UpdateStarFrame, 0.5f, 1f, 1.5f).setEase(LeanTweenType.easeOutElastic);
	}

	private void UpdateStarFrame(float scaleFactor)
	{
		Vector3 localScale = missionStarFrame.rectTransform.localScale;
		localScale.x = scaleFactor;
		localScale.y = scaleFactor;
		missionStarFrame.rectTransform.localScale = localScale;
	}
}
