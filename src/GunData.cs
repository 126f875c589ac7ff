/*
 * Holds one GunList for each of five categories; each is null until assigned.
 */
using UnityEngine;

public class GunData
{
	public GunData ()
	{
	}

	public GunList MEDIC { get; set; }		
	public GunList ASSASSIN { get; set; }	
	public GunList TANK { get; set; }		
	public GunList COMMANDO { get; set; }	
	public GunList PISTOL { get; set; }

}
