/// <summary>
/// Values of Game.c4Boom.state that the UI checks; see ObjectState for the dropped and exploded
/// states.
/// </summary>
public static class C4Status
{
    public const int PLANTED = 2;
}
