/*
 * Supplies localized mission text. MissionDescData holds fixed phrase fragments, each as a
 * four-entry array with one translation per position. MissionDescMapping is a scene singleton that
 * loads a key-to-text dictionary for the current language from a resource file. The singleton is
 * set in Awake, or lazily by the Instance getter, which finds the component in the scene and loads
 * its data. OnDestroy clears it so the next access searches again, and GetDescription looks text
 * up by key in the loaded dictionary.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

public class MissionDescData
{
    /// <summary>
    /// All arrays share one position order, so one index picks the same language in every field;
    /// singular and plural forms are kept as separate fields.
    /// </summary>
    public string[] dieBelow = { "Die below", "ตายน้อยกว่า", "Chết dưới", "Die below_FRENCH" };
    public string[] headShot = { "Headshot", "เฮดช็อต", "Xuyên táo", "Headshot_FRENCH" };
    public string[] kill = { "Kill", "สังหาร", "Giết", "Kill_FRENCH" };
    public string[] anyGun = { " by any Gun", " โดยใช้ปืน", " bởi bất kì súng nào", " by any Gun_FRENCH" };
    public string[] anyKnives = { " by any knives", " โดยใช้มีด", " bởi bất kì dao nào", " by any knives_FRENCH" };
    public string[] deal = { "Deal", "สร้าง", "Gây", "Deal_FRENCH" };
    public string[] byGrenade = { " by grenade", " โดยระเบิด", " bởi lựu đạn", " by grenadeP_FRENCH" };
    public string[] useExplosive = { "Use explosive", "ใช้ระเบิดทำลาย", "Sử dụng lựu đạn nổ", "Use explosive_FRENCH" };
    public string[] useFlashbang = { "Use flashbang", "ใช้ระเบิดแสง", "Sử dụng lựu đạn choáng", "Use flashbang_FRENCH" };
    public string[] useSmoke = { "Use smoke", "ใช้ระเบิดควัน", "Sử dụng lựu đạn khói", "Use smoke_FRENCH" };
    public string[] reach = { "Reach", "ถึง", "Đạt", "Reach_FRENCH" };
    public string[] winMatch = { "Win match", "ชนะแมตช์", "Thắng trận đấu", "Win match_FRENCH" };
    public string[] win = { "Win", "ชนะ", "Thắng", "Win_FRENCH" };

    public string[] inARow = { " in a row", " ติดต่อกัน", " liên tiếp", " in a row_FRENCH" };
    public string[] take = { "Take", "นำไป", "Nhận", "Take_FRENCH" };
    public string[] heal = { "Heal", "รักษา", "Hồi", "Heal" };
    public string[] shoot = { "Shoot", "ยิง", "Bắn", "Shoot" };
    public string[] hp = { "hp", "สุขภาพ", "máu", "hp" };
    public string[] inTime = { " in", " ใน", " trong", " in" };
    public string[] bySomthing = { "by", "โดย", "bằng", "by" };
    public string[] andWinMatch = { " and win match", " และชนะแมตช์", " và thắng trận", " and win match_FRENCH" };


    public string[] enemySingular = { "enemy", "ศัตรู", "kẻ địch", "enemy_French" };
    public string[] enemePlural = { "enemies", "ศัตรู", "kẻ địch", "enemies_French" };
    public string[] timeSingular = { "time", "เวลา", "lần", "time_FRENCH" };
    public string[] timePlural = { "times", "เวลา", "lần", "times_FRENCH" };
    public string[] damageSingular = { "damage", "พลังทำลาย", "sát thương", "damage" };
    public string[] damagePlural = { "damages", "พลังทำลาย", "sát thương", "damages" };
    public string[] roundSingular = { "round", "รอบ", "hiệp", "round" };
    public string[] roundPlural = { "rounds", "รอบ", "hiệp", "rounds" };
    public string[] killSingular = { "kill", "สังหาร", "mạng", "kill" };
    public string[] killPlural = { "kills", "สังหาร", "mạng", "kills" };
    public string[] secondSingular = { "second", "วินาที", "giây", "second" };
    public string[] secondPlural = { "seconds", "วินาที", "giây", "second" };

}

public class MissionDescMapping : MonoBehaviour
{
    /// <summary>
    /// Filled by SetData for the language current when the instance was set up; a later change of
    /// LanguageLoad.currentLanguage takes effect only if SetData runs again.
    /// </summary>
    public Dictionary<string, string> dataLanguage;

    static MissionDescMapping instance;
    public static MissionDescMapping Instance
    {
        get
        {
            // Lazy path for callers that run before Awake: the component is located in the scene
            // and its data loaded at once.
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<MissionDescMapping>();
                instance.SetData();

            }

            return instance;
        }
    }

    void Awake()
    {
        // Only the first instance to wake registers and loads; if the getter already set one, this
        // component loads no data of its own.
        if (instance == null)
        {
            instance = this;
            SetData();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    void SetData()
    {
        // The path is built from the language enum's name, e.g. a value named English gives
        // "Data/Language/English/MissionStory"; the file must be a flat JSON object of string keys
        // to string values.
        string path = "Data/Language/" + LanguageLoad.currentLanguage.ToString() + "/MissionStory";
        dataLanguage = JsonConvert.DeserializeObject<Dictionary<string, string>>(LanguageLoad.LoadTextFromResource(path));

    }

    public string GetDescription(string key)
    {
        // The dictionary indexer throws KeyNotFoundException for an unknown key instead of
        // returning a fallback text.
        string value = dataLanguage[key].ToString();
        return value;
    }
}
