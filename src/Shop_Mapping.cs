/*
 * Localizes the shop's change team, multiplayer and mission labels and its two free labels from
 * the Shop data for the current language. A static field holds the component set by Awake or by
 * the first Instance read, and OnDestroy clears it.
 */
using UnityEngine;
using UnityEngine.UI;
public class Shop_Mapping : MonoBehaviour
{
    public Text changeTeamText;
    public Text freeGoldLabel;
    public Text freeSliverLabel;
    public Text multiplayerLabel;
    public Text missonLabel;
    public ShopText dataLanguage;

    static Shop_Mapping instance;
    public static Shop_Mapping Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Shop_Mapping>();
                instance.ChangeShopLanguage();

            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            ChangeShopLanguage();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ChangeShopLanguage()
    {
        dataLanguage = (ShopText)LanguageLoad.GetData(SceneID.Shop, LanguageLoad.currentLanguage);
        changeTeamText.text = dataLanguage.changeTeamText;
        // The gold and silver free labels both read freeLabel, so one JSON entry drives both.
        freeGoldLabel.text = dataLanguage.freeLabel;
        freeSliverLabel.text = dataLanguage.freeLabel;
        multiplayerLabel.text = dataLanguage.multiplayerLabel;
        missonLabel.text = dataLanguage.missonLabel;
    }
}
