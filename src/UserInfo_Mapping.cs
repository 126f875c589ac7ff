/*
 * Localizes the user info panel's section, stat, match-record and quit labels for the current
 * language, fetched under SceneID.UserInfo. Only caption labels are set here, so values written
 * into other Text fields by other code are left alone. The static instance fills on its first
 * claim, by Awake or the lazy Instance getter, and is cleared in OnDestroy so the next scene's
 * panel can claim it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserInfo_Mapping : MonoBehaviour {

	public Text statusLabel;
	public Text statisticsLabel;
	public Text soldierLabel;
	public Text changeNameLabel;
	public Text hpStatLabel;
	public Text criticalStatLabel;
	public Text aimStatLabel;
	public Text regenStatLabel;
	public Text armorStatLabel;
	public Text wonRounds;
	public Text lostRounds;
	public Text wonMatches;
	public Text lostMatches;
	public Text ratioKD;
	/// <summary>
	/// ratio and ratioKD are separate labels, each filled from its own entry.
	/// </summary>
	public Text ratio;
	/// <summary>
	/// kill and death are declared but not assigned in ChangeUserInfoLanguage: UserInfoMenu writes
	/// the player's kills and deaths into them.
	/// </summary>
	public Text kill;
	public Text death;
	public Text quit;

	[HideInInspector] public UserInfoText dataLanguage;

	static UserInfo_Mapping instance;
	/// <summary>
	/// When Awake has not run yet, the getter searches the scene and fills the labels itself; Awake
	/// then sees the slot taken and skips a second fill.
	/// </summary>
	public static UserInfo_Mapping Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<UserInfo_Mapping>();
				instance.ChangeUserInfoLanguage(); ;
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			ChangeUserInfoLanguage();
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void ChangeUserInfoLanguage()
	{
		// The cast requires GetData to return a UserInfoText for this scene id; any other type
		// throws InvalidCastException.
		dataLanguage = (UserInfoText)LanguageLoad.GetData(SceneID.UserInfo, LanguageLoad.currentLanguage);

		// Order of assignment does not matter here, since each label takes an independent string.
		wonRounds.text = dataLanguage.wonRounds;
		lostRounds.text = dataLanguage.lostRounds;
		wonMatches.text = dataLanguage.wonMatches;
		lostMatches.text = dataLanguage.lostMatches;
		ratioKD.text = dataLanguage.ratioKD;
		ratio.text = dataLanguage.ratio;
		quit.text = dataLanguage.quit;
		statusLabel.text = dataLanguage.statusLabel;
		statisticsLabel.text = dataLanguage.statisticsLabel;
		soldierLabel.text = dataLanguage.soldierLabel;
		changeNameLabel.text = dataLanguage.changeNameLabel;
		hpStatLabel.text = dataLanguage.hpStatLabel;
		criticalStatLabel.text = dataLanguage.criticalStatLabel;
		aimStatLabel.text = dataLanguage.aimStatLabel;
		regenStatLabel.text = dataLanguage.regenStatLabel;
		armorStatLabel.text = dataLanguage.armorStatLabel;
	}
}
