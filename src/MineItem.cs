/*
 * A weapon part reported under the mine subcategory, with its own mine identifier.
 */
using UnityEngine;

public class MineItem : WeaponItem {
	public int mineId;
	public override ShopStuffCategory getCategory() {
		return ShopStuffCategory.WEAPON;
	}
	
	public override string getSubcategoryName() {
		return "MINE";
	}
	
	public override PartSubcategory getSubcategory() {
		return PartSubcategory.MINE;
	}
}
