/*
 * A trigger on a waiting passenger. When the player's car stays inside slower than 3 units per
 * second and the passenger two levels up reports itself active, it picks one of that passenger's
 * destinations at random. It then gives the pair to the mission engine, which shows the ride
 * offer. The needGoOut flag blocks a second offer until the car leaves the trigger.
 */
using UnityEngine;

public class DeliverableItemColliderScript : Collectable {
	private EigMision2Engine mision2Engine;
	private bool needGoOut = false;
	private float maxStayVelocity = 3.0f;
	
	// Use this for initialization
	void Start () {
		// The engine is found by the scene object name __RaceEngine.
		mision2Engine = GameObject.Find("__RaceEngine").GetComponent<EigMision2Engine>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerStay(Collider collidingCollider) {
		// The car's colliders sit one level below the Player-tagged object, so the tag is read
		// from the collider's parent.
		if(!needGoOut && transform.parent.parent.GetComponent<TaxiDeliveredItem>().isObjectActive() && collidingCollider.transform.parent != null && collidingCollider.transform.parent.tag == "Player") {
			if(collidingCollider.transform.parent.rigidbody.velocity.magnitude < maxStayVelocity) {
				TaxiDeliveredItem taxiDeliveredItem = this.transform.parent.parent.GetComponent<TaxiDeliveredItem>();
				GameObject destination = taxiDeliveredItem.getRandomDestination();
				Transform destinationCollider = destination.transform.Find("Collider");
				DestinationColliderScript destinationColliderScript = destinationCollider.GetComponent<DestinationColliderScript>();
			
				mision2Engine.setPersonAndDestinationForInfoShow(taxiDeliveredItem, destinationColliderScript);
				needGoOut = true;
			}
		}
	}
	
	void OnTriggerExit(Collider collidingCollider) {
		if(needGoOut && active && collidingCollider.transform.parent != null && collidingCollider.transform.parent.tag == "Player") {
			needGoOut = false;
		}
	}
}
