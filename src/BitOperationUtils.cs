/// <summary>
/// Bit flags packed in one number, as the server stores mission and achievement progress.
/// Bit 0 is the lowest bit.
/// </summary>
public class BitOperationUtils
{
    public static bool IsOn(long value, int bit)
    {
        return (value & (1L << bit)) != 0;
    }

    public static int TurnOn(int value, int bit)
    {
        return value | (1 << bit);
    }

    /// <summary>
    /// Keeps bits fromBit to toBit - 1 where they are and clears the others; e.g. GetPart(0b1110, 2, 4)
    /// gives 0b1100, which the caller shifts down by 2 to read the two-bit field.
    /// </summary>
    public static long GetPart(long value, int fromBit, int toBit)
    {
        long mask = 0;
        for (int i = fromBit; i < toBit; i++)
        {
            mask |= 1L << i;
        }
        return value & mask;
    }
}
