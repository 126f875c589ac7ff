/// <summary>
/// The prefabs of one soldier class (GameController.heros, indexed by SoldierClass): the hero of
/// each side and the class's guns, indexed by gun id.
/// </summary>
[System.Serializable]
public class HeroClass
{
    public HeroController swatPrefab;
    public HeroController terroristPrefab;
    public Gun[] listGuns;
}
