using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Header bar of the menu scenes: the player's gold and silver, name, level and rank, the rank
/// icons of both sides, the dialog that offers to buy a trial weapon, and the buttons to training,
/// the region choice, the guide, the rate dialog, feedback and the leaderboard.
/// </summary>
public class HeaderMenu : MonoBehaviour
{
    public Text goldText;
    public Text silverText;

    public Text playerName;
    public Text playerLevel;
    public Text rankName;
    public Image rankIcon;
    public Image expProgress;

    /// <summary>
    /// Rank icons indexed by ServiceUtils.GetSoldierRankIndex, one list per side.
    /// </summary>
    public Sprite[] swatRankSprite;
    public Sprite[] terroristRankSprite;

    public TrialWeaponBuyDialog trialWeaponBuyDialog;
    public RateMenu rateMenu;
    public Ranking leaderboard;

    private static HeaderMenu instance;

    public static HeaderMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<HeaderMenu>();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        if (GameManager.Instance != null && GameManager.Instance.signalR != null && GameManager.Instance.signalR.dataCache.PLAYER != null)
        {
            SetPlayerInfo((SoldierClass)GameManager.Instance.signalR.dataCache.PLAYER.selected_class);
            SetMoney();
            // Trial weapons whose event period is over are taken back here, with an offer to buy them.
            DataCache.eventController.UpdateEvent();
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    #region Money
    /// <summary>
    /// Writes both labels from the cached player; does nothing in a scene without a header.
    /// </summary>
    public static void SetMoney()
    {
        if (Instance == null || GameManager.Instance == null || GameManager.Instance.signalR == null)
        {
            return;
        }
        PLAYER player = GameManager.Instance.signalR.dataCache.PLAYER;
        if (player != null)
        {
            SetGold(player.dollar);
            SetSilver(player.coin);
        }
    }

    public static void SetGold(int gold)
    {
        if (Instance != null)
        {
            Instance.goldText.text = gold.ToString();
        }
    }

    public static void SetSilver(int silver)
    {
        if (Instance != null)
        {
            Instance.silverText.text = silver.ToString();
        }
    }
    #endregion

    #region Player
    /// <summary>
    /// Fills the player's name and the level, experience and rank of the given soldier class.
    /// </summary>
    public void SetPlayerInfo(SoldierClass soldierClass)
    {
        playerName.text = GameManager.Instance.signalR.dataCache.PLAYER.player_name;

        int exp = DataCache.soldierController.GetSoldierEXP(soldierClass);
        int level = DataCache.soldierController.GetSoldierLevel(soldierClass);
        playerLevel.text = "LEVEL " + level;
        if (expProgress != null)
        {
            expProgress.fillAmount = DataCache.soldierController.GetEXPProgressForLevelUp(exp) / (float)DataCache.soldierController.GetEXPRequiredForLevelUp(level);
        }

        // Rank names are stored with underscores, e.g. "first_class" is shown as "FIRST CLASS".
        rankName.text = DataLoader.generalLanguage.soldierRankName[ServiceUtils.GetSoldierRankIndex(level)].ToString().Replace('_', ' ').ToUpper();
        rankIcon.sprite = GetSoldierRankIcon(level);
    }

    /// <summary>
    /// The rank icon of a soldier level, from the set of the side chosen in the character selector.
    /// </summary>
    public Sprite GetSoldierRankIcon(int level)
    {
        int index = ServiceUtils.GetSoldierRankIndex(level);
        if (CharacterSelector.selectedCharacterSide == CharacterSelector.CharacterSide.SWAT)
        {
            return swatRankSprite[index];
        }
        return terroristRankSprite[index];
    }
    #endregion

    /// <summary>
    /// Offers to buy a trial weapon. While the weapon is still free in its event the offer is made
    /// because a trial weapon cannot be upgraded; once the event dropped it the trial has expired.
    /// </summary>
    public void OpenBuyTrialWeapon(int weaponID, WeaponCategory weaponCategory)
    {
        InventoryItem item = new InventoryItem();
        item.weaponID = weaponID;
        item.weaponCategory = weaponCategory;
        // A class gun belongs to its class; pistols and knives to the player's selected class.
        item.ownerSoldierClass = CharacterSelector.GetSoldierClass(weaponCategory, (SoldierClass)GameManager.Instance.signalR.dataCache.PLAYER.selected_class);

        OpenCause cause = DataCache.eventController.IsFreeWeapon(weaponCategory, weaponID) ? OpenCause.TRIAL_ENHANCE : OpenCause.TRIAL_EXPIRED;
        trialWeaponBuyDialog.Open(item, cause);
    }

    #region Buttons
    public void TrainingOnClick()
    {
        MenuSoundManager.Instance.PlayButtonPress();
        GameManager.playMode = PlayMode.OFFLINE;
        SceneManager.LoadScene("ChooseMapOffline");
    }

    public void SwitchRegionOnClick()
    {
        MenuSoundManager.Instance.PlayButtonPress();
        SceneManager.LoadScene("Login");
    }

    public void GuideOnClick()
    {
        MenuSoundManager.Instance.PlayButtonPress();
        BaseTutorialMenu.StartTutorial();
    }

    public void RateOnClick()
    {
        MenuSoundManager.Instance.PlayButtonPress();
        rateMenu.rateDialog.SetActive(true);
    }

    public void FeedbackOnClick()
    {
        MenuSoundManager.Instance.PlayButtonPress();
        CustomerCareController.OpenMoreGameURL();
    }

    public void LeaderboardOnClick()
    {
        MenuSoundManager.Instance.PlayButtonPress();
        leaderboard.gameObject.SetActive(true);
    }
    #endregion
}
