/*
 * Localizes the zombie-mode scoreboard headers. The ZombieGUI JSON resource for the current
 * language is cached statically across instances and reloaded only when
 * LanguageLoad.currentLanguage changes. Awake or the Instance getter registers the first object
 * and runs Init, which loads if needed and then applies the headers through ChangeLanguage.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

/// <summary>
/// Zombie GUI language data.
/// </summary>
public class ZombieGUILanguageData : IText
{
	public string respawnNow;
	public string moreBullet;
	public string notEnoughGold;
	public string headerTop;
	public string headerName;
	public string headerSupport;
	public string headerProtect;
	public string headerScore;
	public string wave;
	public string fixWall;
	public string help;
}

/// <summary>
/// Zombie GUI language map.
/// </summary>
public class ZombieGUILanguageMap : MonoBehaviour
{
	public Text headerTopPause;
	public Text headerNamePause;
	public Text headerSupportPause;
	public Text headerProtectPause;
	public Text headerScorePause;
	public Text headerKillPause;

	public Text headerScoreEnd;
	public Text headerNameEnd;
	public Text headerTopEnd;

	public ZombieGUILanguageData dataLanguage;
	/// <summary>
	/// Static, so every instance shares one load per language.
	/// </summary>
	private static ZombieGUILanguageData data;
	private static Language currentLanguage;
	private static ZombieGUILanguageMap instance;

	void Awake ()
	{
		if (instance == null)
		{
			instance = this;
            Init();
		}
	}

    public static ZombieGUILanguageMap Instance
    {
        get
        {
            if (instance == null)
            {
                // Expects an active ZombieGUILanguageMap in the loaded scenes.
                instance = GameObject.FindObjectOfType<ZombieGUILanguageMap>();
                instance.Init();
            }
            return instance;
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void Init()
    {
        if (data == null || currentLanguage != LanguageLoad.currentLanguage)
        {
            LoadData();
        }
        dataLanguage = data;
        ChangeLanguage();
    }

    public void LoadData()
    {
        currentLanguage = LanguageLoad.currentLanguage;
        var nameData = "Data/Language/" + LanguageLoad.currentLanguage.ToString() + "/ZombieGUI";
        data = JsonConvert.DeserializeObject<ZombieGUILanguageData>(LanguageLoad.LoadTextFromResource(nameData));
    }

	/// <summary>
	/// The pause and end tables share the same top, name and score strings, so each of these is
	/// written twice.
	/// </summary>
	public void ChangeLanguage()
	{
		headerTopPause.text = dataLanguage.headerTop;

		headerNamePause.text = dataLanguage.headerName;

		headerSupportPause.text = dataLanguage.headerSupport;

		headerProtectPause.text = dataLanguage.headerProtect;

		headerScorePause.text = dataLanguage.headerScore;

		// The kill header comes from DataLoader.generalLanguage rather than this class's data, so
		// that general language data must already be loaded before Init runs.
		headerKillPause.text = DataLoader.generalLanguage.kill;

		headerScoreEnd.text = dataLanguage.headerScore;

		headerNameEnd.text = dataLanguage.headerName;

		headerTopEnd.text = dataLanguage.headerTop;
	}
}
