/// <summary>
/// Common type of the per-screen text classes that LanguageLoad.GetData returns; the caller casts
/// it to the *Text class of its screen.
/// </summary>
public interface IText
{
}
