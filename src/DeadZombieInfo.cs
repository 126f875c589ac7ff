/// <summary>
/// The last zombie death the server reported; ZombieHubController fills it before raising
/// RECEIVE_ZOMBIE_DEAD, whose listeners read it.
/// </summary>
public class DeadZombieInfo
{
    public int zombieID;
    public int lastDamagedWeaponId;
    public int lastShotPart;
    public int damageDealerID;
}
