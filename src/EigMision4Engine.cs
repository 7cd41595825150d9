/*
 * Zombie mission engine built on EigRaceEngine. initMission activates the items of the sibling
 * CollectableContainer and restarts each item's EigZombieAI1. collectItem counts hits and ends the
 * race at the target. While the race runs, Update refreshes the map point positions every
 * mapRefreshRate frames.
 */
using UnityEngine;

public class EigMision4Engine : EigRaceEngine {
	public int numOfCollectedItems = 0;
	public int numOfItemsToCollect = 10;
	public GameObject currentCamera;
	public CollectableMap guiMap;
	public int mapRefreshRate = 100;
	private int refreshCount = 0;
	
	public virtual void initMission() {
		currentCamera = GameObject.Find("Camera");
		numOfCollectedItems = 0;
		activateCollectableItems();
		if(guiMap != null) {
			guiMap.initMapPoints();
		}
	}

	public void activateCollectableItems() {
		GetComponent<CollectableContainer>().activateCollectableItems();
		GameObject[] items = GetComponent<CollectableContainer>().collectablesArray;
		for(int i = 0; i < items.Length; i++) {
			items[i].GetComponent<EigZombieAI1>().restartZombie();
		}
	}
	
	public void collectItem() {
		refreshMap();
		Debug.Log("Item collected");
		numOfCollectedItems++;
		if(numOfCollectedItems == numOfItemsToCollect) {
			endRace();
		}
	}
	
	public void refreshMap() {
		if(guiMap != null) {	
			guiMap.refreshPoints();
		}
	}
	
	private void Update() {
		handleShowingPrize();
		if(isRaceStarted()) {
			refreshCount++;
			// Counted in frames. Example: a rate of 100 at 60 frames per second refreshes about
			// every 1.7 seconds.
			if(refreshCount >= mapRefreshRate) {
				if(guiMap != null) {	
					guiMap.setPointsPositions();
					guiMap.refreshPoints();
				}
				refreshCount = 0;
			}
		}
	}
}
