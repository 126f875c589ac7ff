/*
 * Plain data holder for one sword entry: ID, name, rank, REQUIRED, damage and two prices.
 */
using UnityEngine;

public class SwordData{

	public SwordData ()
    {
	}

    public int ID { get; set; }
    public string NAME { get; set; }
    public int RANK { get; set; }
    public int REQUIRED { get; set; }
    public int DAMAGE { get; set; }
    public int COIN_PRICE { get; set; }
    public int DOLLAR_PRICE { get; set; }
}
