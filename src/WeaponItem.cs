/*
 * A mountable gun part in the weapon category with a fire rate, a shoot force and an auto-aim
 * speed that defaults to -1.
 */
using UnityEngine;

public class WeaponItem : PartItem {
	public float fireRate = 3;
	public float shootForce = 1000;
	public float autoAimSpeed = -1.0f;
	
	public override ShopStuffCategory getCategory() {
		return ShopStuffCategory.WEAPON;
	}
	
	public override string getSubcategoryName() {
		return "GUN";
	}
	
	public override PartSubcategory getSubcategory() {
		return PartSubcategory.GUN;
	}
}
