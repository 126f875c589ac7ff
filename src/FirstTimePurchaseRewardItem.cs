/*
 * Displays one selectable weapon reward. SetData fills the picture, name and dollar price, then
 * marks the item as owned when it is already in the inventory. Toggle changes call ScaleUp or
 * ScaleDown, which tween the item between scale 1.1 and 1, tint the toggle and track the tween's
 * progress in ItemState.
 */
using UnityEngine;
using UnityEngine.UI;

public class FirstTimePurchaseRewardItem : MonoBehaviour
{
    public WeaponCategory categoryWeapon;
    public int weaponID;
    public RectTransform rectTrans;
    public Toggle toggle;
    public Image weaponSprite;
    public Text weaponName;
    public Text weaponPrice;
    public GameObject possessed;
    public Text possessedText;
    /// <summary>
    /// Set to a SCALING state when a tween starts, and to its end state only in the tween's
    /// completion callback.
    /// </summary>
    public FirstTimePurchaseRewardItemState ItemState;

    Vector3 scaleUpVector = new Vector3(1.1f, 1.1f, 1f);
    Vector3 scaleDownVector = new Vector3(1f, 1f, 1f);

    void Start()
    {
        toggle.onValueChanged.AddListener(ChangeValueToggle);
        // Unselected items start greyed at half brightness; selected ones keep the toggle's own
        // colour until ChangeValueToggle runs.
        if (toggle.isOn == false)
        {
            toggle.image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
        this.transform.localScale = scaleDownVector;
        ItemState = FirstTimePurchaseRewardItemState.NORMAL;
        LeanTween.init();
    }

    public void CheckHaveInInventory()
    {
        if (DataCache.inventoryController.HaveWeapon(categoryWeapon, weaponID))
        {
            possessed.SetActive(true);
            possessedText.text = FirstTimePurchaseLanguageMap.Instance.dataLanguage.possessedText;
            // Disabling the toggle is what keeps an owned weapon from being preselected or picked
            // in the first-purchase panel.
            toggle.interactable = false;
            weaponSprite.color = new Color(0.2f, 0.2f, 0.2f, 1f);
        }
        else
        {
            possessed.SetActive(false);
            weaponSprite.color = Color.white;
        }
    }

    public void SetData(FIRST_TIME_PURCHASE_REWARD data)
    {
        categoryWeapon = (WeaponCategory)data.weaponCategory;
        WeaponJson weaponStats;
        weaponStats = DataLoader.GetWeapon(data.weaponId, categoryWeapon);
        weaponID = data.weaponId;
        weaponSprite.sprite = GunSpriteList.Instance.GetWeaponSprite(weaponID, categoryWeapon);
        weaponName.text = weaponStats.NAME;
        weaponPrice.text = weaponStats.DOLLAR_PRICE.ToString();
        CheckHaveInInventory();
    }

    /// <summary>
    /// Also plays the button sound, so it sounds on each toggle change and on each direct call.
    /// </summary>
    public void ChangeValueToggle(bool isOn)
    {
        if (isOn)
        {
            ScaleUp(.3f);
        }
        else
        {
            ScaleDown(.3f);
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public void ScaleUp(float scaleTime)
    {
        ItemState = FirstTimePurchaseRewardItemState.SCALING_UP;
        // Moved last among its siblings so the enlarged item draws over its neighbours.
        rectTrans.SetAsLastSibling();
        LeanTween.scale(gameObject, scaleUpVector, scaleTime).setOnComplete(() =>
        {
            ItemState = FirstTimePurchaseRewardItemState.SCALED_UP;
        });
        toggle.image.color = Color.white;
    }
    public void ScaleDown(float scaleTime)
    {
        ItemState = FirstTimePurchaseRewardItemState.SCALING_DOWN;
        LeanTween.scale(gameObject, scaleDownVector, scaleTime).setOnComplete(() =>
        {
            ItemState = FirstTimePurchaseRewardItemState.NORMAL;
        });
        toggle.image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
    }
}
