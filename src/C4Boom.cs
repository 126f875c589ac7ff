/// <summary>
/// The bomb of a bomb-defusal game as the server keeps it: its state (ObjectState, C4Status),
/// who carries or defuses it (-1 for no one) and how long it has been planted, in milliseconds.
/// </summary>
public class C4Boom
{
    public int state;
    public int carriedPlayerId = -1;
    public int defusingPlayerId = -1;
    public float waitingTime;

    public void SetValue(C4Boom other)
    {
        state = other.state;
        carriedPlayerId = other.carriedPlayerId;
        defusingPlayerId = other.defusingPlayerId;
        waitingTime = other.waitingTime;
    }
}
