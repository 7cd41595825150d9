using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base engine for collect-all missions; the race ends when the count reaches the target.
/// </summary>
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
			// A fresh copy of the template replaces the previous one each time, so every restart
			// gets new items.
			if(createdContainer != null) {
				Destroy(createdContainer);
			}
			createdContainer = (GameObject) Instantiate(collectableObjectsContainer);
			Collectable[] collectablesArr = createdContainer.GetComponentsInChildren<Collectable>();
			Debug.Log("FOUND CONTEINER " + collectablesArr.Length);
			collectablesArray = new GameObject[collectablesArr.Length];
			int i = 0;
			foreach(Collectable node in collectablesArr) {
				collectablesArray[i] = node.gameObject;
				i++;
			}
		}
		// -1 keeps all items; any other value keeps that many at random.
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
	/// Picks "few" items without repeats and destroys the rest; "few" must not exceed the array
	/// length.
	/// </summary>
	protected void takeOnlyFewRandom(int few) {
		ArrayList tmpList = new ArrayList();
		for(int i = 0; i < collectablesArray.Length; i++) {
			tmpList.Add(collectablesArray[i]);
		}
		collectablesArray = new GameObject[few];
		for(int i = 0; i < collectablesArray.Length; i++) {
		 	int removeIndex = Random.Range(0, tmpList.Count);
			collectablesArray[i] = (GameObject)tmpList[removeIndex];
			tmpList.Remove(tmpList[removeIndex]);
		}
		for(int i = 0; i < tmpList.Count; i++) {
			GameObject gObj = (GameObject)tmpList[i];
			Destroy(gObj);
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
		// Equality check, so collections beyond the target do not end the race twice.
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
