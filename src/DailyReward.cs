/// <summary>
/// The daily login reward the server announces with the player data (key "73").
/// </summary>
public class DailyReward
{
}
