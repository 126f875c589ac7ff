/// <summary>
/// A slot of the lucky wheel, set in the spin screen's inspector as the scene's art draws the wheel: the gold
/// and silver a spin that stops on it pays.
/// </summary>
[System.Serializable]
public class WheelSlot
{
    public int gold;
    public int silver;
}
