/// <summary>
/// Shares names with PartSubcategory but numbers differ: ENGINE is 2 here, 0 there.
/// </summary>
public enum ShopStuffSubcategory
{
	CAR, WHEEL, ENGINE, AMMO, GUN
}
