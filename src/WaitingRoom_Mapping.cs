/*
 * Localizes the waiting room's team column headers, kick and ready buttons, and zombie mode notice
 * for the current language, fetched under SceneID.WaitingRoom. The notice text also embeds the
 * zombie time windows read from the signalR zombie hub's controller. That chain must be populated
 * when the fill runs, which happens on the first claim of the static instance, by Awake or the
 * Instance getter.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class WaitingRoom_Mapping : MonoBehaviour {

	/// <summary>
	/// Fields are public and also marked SerializeField; being public already makes them
	/// inspector-assigned.
	/// </summary>
	[SerializeField] public Text headerClassSwat;
	[SerializeField] public Text headerClassTerrorist;
	[SerializeField] public Text headerNameSwat;
	[SerializeField] public Text headerNameTerrorist;
	[SerializeField] public Text headerReadySwat;
	[SerializeField] public Text headerReadyTerrorist;
	[SerializeField] public Text kickLabel;
	[SerializeField] public Text readyLabelBtnNormal;
	[SerializeField] public Text readyLabelBtnZombie;

	/// <summary>
	/// The zombie layout has its own header set, filled from the same three header strings as the
	/// team columns.
	/// </summary>
	[SerializeField] public Text headerClassZombie;
	[SerializeField] public Text headerNameZombie;
	[SerializeField] public Text headerReadyZombie;

	[SerializeField] public Text noticeZombieLabel;
	[SerializeField] public Text noticeZombieContent;

	[HideInInspector] public WaitingRoomText dataLanguage;

	static WaitingRoom_Mapping instance;
	public static WaitingRoom_Mapping Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<WaitingRoom_Mapping>();
				instance.ChangeWaitingRoomLanguage();
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			ChangeWaitingRoomLanguage();
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void ChangeWaitingRoomLanguage()
	{
		dataLanguage = (WaitingRoomText)LanguageLoad.GetData(SceneID.WaitingRoom, LanguageLoad.currentLanguage);

		headerClassSwat.text = dataLanguage.headerClass;
		headerClassTerrorist.text = dataLanguage.headerClass;
		headerNameSwat.text = dataLanguage.headerName;
		headerNameTerrorist.text = dataLanguage.headerName;
		headerReadySwat.text = dataLanguage.headerReady;
		headerReadyTerrorist.text = dataLanguage.headerReady;
		kickLabel.text = dataLanguage.kickLabel;
		// Normal and zombie ready buttons share the ready string.
		readyLabelBtnNormal.text =		dataLanguage.readyLabel;
		readyLabelBtnZombie.text =		dataLanguage.readyLabel;

		headerClassZombie.text = dataLanguage.headerClass;
		headerNameZombie.text = dataLanguage.headerName;
		headerReadyZombie.text = dataLanguage.headerReady;

		noticeZombieLabel.text = dataLanguage.noticeZombieLabel;

		string noticeTime = string.Empty;
		// Each entry supplies a start and an end; their hours and minutes become one "H:MM - H:MM"
		// range in the notice.
		List<ZOMBIE_TIME> times = GameManager.Instance.signalR.zombieHub.controller.zombieTimeList;
		for (int i = 0; i < times.Count; i++)
		{
			StringBuilder builderStart = new StringBuilder();
			// Hours print without padding and minutes with two digits, so 9 h 5 min gives "9:05"
			// and 13 h 30 min gives "13:30".
			builderStart.AppendFormat("{0:0}:", times[i].start.TimeOfDay.Hours);
			builderStart.AppendFormat("{0:00}", times[i].start.TimeOfDay.Minutes);

			StringBuilder builderEnd = new StringBuilder();
			builderEnd.AppendFormat("{0:0}:", times[i].end.TimeOfDay.Hours);
			builderEnd.AppendFormat("{0:00}", times[i].end.TimeOfDay.Minutes);

			noticeTime += builderStart.ToString() + " - " + builderEnd.ToString();
			// The localized joining word goes only between ranges, never after the last; two
			// windows 12:00-13:30 and 20:00-21:00 become "12:00 - 13:30" + and + "20:00 - 21:00".
			if (i < times.Count - 1) {
				noticeTime += dataLanguage.and;
			}
			
		}

		// With an empty time list, noticeTime stays empty and the content becomes part1 and part2
		// separated by two spaces.
		noticeZombieContent.text = string.Format("{0} {1} {2}", dataLanguage.noticeZombieTextPart1, noticeTime, dataLanguage.noticeZombieTextPart2);
	}
}
