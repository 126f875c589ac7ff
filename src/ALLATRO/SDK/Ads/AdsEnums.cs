/*
 * Nested enums give fixed numeric codes for ad log status, platform, screen orientation and
 * display type.
 */
using UnityEngine;
namespace ALLATRO.SDK.Ads
{
	public class AdsEnums
	{
		public enum AdLogStatus
		{
			VIEW_ONLY = 1,
			CLICK = 2
		}
		public enum OS
		{
			ANDROID = 1,
			IOS = 2
		}
		public enum Orientation
		{
			PORTRAIT = 0,
			LANDSCAPE = 1
		}
		public enum ShowType
		{
			POPUP = 0,
			MORE_GAME = 1
		}
	}
}
