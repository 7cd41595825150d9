/*
 * A collect-mission engine. initMission finds the camera, resets the count and activates the
 * collectables. If a prefab container is set, it first clones the prefab and gathers every
 * Collectable in the clone, then may keep only a random subset. Collectables call collectItem,
 * which ends the race on the sibling EigRaceEngine when the count reaches the target and refreshes
 * the map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EigMision1Engine : CollectableContainer {
	public int numOfCollectedItems = 0;
	public int numOfItemsToCollect = 10;
	public GameObject currentCamera;
	public CollectableMap guiMap;
	public GameObject collectableObjectsContainer;
	public int initialItemsNumber = -1;
	private GameObject createdContainer;
	
	public override void activateCollectableItems() {
		if(collectableObjectsContainer != null) {
			Debug.Log("FOUND CONTEINER");
			if(createdContainer != null) {
				// A clone from an earlier run is destroyed, so restarting does not leave two sets
				// of items.
				Destroy(createdContainer);
			}
			createdContainer = (GameObject) Instantiate(collectableObjectsContainer);
			Collectable[] foundCollectables = createdContainer.GetComponentsInChildren<Collectable>();
			Debug.Log("FOUND CONTEINER " + foundCollectables.Length);
			collectablesArray = new GameObject[foundCollectables.Length];
			int i = 0;
			// Stores the object that holds each Collectable, which can be a nested child rather
			// than a direct child of the clone.
			foreach(Collectable collectable in foundCollectables) {
				collectablesArray[i] = collectable.gameObject;
				i++;
			}
		}
		// -1 keeps every item.
		if(initialItemsNumber != -1) {
			takeOnlyFewRandom(initialItemsNumber);
		}
		// -1 means collect every item that is kept.
		if(numOfItemsToCollect == -1) {
			numOfItemsToCollect = collectablesArray.Length;
		}
		for(int i = 0; i < collectablesArray.Length; i++) {
			collectablesArray[i].GetComponentInChildren<Collectable>().activateCollectable();
		}
	}
	
	/// <summary>
	/// Picks few distinct objects at random and destroys the rest. Example: with 5 items and few =
	/// 2, two random items are kept and three are destroyed.
	/// </summary>
	protected void takeOnlyFewRandom(int few) {
		ArrayList remaining = new ArrayList();
		for(int i = 0; i < collectablesArray.Length; i++) {
			remaining.Add(collectablesArray[i]);
		}
		collectablesArray = new GameObject[few];
		for(int i = 0; i < collectablesArray.Length; i++) {
		 	// The integer Random.Range excludes its upper bound, so the index is always within the
		 	// shrinking list.
		 	int removeIndex = Random.Range(0, remaining.Count);
			collectablesArray[i] = (GameObject)remaining[removeIndex];
			// Removing a picked entry keeps it from being picked twice.
			remaining.Remove(remaining[removeIndex]);
		}
		for(int i = 0; i < remaining.Count; i++) {
			Destroy((GameObject)remaining[i]);
		}
	} 
	
	public virtual void initMission() {
		currentCamera = GameObject.Find("Camera");
		numOfCollectedItems = 0;
		activateCollectableItems();
		if(guiMap != null) {
			guiMap.initMapPoints();
		}
	}
	
	public void collectItem() {
		Debug.Log("Item collected");
		numOfCollectedItems++;
		// Uses an equality test, so endRace is called only on the call that reaches the target,
		// not on later calls.
		if(numOfCollectedItems == numOfItemsToCollect) {
			GetComponent<EigRaceEngine>().endRace();
		}
		if(guiMap != null) {	
			Debug.Log("Refreshing map");
			guiMap.refreshPoints();
		}
	}
	
	public void playCollectableSound() {
		GetComponent<EigRaceEngine>().playCollectableSound();
	}

}
