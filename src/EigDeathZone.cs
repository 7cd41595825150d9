/*
 * Trigger under an EigRaceEngine parent: when a collider whose parent is tagged "Player" enters,
 * the car respawns at its last checkpoint; any other entering object is destroyed.
 */
using UnityEngine;

public class EigDeathZone : MonoBehaviour {
		

		private EigRaceEngine raceEngineScript;

		private void Start () {
				raceEngineScript = transform.parent.GetComponent<EigRaceEngine>();
		}
		
		// Update is called once per frame
		private void Update () {
				
		}

		private void OnTriggerEnter(Collider collidingCollider) {
				if (collidingCollider.transform.parent != null && collidingCollider.transform.parent.tag == "Player") {
						if (raceEngineScript!=null) {									
								raceEngineScript.respawnCarInLastCheckpoint();
						}
				} else {
						Destroy(collidingCollider.transform.gameObject);
				}
		}
}
