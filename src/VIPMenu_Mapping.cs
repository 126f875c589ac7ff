/*
 * Localizes the VIP purchase menu's gold and silver membership titles, durations, descriptions and
 * action labels for the current language, fetched under SceneID.VipMenu. The static instance fills
 * on its first claim, by Awake or the Instance getter, and OnDestroy frees it for the next scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class VIPMenu_Mapping : MonoBehaviour {

	public Text goldMemberTitle;
	/// <summary>
	/// The upgrade panel shows the same gold title and descriptions as the purchase panel, so both
	/// are written from the same entries.
	/// </summary>
	public Text goldMemberTitleUpgrade;
	public Text goldDuration;
	public Text goldDesc1;
	public Text goldDesc2;
	public Text goldDescUpgrade1;
	public Text goldDescUpgrade2;
	/// <summary>
	/// Silver fields keep the sliver spelling used by the data class's field names.
	/// </summary>
	public Text sliverMemberTitle;
	public Text sliverDuration;
	public Text sliverDesc1;
	public Text sliverDesc2;
	public Text remainingTimeLabel;
	public Text purchaseLabel;
	public Text upgradeLabel;

	[HideInInspector] public VIPMenuText dataLanguage;

	static VIPMenu_Mapping instance;
	public static VIPMenu_Mapping Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<VIPMenu_Mapping>();
				instance.ChangeVipMenuLanguage();
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			ChangeVipMenuLanguage();
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void ChangeVipMenuLanguage()
	{
		dataLanguage = (VIPMenuText)LanguageLoad.GetData(SceneID.VipMenu, LanguageLoad.currentLanguage);

		goldMemberTitle.text = dataLanguage.vipGoldName; ;
		goldMemberTitleUpgrade.text = dataLanguage.vipGoldName; ;
		goldDuration.text = dataLanguage.goldDuration;
		goldDesc1.text = dataLanguage.goldDesc1;
		goldDesc2.text = dataLanguage.goldDesc2;
		// The upgrade descriptions reuse goldDesc1 and goldDesc2, so editing those entries changes
		// both panels.
		goldDescUpgrade1.text = dataLanguage.goldDesc1;
		goldDescUpgrade2.text = dataLanguage.goldDesc2;
		sliverMemberTitle.text = dataLanguage.vipSilverName;
		sliverDuration.text = dataLanguage.sliverDuration;
		sliverDesc1.text = dataLanguage.sliverDesc1;
		sliverDesc2.text = dataLanguage.sliverDesc2;
		remainingTimeLabel.text = dataLanguage.remainingTimeLabel;
		purchaseLabel.text = dataLanguage.purchaseLabel;
		upgradeLabel.text = dataLanguage.upgradeLabel;
}
}
