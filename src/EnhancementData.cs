/*
 * Plain data holder: a list of EnhancementShopData entries plus one EnhancementWeaponStatus for
 * each of six categories. Every property is null until set.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnhancementData
{
	
	public EnhancementData(){
	}
	
	public List<EnhancementShopData> DATA { get; set; }
	public EnhancementWeaponStatus MEDIC { get; set; }
	public EnhancementWeaponStatus ASSASSIN { get; set; }
	public EnhancementWeaponStatus TANK { get; set; }
	public EnhancementWeaponStatus COMMANDO { get; set; }
	public EnhancementWeaponStatus COMMON { get; set; }
	public EnhancementWeaponStatus KNIFE { get; set; }
}
