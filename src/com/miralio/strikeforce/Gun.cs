using UnityEngine;

namespace com.miralio.strikeforce {
/// <summary>
/// Lives in its own namespace, so other files name it as com.miralio.strikeforce.Gun.
/// </summary>
public class Gun
{
	public Gun ()
	{
	}

	public int ID { get; set; }
	public string NAME { get; set; }
	public int RANK { get; set; }
	public int REQUIRED { get; set; }
	public int DAMAGE { get; set; }
	public float ACCURACY { get; set; }
	public float RANGE { get; set; }
	public float FIRE_RATE { get; set; }
	public int AMMO_PER_CLIP { get; set; }
	public int NUMBER_AMMO_CLIP { get; set; }
	public int COIN_PRICE { get; set; }
	public int DOLLAR_PRICE { get; set; }
}
}
