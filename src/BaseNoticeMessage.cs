/*
 * Plain holders for localized text. BaseNoticeMessage keeps login-box connection notices in
 * several languages. EffectLanguage, GrenadeName and GeneralLanguageData only carry fields, and
 * GeneralLanguageData nests the other two beside rank names, weekday reward names and match terms.
 */
using UnityEngine;
/// <summary>
/// notice is displayed at login box if it happen
/// </summary>
public class BaseNoticeMessage
{
    /// <summary>
    /// Each array holds four versions of one notice, and the languages line up at the same index in
    /// both arrays, so one language index picks matching entries from each.
    /// </summary>
    public string[] reconnect = { "Network disconnected. Reconnecting...", "เครือข่ายถูกตัดการเชื่อมต่อ กำลังเชื่อมต่ออีกครั้ง...", "Mất kết nối. Đang thử lại...", "Network disconnected. Reconnecting..._FRENCH" };
    public string[] networkProblem = { "Network Connection Problem", "ปัญหาการเชื่อมต่อกับเครือข่าย", "Kết nối mạng có vấn đề!", "Network Connection Problem_FRENCH" };
}

public class EffectLanguage
{
	public string slow;
	public string stun;
	public string burn;
	public string poison;
	public string armorBreak;
	public string critical;
	public string stunIn;
	public string moveIn;
	public string dmgIn;
	public string armorIn;
	public string deal;
}
public class GeneralLanguageData
{
	public string[] playerRankName;
	public string[] soldierRankName;
	public string[] rewardDayOfWeek;
	public EffectLanguage effectLanguage;
	public GrenadeName grenadeName;

	public string kill;
	public string death;
	public string players;
	public string round;

	public string silver;
	public string gold;

}
public class GrenadeName
{
	public string grenade;
	public string explosive;
	public string flash;
	public string smoke;
}
