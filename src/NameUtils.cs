using UnityEngine;

/// <summary>
/// Names for computer-controlled soldiers.
/// </summary>
public class NameUtils
{
    private static readonly string[] firstNames =
    {
        "Alex", "Bravo", "Carter", "Dex", "Eagle", "Fox", "Ghost", "Hunter", "Iron", "Jax",
        "Kane", "Lynx", "Max", "Nova", "Ox", "Pike", "Rex", "Shadow", "Tank", "Viper", "Wolf", "Zed"
    };

    private static readonly string[] lastNames =
    {
        "", "", "77", "99", "_X", "Pro", "Jr", "007", "One", "Ace"
    };

    /// <summary>
    /// A random name such as "Viper99" or "Fox".
    /// </summary>
    public static string GetRandomName()
    {
        return firstNames[Random.Range(0, firstNames.Length)] + lastNames[Random.Range(0, lastNames.Length)];
    }
}
