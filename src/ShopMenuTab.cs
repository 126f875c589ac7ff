/// <summary>
/// Shop tabs; Shop uses each number as its panel and scroll index.
/// </summary>
public enum ShopMenuTab
{
    RIFLE,
    PISTOL,
    KNIFE
}
