/// <summary>
/// Kind of a pick-up artifact as the game server numbers it.
/// </summary>
public enum ArtifactType
{
    AID = 7,
    AMMO = 8
}
