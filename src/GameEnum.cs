/// <summary>
/// Gathers the game's shared enums: warning and C4 states, flag positions and movement, round
/// state, teams, gun types, body parts and artifact kinds. Team starts at 0, and C4State, BodyPart
/// and ArtifactType start at 1, so values cast to or from int must use those numbers. The other
/// enums count up from 0 in declaration order.
/// </summary>
public class GameEnum{

    public enum WarningState
    {
        Inactive,
        GreenAlert,
        YellowAlert,
        RedAlert,
        Defused,
        Exploded
    }

    public enum FlagState
    {
        Highest,
        Middle,
        Low,
        MoveDown,
        MoveUp,
    }

    public enum FlagMoveDirection
    {
        Stop,
        Up,
        Down
    }

    public enum GameState
    {
        Playing,
        EndRound,
        GameOver,
        RestartRound,
    }

    public enum Team
    {
        NoTeam = 0,
        Swat = 1,
        Terrorist = 2,
    }

    public enum C4State
    {
        Inactive = 1,
        Planted = 2,
        Defused = 3,
        Exploded = 4
    }

    public enum GunType
    {
        Machine,
        Pistol,
        Shortgun,
        Sniper,
        Rocket,
        Hand,
        Grenade,
    }

    public enum BodyPart
    {
        head = 1,
        body = 2,
        leg = 3,
    }

    public enum ArtifactType
    {
        Lift = 1,
        JumpPad = 2,
        Conveyor = 3,
        Block = 4,
        Flag = 5,
        Boom = 6,
        Aid = 7,
        Ammo = 8,
    }
}
