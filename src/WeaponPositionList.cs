/*
 * Holds the swich_gun list of WeaponPositionElement entries, null until assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponPositionList
{
	public WeaponPositionList ()
	{
	}

	public List<WeaponPositionElement> swich_gun { get; set; }
}
