/*
 * Localizes a knife row's damage, equip and upgrade labels from Shop_Mapping's loaded data when
 * the row wakes, and again whenever SetLanguage is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class KnifeRowMapping : MonoBehaviour {

	public Text damageLabel;
	public Text equipLabel;
	public Text upgradeLabel;

	private void Awake()
	{
		SetLanguage();
	}

	public void SetLanguage()
	{
		damageLabel.text = Shop_Mapping.Instance.dataLanguage.damageLabel;
		equipLabel.text = Shop_Mapping.Instance.dataLanguage.equipLabel;
		upgradeLabel.text = Shop_Mapping.Instance.dataLanguage.upgradeLabel;
	}
}
