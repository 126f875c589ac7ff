/*
 * Localizes the main menu's team, equipment, stat, free, multiplayer and mission labels. Unlike
 * the other screens, it caches the parsed MainMenu data and the language it was read for in static
 * fields that outlive this component. Init reads the JSON only when nothing is cached or
 * LanguageLoad.currentLanguage differs from the cached language. It then copies the cache to
 * dataLanguage and writes the labels.
 */
using UnityEngine;
using UnityEngine.UI;
public class MainMenu_Mapping : MonoBehaviour
{
    public Text changeTeam;
    public Text equipmentTitle;
    public Text HPStat;
    public Text criticalStat;
    public Text aimStat;
    public Text regenStat;
    public Text armorStat;
    public Text[] freeTitle;
    public Text multiPlayer;
    public Text misson;

    public MainMenuText dataLanguage;
    static Language curentLanguage;
    /// <summary>
    /// Being static, this survives OnDestroy and new instances of the component.
    /// </summary>
    static MainMenuText data;
    static MainMenu_Mapping instance;
    public static MainMenu_Mapping Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MainMenu_Mapping>();
                instance.Init();

            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            Init();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void Init()
    {
        
        // Trace: the first Init loads with language A, and a later menu object under A reuses the
        // cached data. Once currentLanguage becomes B, curentLanguage no longer matches and
        // LoadData runs.
        if (data == null || curentLanguage != LanguageLoad.currentLanguage)
        {
            LoadData();
        }
        dataLanguage = data;
        ChangeMainMenuLanguage();
    }

    void LoadData()
    {
        curentLanguage = LanguageLoad.currentLanguage;
        data = (MainMenuText)LanguageLoad.GetData(SceneID.MainMenu, LanguageLoad.currentLanguage);
    }

    /// <summary>
    /// Reads only dataLanguage, so calling this directly after a language change shows the old
    /// strings until Init refreshes the cache.
    /// </summary>
    public void ChangeMainMenuLanguage()
    {
        changeTeam.text = dataLanguage.changeTeam;
        equipmentTitle.text = dataLanguage.equipmentTitle;
        HPStat.text = dataLanguage.HPStat;
        criticalStat.text = dataLanguage.criticalStat;
        aimStat.text = dataLanguage.aimStat;
        regenStat.text = dataLanguage.regenStat;
        armorStat.text = dataLanguage.armorStat;
        for (int i = 0; i < freeTitle.Length; i++)
        {
            freeTitle[i].text = dataLanguage.freeTitle;
        }
        multiPlayer.text = dataLanguage.multiPlayer;
        misson.text = dataLanguage.misson;
    }
}
