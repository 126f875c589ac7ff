/// <summary>
/// Match mode of a room or game (Game.mode, WaitingRoom.mode). The later names are other names of
/// the same modes.
/// </summary>
public enum GameMode
{
    DEATH_MATCH,
    TEAM_DEATH_MATCH,
    BOMB,
    BOSS,
    CAPTURE_THE_FLAG,
    ZOMBIE,
    BOMB_DEFUSAL = BOMB,
    SEARCH_AND_DESTROY = BOMB,
    ANNIHILATIONC4 = BOMB,
    BOSS_MODE = BOSS,
    ZOMBIE_APOCALYPSE = ZOMBIE
}
