/*
 * A wheel part that carries a steering angle modifier and a set of materials.
 */
using UnityEngine;

public class WheelItem : PartItem {
	public float angleModifier;
	public Material[] materialsArray;
	
	public override string getSubcategoryName() {
		return "WHEEL";
	}
	
	public override PartSubcategory getSubcategory() {
		return PartSubcategory.WHEEL;
	}
}
