/// <summary>
/// One entry of WeaponPositionList.swich_gun.
/// </summary>
public class WeaponPositionElement
{
}
