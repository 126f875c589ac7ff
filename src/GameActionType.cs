/// <summary>
/// Each action's number is its position. Appending keeps existing numbers, while inserting or
/// reordering shifts them.
/// </summary>
public enum GameActionType {
    JoinGame,
    LeaveGame,
    GetGameInfo,
    UpdateGameInfo,
    UpdateClientInfo,
    GetPlayerInfoResult,
    NewPlayerJoined,
    Respawn,
    ReadyForNewRound,
    Ping,
    PickUpc4,
    DropC4,
    PlantC4,
    DefuseC4,
    ExplodeC4,
    SlowConnectionWarning,
    KickAfkPlayer,
    KickByNewLoggedPlayer,
    ForcedCloseGame,
    PickArtifact,
    ShowArtifact,
    HideArtifact,
    EnterFlagZone,
    ExitFlagZone,
    StopFlag,
    MoveUpFlag,
    MoveDownFlag
}
