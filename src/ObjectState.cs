/// <summary>
/// State of the C4 bomb (Game.c4Boom.state): 1 dropped, 2 planted (C4Status.PLANTED), 4 exploded.
/// </summary>
public enum ObjectState
{
    DROPPED = 1,
    EXPLODED = 4
}
