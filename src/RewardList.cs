/*
 * Holds a list of RewardItem entries, null until assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardList{

	public RewardList ()
    {
	}

    public List<RewardItem> data { get; set; }
}
