/*
 * Fills one row of a combo pack display from a COMBO_ITEM. The price is always set first. The item
 * type then decides which of the gun picture, the silver icon and the grenade icons are shown, and
 * what name text is set. SetName hides the name label for null or empty text, and SetPrice clamps
 * negative prices to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboItemRow : MonoBehaviour
{
    public Image gunImage;
    public Image silverImage;
    public Text nameItem;
    public Text priceItem;
    public Image[] grenadeImages;
    public Sprite[] grenadeSprite;


    public void SetData(COMBO_ITEM itemData)
    {
        SetPrice(itemData.price);
        // The type and category fields are integers cast to enums. CHEST and any unknown type
        // change nothing beyond the price already set.
        switch ((ComboItem)(itemData.type))
        {
            case ComboItem.WEAPON:
                WeaponCategory category = (WeaponCategory)(itemData.weaponCategory);
                WeaponJson data = DataLoader.GetWeapon(itemData.ItemId, category);
                gunImage.enabled = true;
                gunImage.sprite = GunSpriteList.Instance.GetWeaponSprite(itemData.ItemId, category);
                SetName(data.NAME);
                silverImage.enabled = false;
                foreach (Image item in grenadeImages)
                {
                    item.enabled = false;
                }
                break;

            case ComboItem.GRENADE:
                gunImage.enabled = false;
                silverImage.enabled = false;

                // Only ids 1 to 3 are handled: each picks a localized grenade name and, below,
                // grenadeSprite index ItemId - 1, so id 2 uses sprite 1. Any other id returns
                // here, after the gun and silver images are hidden but before the grenade images
                // are touched.
                if (itemData.ItemId == 1)
                {
                    // The quantity follows the localized name, so 3 explosive grenades read as
                    // that name, then " : 3".
                    SetName(DataLoader.generalLanguage.grenadeName.explosive + " : " + itemData.quantity); 
                }
                else if (itemData.ItemId == 2)
                {
                    SetName(DataLoader.generalLanguage.grenadeName.flash + " : " + itemData.quantity);                    
                }
                else if (itemData.ItemId == 3)
                {
                    SetName(DataLoader.generalLanguage.grenadeName.smoke + " : " + itemData.quantity);
                }
                else
                {
                    return;
                }

                foreach (Image item in grenadeImages)
                {
                    item.enabled = true;
                    item.sprite = grenadeSprite[itemData.ItemId - 1];
                }
                break;

            case ComboItem.SILVER:
                gunImage.enabled = false;
                silverImage.enabled = true;
                // Here the quantity comes first, so 500 silver reads as "500 " followed by the
                // localized silver word.
                SetName(itemData.quantity.ToString() + " " + DataLoader.generalLanguage.silver);
                foreach (Image item in grenadeImages)
                {
                    item.enabled = false;
                }
                break;

            case ComboItem.CHEST:
                break;

            default:
                break;
        }
    }

    public void SetName(string name)
    {
        if (string.IsNullOrEmpty(name) == false)
        {
            nameItem.enabled = true;
            nameItem.text = name;
        }
        else
        {
            nameItem.enabled = false;
        }
    }
    public void SetPrice(int price)
    {
        if (price < 0)
        {
            // A price of -5 is shown as 0.
            price = 0;
        }
        priceItem.text = price.ToString();
    }

}
