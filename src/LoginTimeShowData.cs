/// <summary>
/// Chance, in percent, that the first-purchase offer shows on one start of the game.
/// </summary>
public class LoginTimeShowData
{
    public int showPercentage { get; set; }
}
