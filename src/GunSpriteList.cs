using UnityEngine;

/// <summary>
/// Weapon pictures of the menus, one list per weapon category, each indexed by weapon ID (knives
/// by ID minus 10000).
/// </summary>
public class GunSpriteList : MonoBehaviour
{
    public Sprite[] medic;
    public Sprite[] sniper;
    public Sprite[] tank;
    public Sprite[] commando;
    public Sprite[] pistol;
    public Sprite[] sword;

    private static GunSpriteList instance;

    public static GunSpriteList Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GunSpriteList>();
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

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// The gun list of a soldier class.
    /// </summary>
    public Sprite[] GetGunSprites(SoldierClass soldierClass)
    {
        return GetSprites(CharacterSelector.GetGunCategory(soldierClass));
    }

    public Sprite[] GetSprites(WeaponCategory category)
    {
        switch (category)
        {
            case WeaponCategory.GUN_MEDIC:
                return medic;
            case WeaponCategory.GUN_SNIPER:
                return sniper;
            case WeaponCategory.GUN_TANK:
                return tank;
            case WeaponCategory.GUN_COMMANDO:
                return commando;
            case WeaponCategory.PISTOL:
                return pistol;
            case WeaponCategory.KNIFE:
                return sword;
            default:
                return null;
        }
    }

    /// <summary>
    /// Null when the ID is outside the category's list.
    /// </summary>
    public Sprite GetWeaponSprite(int weaponID, WeaponCategory category)
    {
        Sprite[] sprites = GetSprites(category);
        int index = weaponID;
        if (category == WeaponCategory.KNIFE && index >= 10000)
        {
            index -= 10000;
        }
        if (sprites == null || index < 0 || index >= sprites.Length)
        {
            return null;
        }
        return sprites[index];
    }
}
