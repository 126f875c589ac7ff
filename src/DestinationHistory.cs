/*
 * Records a position together with the time in milliseconds at construction.
 */
using UnityEngine;

public class DestinationHistory
{
	public DestinationHistory (Vector3 _position)
	{
		this.position = _position;
		this.time = TimeUtils.GetCurrentTimeInMilisecond();
	}

	public Vector3 position { get; set; }
	public long time { get; set; }
}
