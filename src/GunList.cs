/*
 * Wraps a list of Gun entries. GetGunByID scans it in order and returns the first entry with a
 * matching ID, or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class GunList
{	
	public GunList (){
	}

	public List<com.miralio.strikeforce.Gun> Gun { get; set; }
	
	public com.miralio.strikeforce.Gun GetGunByID (int id)
	{
		for (int i = 0; i < this.Gun.Count; i++) {
			if (this.Gun [i].ID == id) {
				return this.Gun [i];
			}
		}
		return null;
	}
}
