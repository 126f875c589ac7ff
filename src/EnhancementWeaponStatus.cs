/*
 * Holds four stat values, two ints and two floats, zero by default.
 */
using UnityEngine;

public class EnhancementWeaponStatus
{
	
	public EnhancementWeaponStatus(){
	}

	public int dmg { get; set; }
	public float rof { get; set; }
	public float acc { get; set; }
	public int amm { get; set; }
}
