/// <summary>
/// A soldier class in the game data (DataLoader.soldierData, indexed by SoldierClass): its id and
/// name, hit points at level 0 and per level, critical chance, aim range (meters), hit points
/// regained per second and armor (the share of damage it stops).
/// </summary>
public class SoldierData
{
    public int ID { get; set; }
    public string NAME { get; set; }
    public int HP { get; set; }
    public int HP_ADD_LEVEL_UP { get; set; }
    public float CRITICAL { get; set; }
    public float AIM { get; set; }
    public int HP_REGEN { get; set; }
    public float ARMOR { get; set; }
}
