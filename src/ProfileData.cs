/*
 * Keeps one named profile setting in memory and stores it in PlayerPrefs as an encrypted string
 * under the key profileKey + "_" + name. Save turns the value into text with Format and encrypts
 * it. Load decrypts that text and turns it back into a value with Parse. Floats and Vector2 are
 * written in the invariant culture with the round-trip "R" format, and a Vector2 as "x;y", so that
 * Parse reads the same numbers back whatever the device locale. Only string, int, float, bool and
 * Vector2 can be read back; any other T always loads as its default.
 */
using System.Globalization;
using com.dev.util;
using UnityEngine;

/// <summary>
/// One saved value of the player's profile. It reads as its value wherever a T is expected,
/// changes with Set, and is written to PlayerPrefs (encrypted) when the profile is saved.
/// </summary>
public class ProfileData<T>
{
    private readonly string name;
    private readonly T defaultValue;
    private T value;

    public ProfileData(string name, T defaultValue)
    {
        this.name = name;
        this.defaultValue = defaultValue;
        value = defaultValue;
    }

    public void Set(T newValue)
    {
        value = newValue;
    }

    public static implicit operator T(ProfileData<T> data)
    {
        return data.value;
    }

    public override string ToString()
    {
        // A null value, such as a string that was never set, gives an empty string here instead of
        // throwing.
        return value == null ? string.Empty : value.ToString();
    }

    /// <summary>
    /// Reads the value saved under the profile's key; a missing or unreadable entry gives the
    /// default.
    /// </summary>
    public void Load(string profileKey, SecurityHelper.DataEncryption encryption)
    {
        // The value is reset first, so that a value from an earlier Load does not stay when this
        // key is missing or cannot be parsed.
        value = defaultValue;
        string key = profileKey + "_" + name;
        if (!PlayerPrefs.HasKey(key))
        {
            return;
        }

        string text = encryption.Decrypt(PlayerPrefs.GetString(key));
        if (text != null)
        {
            object parsed = Parse(text);
            if (parsed != null)
            {
                // This cast cannot fail, because Parse only returns a boxed value of the type it
                // matched against T.
                value = (T)parsed;
            }
        }
    }

    public void Save(string profileKey, SecurityHelper.DataEncryption encryption)
    {
        PlayerPrefs.SetString(profileKey + "_" + name, encryption.Encrypt(Format(value)));
    }

    private static string Format(T data)
    {
        object boxed = data;
        if (boxed is Vector2)
        {
            Vector2 v = (Vector2)boxed;
            return v.x.ToString("R", CultureInfo.InvariantCulture) + ";" + v.y.ToString("R", CultureInfo.InvariantCulture);
        }
        if (boxed is float)
        {
            return ((float)boxed).ToString("R", CultureInfo.InvariantCulture);
        }
        return boxed == null ? string.Empty : boxed.ToString();
    }

    private static object Parse(string text)
    {
        if (typeof(T) == typeof(string))
        {
            return text;
        }
        if (typeof(T) == typeof(int))
        {
            int i;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? (object)i : null;
        }
        if (typeof(T) == typeof(float))
        {
            float f;
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? (object)f : null;
        }
        if (typeof(T) == typeof(bool))
        {
            bool b;
            return bool.TryParse(text, out b) ? (object)b : null;
        }
        if (typeof(T) == typeof(Vector2))
        {
            // For example, "1.5;-2" splits into two parts and gives Vector2(1.5, -2); text with
            // any other number of parts, or a part that is not a number, gives null.
            string[] parts = text.Split(';');
            float x, y;
            if (parts.Length == 2
                && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                return new Vector2(x, y);
            }
        }
        return null;
    }
}
