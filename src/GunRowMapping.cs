/*
 * Writes the shop's localized stat and action labels onto one gun row in Awake, reading each
 * string from Shop_Mapping.Instance.dataLanguage. SetLanguage stays public so a row can be
 * refreshed later, and the shop singleton must resolve whenever it runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunRowMapping : MonoBehaviour {

	public Text damageLabel;
	public Text recoilLabel ;
	public Text fireRateLabel;
	public Text ammoLabel;
	public Text equipLabel;
	public Text upgradeLabel;

	private void Awake()
	{
		SetLanguage();
	}

	public void SetLanguage()
	{
		damageLabel.text = Shop_Mapping.Instance.dataLanguage.damageLabel;
		recoilLabel.text = Shop_Mapping.Instance.dataLanguage.recoilLabel;
		fireRateLabel.text = Shop_Mapping.Instance.dataLanguage.fireRateLabel;
		ammoLabel.text = Shop_Mapping.Instance.dataLanguage.ammoLabel;
		equipLabel.text = Shop_Mapping.Instance.dataLanguage.equipLabel;
		upgradeLabel.text = Shop_Mapping.Instance.dataLanguage.upgradeLabel;
	}
}
