/// <summary>
/// The player's achievement record on the server: the number of log-ins, the money charged, and
/// per achievement group the two-bit reward states (AchievementStatus), two bits per reward.
/// </summary>
public class ACHIEVEMENT
{
    public int number_login { get; set; }
    public double money_charged { get; set; }
    public long achievement_level { get; set; }
    public long achievement_shop { get; set; }
    public long achievement_charge_money { get; set; }
    public long achievement_login_time { get; set; }
    public long achievement_kill_row { get; set; }
    public long achievement_kill_special { get; set; }
}
