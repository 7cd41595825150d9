using UnityEngine;

/// <summary>
/// Part that can be mounted on a car; -1 means not mounted.
/// </summary>
public abstract class PartItem : ShopItem {
	protected int mountedCarId = -1;
	
	public override ShopStuffCategory getCategory() {
		return ShopStuffCategory.PART;
	}
	
	public abstract string getSubcategoryName();
	
	public abstract PartSubcategory getSubcategory();
	
	public void setMountedToCar(int id) {
		mountedCarId = id;
	}
	
	public bool isMounted() {
		return mountedCarId != -1;
	}
	
	void Start () {
		Debug.Log("Overriding start");
	}
	
	/// <summary>
	/// Reset in Awake only, so a mount set before Start is kept.
	/// </summary>
	void Awake () {
		Debug.Log("Awake of part");
		mountedCarId = -1;
	}
}
