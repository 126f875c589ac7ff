/*
 * Reads settings of time-limited game events from the event list cached on GameManager's signalR
 * object. IsInEventTime picks the matching active event at server-adjusted time. GetEventData
 * returns that event's string map, the typed overloads pull numbers out of it, and GetSalePrice
 * uses one of those numbers to discount a price.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class EventUtils {
	public static Dictionary<string, string> GetEventData (GameEventData.EVENT_TYPE eventType)
	{
		GameEvent e = IsInEventTime (eventType);
		if (e != null) {
			return e.eventData;
		}
		
		return null;
	}
	
	public static int GetEventData (Dictionary<string, string> data, string key, int defaultValue)
	{
		int result = defaultValue;
		// A missing key yields defaultValue. data must not be null, so callers check the result of
		// the first overload before calling this one.
		if (data.ContainsKey (key)) {
			int.TryParse (data [key], out result);
		}
		return result;
	}
	
	public static float GetEventData (Dictionary<string, string> data, string key, float defaultValue)
	{
		float result = defaultValue;
		if (data.ContainsKey (key)) {
			// Invariant culture makes "0.25" parse the same whatever decimal separator the device
			// uses.
			float.TryParse (data [key], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
		}
		return result;
	}
	
	public static int GetSalePrice (GameEventData.EVENT_TYPE eventType, int requiredMoney)
	{
		if (requiredMoney > 0) {
			float saleValue = 0;
			Dictionary<string, string> data = GetEventData (eventType);
			if (data != null) {
				saleValue = GetEventData (data, "1", saleValue);
			}
			
			// For example, requiredMoney 1000 with a value of 0.25 gives 1000 - 250 = 750. A value
			// of 1 or more takes the price to 0 or below, which is then raised to 1. A zero or
			// negative requiredMoney is returned unchanged.
			requiredMoney -= Mathf.RoundToInt (requiredMoney * saleValue);
			if (requiredMoney <= 0) {
				requiredMoney = 1;
			}
		}
		
		return requiredMoney;
	}
	
	public static GameEvent IsInEventTime(GameEventData.EVENT_TYPE eventType)
	{
		GameEvent result = null;
		
		int eventTypeInt = (int)eventType;
		// The local clock is shifted by deltaSecondsWithServer, so activity checks follow server
		// time rather than the device clock.
		DateTime dateTimeNow = System.DateTime.Now.AddSeconds (GameManager.instance.signalR.deltaSecondsWithServer);
		
		List<GameEvent> eventList = GameManager.instance.signalR.dataCache.EVENT_LIST;
		if (eventList != null) {
			// Because the scan runs from the end, the last matching entry in the list wins. The
			// result stays null if nothing matches or the list is null.
			for (int i = eventList.Count - 1; i > -1; i--) {
				if (eventList [i].EVENT.event_id == eventTypeInt && eventList [i].IsActive (dateTimeNow) && eventList [i].occurTime.IsInOccurTime(dateTimeNow)) {
					result = eventList [i];
					break;
				}
			}
		}
		
		return result;
	}
}
