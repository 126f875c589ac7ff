/// <summary>
/// Texts shared by many screens (Data/GeneralLanguage.json): names of grenades, ranks, classes,
/// maps, modes and weapon effects, and the effect descriptions ({0} chance in percent,
/// {1} seconds, {2} the effect's strength).
/// </summary>
public class GeneralLanguage
{
    public class GrenadeName
    {
        public string explosive { get; set; }
        public string flash { get; set; }
        public string smoke { get; set; }
    }

    public string kill { get; set; }
    public string silver { get; set; }
    public GrenadeName grenadeName { get; set; }
    /// <summary>
    /// By rank index (ServiceUtils.GetSoldierRankIndex), words joined by '_'.
    /// </summary>
    public string[] soldierRankName { get; set; }
    /// <summary>
    /// By SoldierClass.
    /// </summary>
    public string[] soldierClassName { get; set; }
    /// <summary>
    /// By MapName.
    /// </summary>
    public string[] mapName { get; set; }
    /// <summary>
    /// By GameMode.
    /// </summary>
    public string[] modeName { get; set; }
    /// <summary>
    /// By EffectType; entry 0 is for a weapon without effect.
    /// </summary>
    public string[] effectName { get; set; }
    public string[] effectDesc { get; set; }
}
