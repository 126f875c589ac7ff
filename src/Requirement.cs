using System.Collections.Generic;

/// <summary>
/// What a sub-mission asks at one difficulty: reach value under the limits.
/// </summary>
public class Requirement
{
    public int value { get; set; }
    public List<Limit> limit { get; set; }

    public Requirement()
    {
        limit = new List<Limit>();
    }
}
