/// <summary>
/// Texts of the map tutorial, read by LanguageLoad.GetData(SceneID.Map_HamToiTut) from
/// Data/Language/&lt;Language&gt;/Map_HamToiTut. It has no fields yet: Map_HamtoiTutorial_Mapping
/// sets no label.
/// </summary>
public class Map_HamtoiTutorialText : IText
{
}
