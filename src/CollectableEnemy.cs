using UnityEngine;

/// <summary>
/// Shooting target whose hit state comes from the GenericCar on the same object.
/// </summary>
public class CollectableEnemy : ShootTargetBoard
{
	GenericCar car;
	
	public CollectableEnemy()
	{
		
	}
	
	// Use this for initialization
	void Start () {
		init();
		// init runs before the car is fetched; hasBeenShooted needs the car to be set.
		car = GetComponent<GenericCar>();
	}
	
	protected override bool hasBeenShooted() {
		// Counts as shot only when the car has no energy left and is ready, which keeps cars that
		// are not ready from counting.
		return car.getCurrentEnergy() <= 0 && car.isCarReady == true;
	}
	
	// Update is called once per frame
	void Update () {
		handleInUpdate();
	}
	
	public override void activateCollectable () {
		base.activateCollectable ();
	}

}
