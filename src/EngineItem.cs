/*
 * A part in the engine subcategory that carries an extra speed value.
 */
using UnityEngine;

public class EngineItem : PartItem {
	public float additionalSpeed;
	
	public override string getSubcategoryName() {
		return "ENGINE";
	}
	
	public override PartSubcategory getSubcategory() {
		return PartSubcategory.ENGINE;
	}
}
