using System;

/// <summary>
/// Reads back what DataCompactor packed: DecompactData takes the Base64 text, then each Get reads
/// the next value with the width it was written with. Reading past the end gives zeros.
/// </summary>
public class DataDecompactor
{
    private byte[] data = new byte[0];
    private int bitPosition;

    public void Clear()
    {
        data = new byte[0];
        bitPosition = 0;
    }

    public void DecompactData(string compactedData)
    {
        data = string.IsNullOrEmpty(compactedData) ? new byte[0] : Convert.FromBase64String(compactedData);
        bitPosition = 0;
    }

    public int GetInt(int bits)
    {
        long value = 0;
        for (int i = 0; i < bits; i++)
        {
            value = (value << 1) | (GetBit() ? 1L : 0L);
        }
        return (int)value;
    }

    public float GetFloat(int bits)
    {
        return GetInt(bits) / DataCompactor.FLOAT_SCALE;
    }

    public bool GetBool()
    {
        return GetBit();
    }

    private bool GetBit()
    {
        int byteIndex = bitPosition / 8;
        int bitInByte = bitPosition % 8;
        bitPosition++;
        if (byteIndex >= data.Length)
        {
            return false;
        }
        return (data[byteIndex] & (0x80 >> bitInByte)) != 0;
    }
}
