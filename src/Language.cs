/// <summary>
/// Languages of the game's texts. The member name is the folder under Data/Language, and the
/// member value is the slot index in the per-language string arrays (BaseNoticeMessage,
/// MissionDescData), whose first slot is English.
/// </summary>
public enum Language
{
    English = 0
}
