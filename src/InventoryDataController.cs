using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The weapons and grenades the player owns. INVENTORY keeps each weapon list as a JSON array of
/// weapon IDs: one per class gun, and "common" for what every class uses, pistols and knives
/// (knife IDs start at 10000). InitInventory reads them after every INVENTORY update, and
/// AddWeapon writes the change back so the cached INVENTORY stays the same as the lists.
/// </summary>
public class InventoryDataController
{
    private Dictionary<WeaponCategory, List<int>> weaponLists = new Dictionary<WeaponCategory, List<int>>();

    INVENTORY Inventory
    {
        get { return GameManager.Instance.signalR.dataCache.INVENTORY; }
    }

    public void InitInventory()
    {
        weaponLists.Clear();
        INVENTORY inventory = Inventory;
        if (inventory == null)
        {
            return;
        }
        weaponLists[WeaponCategory.GUN_MEDIC] = Parse(inventory.medic);
        weaponLists[WeaponCategory.GUN_SNIPER] = Parse(inventory.assassin);
        weaponLists[WeaponCategory.GUN_TANK] = Parse(inventory.tank);
        weaponLists[WeaponCategory.GUN_COMMANDO] = Parse(inventory.commando);
        weaponLists[WeaponCategory.PISTOL] = Parse(inventory.common);
    }

    public bool HaveWeapon(WeaponCategory category, int weaponID)
    {
        List<int> list;
        return weaponLists.TryGetValue(ListOf(category), out list) && list.Contains(weaponID);
    }

    public void AddWeapon(WeaponCategory category, int weaponID)
    {
        category = ListOf(category);
        List<int> list;
        if (!weaponLists.TryGetValue(category, out list))
        {
            list = new List<int>();
            weaponLists[category] = list;
        }
        if (list.Contains(weaponID))
        {
            return;
        }
        list.Add(weaponID);
        Save(category, list);
    }

    public void AddGrenade(GrenadeType grenadeType)
    {
        INVENTORY inventory = Inventory;
        switch (grenadeType)
        {
            case GrenadeType.EXPLOSIVE:
                inventory.grenade_explosive++;
                break;
            case GrenadeType.FLASH_BANG:
                inventory.grenade_flashbang++;
                break;
            case GrenadeType.SMOKE:
                inventory.grenade_smoke++;
                break;
        }
    }

    /// <summary>
    /// A trial weapon has run out: if the owner still has it equipped, the slot goes back to the
    /// first weapon the player owns in that category (the class's starting weapon).
    /// </summary>
    public void ResetWeapon(int weaponID, WeaponCategory category, SoldierClass ownerSoldierClass)
    {
        int defaultWeaponID = GetDefaultWeaponID(category);
        if (category == WeaponCategory.PISTOL)
        {
            if (DataCache.soldierController.GetSecondaryWeaponID(ownerSoldierClass) == weaponID)
            {
                DataCache.soldierController.SetSecondaryWeaponID(ownerSoldierClass, defaultWeaponID);
            }
        }
        else if (DataCache.soldierController.GetPrimaryWeaponID(ownerSoldierClass) == weaponID)
        {
            DataCache.soldierController.SetPrimaryWeaponID(ownerSoldierClass, defaultWeaponID);
        }
    }

    int GetDefaultWeaponID(WeaponCategory category)
    {
        List<int> list;
        if (weaponLists.TryGetValue(ListOf(category), out list))
        {
            for (int i = 0; i < list.Count; i++)
            {
                // The common list mixes pistols and knives; a knife slot goes back to a knife.
                if ((list[i] >= 10000) == (category == WeaponCategory.KNIFE))
                {
                    return list[i];
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Knives are kept in the common list with the pistols.
    /// </summary>
    static WeaponCategory ListOf(WeaponCategory category)
    {
        return category == WeaponCategory.KNIFE ? WeaponCategory.PISTOL : category;
    }

    void Save(WeaponCategory category, List<int> list)
    {
        INVENTORY inventory = Inventory;
        if (inventory == null)
        {
            return;
        }
        string json = JsonConvert.SerializeObject(list);
        switch (category)
        {
            case WeaponCategory.GUN_MEDIC:
                inventory.medic = json;
                break;
            case WeaponCategory.GUN_SNIPER:
                inventory.assassin = json;
                break;
            case WeaponCategory.GUN_TANK:
                inventory.tank = json;
                break;
            case WeaponCategory.GUN_COMMANDO:
                inventory.commando = json;
                break;
            case WeaponCategory.PISTOL:
                inventory.common = json;
                break;
        }
    }

    static List<int> Parse(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return new List<int>();
        }
        return JsonConvert.DeserializeObject<List<int>>(json) ?? new List<int>();
    }
}
