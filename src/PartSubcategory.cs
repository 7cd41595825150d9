/// <summary>
/// Five values; unlike ShopStuffSubcategory it has MINE and no CAR.
/// </summary>
public enum PartSubcategory
{
	ENGINE, WHEEL, GUN, AMMO, MINE
}
