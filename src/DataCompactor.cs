using System;
using System.Collections.Generic;

/// <summary>
/// Packs values into as few bits as the reader asks for (e.g. 7 bits for a zombie id of 0 to
/// 127) and gives them as Base64 text. DataDecompactor reads them back in the same order with the
/// same widths. Integers are unsigned; a value outside the width is clamped into it. Floats are
/// kept to two decimals (FLOAT_SCALE), unsigned too.
/// </summary>
public class DataCompactor
{
    public const float FLOAT_SCALE = 100f;

    private readonly List<byte> bytes = new List<byte>();
    private int bitCount;

    public void Clear()
    {
        bytes.Clear();
        bitCount = 0;
    }

    public void PutInt(int value, int bits)
    {
        long max = (1L << bits) - 1;
        long clamped = Math.Max(0L, Math.Min(max, (long)value));
        // Most significant bit first.
        for (int i = bits - 1; i >= 0; i--)
        {
            PutBit(((clamped >> i) & 1L) == 1L);
        }
    }

    public void PutFloat(float value, int bits)
    {
        PutInt((int)Math.Round(value * FLOAT_SCALE), bits);
    }

    public void PutBool(bool value)
    {
        PutBit(value);
    }

    /// <summary>
    /// Everything put since the last Clear; the unused bits of the last byte are zero.
    /// </summary>
    public string CompactData()
    {
        return Convert.ToBase64String(bytes.ToArray());
    }

    private void PutBit(bool bit)
    {
        int bitInByte = bitCount % 8;
        if (bitInByte == 0)
        {
            bytes.Add(0);
        }
        if (bit)
        {
            bytes[bytes.Count - 1] |= (byte)(0x80 >> bitInByte);
        }
        bitCount++;
    }
}
