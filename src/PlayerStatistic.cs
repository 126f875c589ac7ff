/// <summary>
/// Match score of a player as the server counts it. killInRow is kept by the client alone: the
/// kills in a row since its last death or respawn.
/// </summary>
public class PlayerStatistic
{
    public int kill;
    public int dead;
    public int headShot;
    public int exp;
    public int silver;

    [Newtonsoft.Json.JsonIgnore]
    public int killInRow;

    /// <summary>
    /// Counts the kills made since the last score into killInRow; a new death ends the row. Call
    /// it before SetValue, which takes over the new score.
    /// </summary>
    public void UpdateFrag(PlayerStatistic newValue)
    {
        if (newValue.dead > dead)
        {
            killInRow = 0;
        }
        if (newValue.kill > kill)
        {
            killInRow += newValue.kill - kill;
        }
    }

    /// <summary>
    /// Copies the server's counts; killInRow stays as it is.
    /// </summary>
    public void SetValue(PlayerStatistic other)
    {
        kill = other.kill;
        dead = other.dead;
        headShot = other.headShot;
        exp = other.exp;
        silver = other.silver;
    }
}
