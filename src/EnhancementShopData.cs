/*
 * Holds an id and the init and mul price and time integers, all zero until set.
 */
using UnityEngine;

public class EnhancementShopData
{
	public EnhancementShopData ()
	{
	}

	public int id { get; set; }
	public int init_price { get; set; }
	public int mul_price { get; set; }
	public int init_time { get; set; }
	public int mul_time { get; set; }
}
