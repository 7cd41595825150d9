/*
 * A shop entry in the car category with top speed, steering angle and a resistance that defaults
 * to 200.
 */
using UnityEngine;

public class CarItem : ShopItem {
#region fields
	public float topSpeed;
	public float wheelsMaxAngle;
	public float resistance=200f;
#endregion
#region constructor
#endregion constructor

#region methods
	public override ShopStuffCategory getCategory() {
		return ShopStuffCategory.CAR;
	}
#endregion methods
}
