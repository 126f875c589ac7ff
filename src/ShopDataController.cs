using UnityEngine.UI;

/// <summary>
/// Shop helpers: weapon rank stars and the local copy of equip changes sent to the server.
/// </summary>
public class ShopDataController
{
    /// <summary>
    /// Shows the first rank stars and hides the rest.
    /// </summary>
    public void SetRank(Image[] stars, int rank)
    {
        if (stars == null)
        {
            return;
        }
        for (int i = 0; i < stars.Length; i++)
        {
            if (stars[i] != null)
            {
                stars[i].gameObject.SetActive(i < rank);
            }
        }
    }

    public void EquipPrimaryWeapon(SoldierClass soldierClass, int weaponID)
    {
        DataCache.soldierController.SetPrimaryWeaponID(soldierClass, weaponID);
    }

    public void EquipSecondaryWeapon(SoldierClass soldierClass, int weaponID)
    {
        DataCache.soldierController.SetSecondaryWeaponID(soldierClass, weaponID);
    }
}
