/// <summary>
/// Three values, CAR, PART and WEAPON, numbered zero to two.
/// </summary>
public enum ShopStuffCategory
{
	CAR, PART, WEAPON
}
