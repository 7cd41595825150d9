/*
 * Taxi mission engine built on the collect engine. Passengers in taxiDeliveringItems become the
 * collectables shown on the map. A passenger trigger stores the passenger and destination pair and
 * shows the offer. handleRaceConfirmed then sets the timer, disables every passenger and activates
 * the destination, which becomes the only map point. Delivery or timeout reports to the GUI and
 * clears the pair. The remaining time is stored here and decremented by the active destination.
 */
using UnityEngine;

public class EigMision2Engine : EigMision1Engine {
	public GameObject[] taxiDeliveringItems;
	private TaxiDeliveredItem currentDeliveredItem;
	private DestinationColliderScript expectedDestination;
	private EigRaceGUIMision2 mission2GUI;
	private float remainingTime;
	
	// Use this for initialization
	void Start () {
		mission2GUI = GetComponent<EigRaceGUIMision2>();
		// Null entries are skipped, so the array holds only the passengers that are present.
		copyPeopleToCollectableArray();
		if(initialItemsNumber != -1) {
			takeOnlyFewRandom(initialItemsNumber);
		}
	}
	
	/// <summary>
	/// Replaces the base version, so no prefab is cloned and the passenger array built in Start is
	/// used as it is.
	/// </summary>
	public override void activateCollectableItems() {
		for(int i = 0; i < collectablesArray.Length; i++) {
			collectablesArray[i].GetComponentInChildren<Collectable>().activateCollectable();
		}
	}
	
	private void copyPeopleToCollectableArray() {
		int numOfPeople = getPeopleNumber();
		// Sized by the non-null count, so the loop below fills every slot.
		collectablesArray = new GameObject[numOfPeople];
		int index = 0;
		for(int i = 0; i < taxiDeliveringItems.Length; i++) {
			if(taxiDeliveringItems[i] != null) {
				collectablesArray[index] = taxiDeliveringItems[i];
				index = index + 1;
			} 
		}
	}
	
	public void objectDelivered(GameObject currentDeliveringItem, float deliveringPrize) {
		playCollectableSound();
		mission2GUI.handleObjectDelivered(currentDeliveringItem, deliveringPrize);
		handleRaceRefused();
	}
	
	public void onDeliveringFailed(float deliveringPenalty) {
		mission2GUI.handleDeliveringFailed(deliveringPenalty);
		handleRaceRefused();
	}
	
	public int getPeopleNumber() { 
		int count = 0;
		for(int i = 0; i < taxiDeliveringItems.Length; i++) {
			if(taxiDeliveringItems[i] != null) {
				count++;
			}
		}
		return count;
	}
	
	public bool anyPeopleRemained() {
		return getPeopleNumber() > 0;	
	}
	
	public void activatePeople() {
		for(int i = 0; i < taxiDeliveringItems.Length; i++) {
			if(taxiDeliveringItems[i] != null) {
				TaxiDeliveredItem passenger = taxiDeliveringItems[i].GetComponent<TaxiDeliveredItem>();
				passenger.activateCollectable();
			} 
		}
		// Rebuilds the array from the passenger list so the passengers are the map points again.
		copyPeopleToCollectableArray();
		if(guiMap != null) {
			guiMap.initMapPoints();
		}
	}
	
	public void deactivatePeople() {
		for(int i = 0; i < taxiDeliveringItems.Length; i++) {
			if(taxiDeliveringItems[i] != null) {
				TaxiDeliveredItem passenger = taxiDeliveringItems[i].GetComponent<TaxiDeliveredItem>();
				passenger.disableCollectable();
			} 
		}
	}
	
	public void setPersonAndDestinationForInfoShow(TaxiDeliveredItem passenger, DestinationColliderScript destination) {
		currentDeliveredItem = passenger;
		expectedDestination = destination;
		mission2GUI.displayRaceQuestion(passenger.isPersonWoman(), destination.deliveringPrize, destination.deliveringTime, destination.deliveringPenlaty);
	}
	
	public float getRemainingTime() {
		return remainingTime;
	}
	
	public void  setRemainingTime(float time) {
		remainingTime = time;
	}
	
	public void handleRaceConfirmed () {
		// Reads expectedDestination, so setPersonAndDestinationForInfoShow must have run first.
		setRemainingTime(expectedDestination.deliveringTime);
		deactivatePeople();
		currentDeliveredItem.hidePerson();
		// The passenger object is handed over so the destination can destroy it on delivery or
		// timeout.
		expectedDestination.activateDestinationForObject(currentDeliveredItem.gameObject);
		addDestinationToMap(expectedDestination.gameObject);
	}
	
	private bool isDeliveringCurrently() {
		return expectedDestination != null;
	}
	
	private void addDestinationToMap(GameObject destination) {
		// Replaces the collectables with the destination alone, so the map shows only that point.
		collectablesArray = new GameObject[1];
		collectablesArray[0] = destination;
		if(guiMap != null) {
			guiMap.initMapPoints();
		}
	}
	
	/// <summary>
	/// Also called after delivery and after a failure, so isDeliveringCurrently returns false
	/// again.
	/// </summary>
	public void handleRaceRefused () {
		currentDeliveredItem = null;
		expectedDestination = null;
	}

} 
