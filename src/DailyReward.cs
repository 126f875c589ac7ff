/// <summary>
/// The daily login reward the server announces with the player data (key "73"). No code fixes its format,
/// so it is chosen here: a JSON object with the gold and silver of the day's reward, e.g.
/// {"gold":5,"silver":0}. The player data that brings it already holds the reward, so it is only shown.
/// </summary>
public class DailyReward
{
    public int gold;
    public int silver;
}
