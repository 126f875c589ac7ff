/*
 * Sets a grenade shop row's labels from Shop_Mapping's loaded language data when the row wakes, so
 * that singleton must be findable by then. The damage label is optional and is skipped when
 * unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrenadeRowMapping : MonoBehaviour {

	public	Text numberLabel;
	public Text damageLabel;
	public	Text equipLabel;

	private void Awake()
	{
		SetLanguage();
	}

	public void SetLanguage()
	{
		numberLabel.text = Shop_Mapping.Instance.dataLanguage.numberLabel;
		if (damageLabel != null)
		{
			damageLabel.text = Shop_Mapping.Instance.dataLanguage.damageLabel;
		}
		
		equipLabel.text = Shop_Mapping.Instance.dataLanguage.equipLabel;
	}
}
