/*
 * A destination trigger for a taxi ride. activateDestinationForObject shows its board and optional
 * arrow and takes the passenger object. While it is active, each frame it counts down the
 * remaining time held by the engine. At zero it reports the penalty, hides itself and destroys the
 * passenger. If the player's car first stays inside slower than 3 units per second, it reports the
 * prize instead and destroys the passenger.
 */
using UnityEngine;

public class DestinationColliderScript : Collectable {
	public float deliveringPrize = 100.0f;
	public float deliveringPenlaty = 20.0f;
	public float deliveringTime = 20.0f;
	private GameObject currentDeliveringItem;
	private EigMision2Engine mision2Engine;
	private float maxStayVelocity = 3.0f;
	private bool needGoOut = false;
	protected float deliveringStartTime;
	
	// Use this for initialization
	void Start () {
		// Starts hidden; only activateDestinationForObject turns it on.
		active = false;
		mision2Engine = GameObject.Find("__RaceEngine").GetComponent<EigMision2Engine>();
		updateRendererState();
	}
	
	protected void updateRendererState() {
		// Sibling objects are found by name: the board is used without a null check, and the arrow
		// may be absent.
		Transform tablica = transform.parent.Find("tablica1");
		Transform redArrow = transform.parent.Find("redArrowPointer");
		if(active) {
			tablica.renderer.enabled = true;
			if(redArrow != null) {
				redArrow.renderer.enabled = true;
			}
		} else {
			tablica.renderer.enabled = false;
			if(redArrow != null) {
				redArrow.renderer.enabled = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(active && currentDeliveringItem != null) {
			// Counts down the engine's remaining time, set to deliveringTime when the ride is accepted.
			float remainingTime = mision2Engine.getRemainingTime() - Time.deltaTime;
			// Example: with 0.01 left and a 0.02 frame, the result is -0.01. It is clamped to 0,
			// the penalty is reported and the passenger is destroyed.
			if(remainingTime <= 0.0f) {
				remainingTime = 0.0f;
				mision2Engine.onDeliveringFailed(deliveringPenlaty);
				active = false;
				updateRendererState();
				Destroy(currentDeliveringItem);
			}
			// Written back every frame, so the engine and its GUI see the clamped 0 after a
			// timeout.
			mision2Engine.setRemainingTime(remainingTime);
		}
	}
	
	public void activateDestinationForObject(GameObject deliveringItem) {
		active = true;
		currentDeliveringItem = deliveringItem;
		GameObject itemToDeliver = currentDeliveringItem.transform.Find("ItemToDeliver").gameObject;
		// Only the passenger's ItemToDeliver child is removed here; the passenger object itself
		// stays until delivery or timeout destroys it.
		Destroy(itemToDeliver);
		updateRendererState();
	}
	
	void OnTriggerStay(Collider collidingCollider) {
		if(!needGoOut && active && collidingCollider.transform.parent != null && currentDeliveringItem != null && collidingCollider.transform.parent.tag == "Player") {
			if(collidingCollider.transform.parent.rigidbody.velocity.magnitude < maxStayVelocity) {
				mision2Engine.objectDelivered(currentDeliveringItem, deliveringPrize);
				active = false;
				updateRendererState();
				// After a delivery the flag blocks another report until the car leaves the
				// trigger.
				needGoOut = true;
				Destroy(currentDeliveringItem);
			}
		}
	}
	
	void OnTriggerExit(Collider collidingCollider) {
		if(needGoOut && collidingCollider.transform.parent != null && collidingCollider.transform.parent.tag == "Player") {
			needGoOut = false;
		}
	}
}
