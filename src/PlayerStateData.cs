using UnityEngine;

/// <summary>
/// The live state of an online player or bot: hit points, team, position and the last hit taken.
/// Team ids start at 1 (SWAT). A weapon id of -1 marks damage that came from no weapon (an effect
/// or a fall).
/// </summary>
public class PlayerStateData
{
    public int Hp;
    public int teamId;
    public Position2D position = new Position2D();
    public int respawnPointId;
    public int lastDamageDealerId = -1;
    public int lastDamagedWeaponId = -1;
    public int lastShotPart;

    /// <summary>
    /// Damage from no weapon, e.g. an effect; Hp stops at 0 and a dead player takes no more hits.
    /// </summary>
    public void GetDamage(int damage, int damageDealerId, BodyPart gotDamagePart)
    {
        TakeDamage(damage, damageDealerId, -1, gotDamagePart);
    }

    public void GetDamage(int damage, int damageDealerId, WeaponType weaponType, BodyPart gotDamagePart)
    {
        TakeDamage(damage, damageDealerId, (int)weaponType, gotDamagePart);
    }

    private void TakeDamage(int damage, int damageDealerId, int weaponId, BodyPart gotDamagePart)
    {
        if (Hp <= 0)
        {
            return;
        }
        Hp = Mathf.Max(0, Hp - damage);
        lastDamageDealerId = damageDealerId;
        lastDamagedWeaponId = weaponId;
        lastShotPart = (int)gotDamagePart;
    }

    /// <summary>
    /// Moves the player to the spawn node GameController picks for the mode and team: the death
    /// match points, or the points of the player's team. respawnPointId keeps the node's index, so
    /// that other clients find the same node.
    /// </summary>
    public void SetRespawnPosition(GameMode mode)
    {
        GameController controller = GameController.Instance;
        respawnPointId = controller.GetRespawnPointId((int)mode, teamId);

        Graph points;
        if (mode == GameMode.DEATH_MATCH)
        {
            points = controller.deathmatchRespawnPoints;
        }
        else if (teamId == (int)TeamID.SWAT)
        {
            points = controller.SwatTeamRespawnPoints;
        }
        else
        {
            points = controller.TerroristTeamRespawnPoints;
        }

        if (points != null && respawnPointId < points.nodeList.Count)
        {
            Vector3 point = points.nodeList[respawnPointId].position;
            position = new Position2D(point.x, point.y);
        }
    }

    public void SetValue(PlayerStateData other)
    {
        Hp = other.Hp;
        teamId = other.teamId;
        position = new Position2D(other.position.x, other.position.y);
        respawnPointId = other.respawnPointId;
        lastDamageDealerId = other.lastDamageDealerId;
        lastDamagedWeaponId = other.lastDamagedWeaponId;
        lastShotPart = other.lastShotPart;
    }
}
