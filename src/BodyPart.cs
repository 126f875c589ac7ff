/// <summary>
/// Where a hit landed. Starts at 1, so the default 0 names no body part.
/// </summary>
public enum BodyPart
{
    HEAD = 1,
    BODY = 2
}
