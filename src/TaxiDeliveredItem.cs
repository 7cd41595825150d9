using UnityEngine;

/// <summary>
/// Passenger waiting for a taxi ride, with its possible destinations.
/// </summary>
public class TaxiDeliveredItem : Collectable {
	public GameObject[] possibleDeliveringPlaces;
	public bool woman = true;
	
	// Use this for initialization
	void Start () {
		active = true;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public bool isPersonWoman() {
		return woman;
	}
	
	public GameObject getRandomDestination() {
		// Needs at least one destination.
		int rnd = Random.Range(0, possibleDeliveringPlaces.Length);
		return possibleDeliveringPlaces[rnd];
	}
	
	public void hidePerson() {
		GameObject itemToDeliver = transform.Find("ItemToDeliver").gameObject;
		// Only deactivates the passenger, while the destination destroys the same child later.
		itemToDeliver.active = false;
	}
}
