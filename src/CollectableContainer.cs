/*
 * Holds collectable objects and activates each through the Collectable found on it or on its
 * children.
 */
using UnityEngine;

public class CollectableContainer : MonoBehaviour {
	public GameObject[] collectablesArray;
	
	public virtual void activateCollectableItems() {
		for(int i = 0; i < collectablesArray.Length; i++) {
			collectablesArray[i].GetComponentInChildren<Collectable>().activateCollectable();
		}
	}
	
}
