using System.Text;
using UnityEngine;

/// <summary>
/// Helpers of the menus: names and descriptions from the general texts, ranks, and scene loading.
/// </summary>
public class ServiceUtils
{
    /// <summary>
    /// Soldier levels per rank: levels 0-4 are the first rank, 5-9 the second, and so on.
    /// </summary>
    public const int LEVELS_PER_RANK = 5;

    /// <summary>
    /// The rank of a soldier level, as an index into the rank names and rank icons; the last rank
    /// covers every level above it.
    /// </summary>
    public static int GetSoldierRankIndex(int level)
    {
        int rankCount = DataLoader.generalLanguage != null && DataLoader.generalLanguage.soldierRankName != null
            ? DataLoader.generalLanguage.soldierRankName.Length
            : 1;
        return Mathf.Clamp(level / LEVELS_PER_RANK, 0, rankCount - 1);
    }

    public static string GetSoldierClassName(SoldierClass soldierClass)
    {
        return GetText(DataLoader.generalLanguage.soldierClassName, (int)soldierClass, soldierClass.ToString());
    }

    public static string GetMapName(MapName mapName)
    {
        return GetText(DataLoader.generalLanguage.mapName, (int)mapName, mapName.ToString());
    }

    public static string GetModeName(GameMode gameMode)
    {
        return GetText(DataLoader.generalLanguage.modeName, (int)gameMode, gameMode.ToString());
    }

    /// <summary>
    /// The scene of a map: its name in words, e.g. CHINA_TOWN is the scene "ChinaTown".
    /// </summary>
    public static string GetMapScene(MapName mapName)
    {
        StringBuilder scene = new StringBuilder();
        foreach (string word in mapName.ToString().Split('_'))
        {
            if (word.Length > 0)
            {
                scene.Append(word[0]);
                scene.Append(word.Substring(1).ToLowerInvariant());
            }
        }
        return scene.ToString();
    }

    /// <summary>
    /// Big scenes open behind the Loading scene.
    /// </summary>
    public static void LoadLargeScene(string sceneName)
    {
        Loading.LoadScene(sceneName);
    }

    /// <summary>
    /// The weapon's effect in a few words, e.g. "BURN 20%"; empty for a weapon without one.
    /// </summary>
    public static string GetShortEffectDesc(WeaponJson weaponJson, WeaponCategory category)
    {
        WeaponEffectJson effect = DataLoader.GetWeaponEffectByCategory(weaponJson.ID, category);
        if (effect.TYPE_EFFECT <= 0)
        {
            return string.Empty;
        }
        return GetText(DataLoader.generalLanguage.effectName, effect.TYPE_EFFECT, string.Empty)
            + " " + Mathf.RoundToInt(effect.PERCENT * 100) + "%";
    }

    /// <summary>
    /// The weapon's effect in a sentence, worked out for the given hit damage (poison and burn
    /// deal a share of it, a critical hit multiplies it); empty for a weapon without one.
    /// </summary>
    public static string GetFullEffectDesc(WeaponJson weaponJson, WeaponCategory category, int damage)
    {
        WeaponEffectJson effect = DataLoader.GetWeaponEffectByCategory(weaponJson.ID, category);
        if (effect.TYPE_EFFECT <= 0)
        {
            return string.Empty;
        }

        int effectDamage = 0;
        switch ((EffectType)effect.TYPE_EFFECT)
        {
            case EffectType.POISON:
            case EffectType.BURN:
                effectDamage = Mathf.RoundToInt(damage * effect.DATA_EFFECT);
                break;
            case EffectType.CRITICAL:
                effectDamage = Mathf.RoundToInt(damage * (1f + effect.DATA_EFFECT));
                break;
        }

        string format = GetText(DataLoader.generalLanguage.effectDesc, effect.TYPE_EFFECT, string.Empty);
        return string.Format(format,
            Mathf.RoundToInt(effect.PERCENT * 100),
            effect.TIME_EFFECT,
            Mathf.RoundToInt(effect.DATA_EFFECT * 100),
            effectDamage);
    }

    static string GetText(string[] texts, int index, string fallback)
    {
        if (texts == null || index < 0 || index >= texts.Length)
        {
            return fallback;
        }
        return texts[index];
    }
}
