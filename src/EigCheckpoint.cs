/*
 * Records race progress as cars drive through. When the player's car passes an active checkpoint,
 * the checkpoint hands the car's position and rotation to the race engine, switches itself off and
 * asks the engine to activate the next one. It also logs its parent object on the car. Opponent
 * passes are logged on their AI script whatever the checkpoint's state.
 */
using UnityEngine;

public class EigCheckpoint : Collectable
{
	public Material activeStateMaterial;
	public Material notActiveStateMaterial;
	EigRaceEngine raceEngineScript;
	public GameObject topSign;
	
	public EigCheckpoint()
	{
		
	}
	
	void Start () {
		// The race engine must sit on the grandparent, since the trigger handler uses it without a
		// check.
		raceEngineScript = transform.parent.parent.GetComponent<EigRaceEngine>();
	}
	
	void OnTriggerEnter( Collider collidingCollider) {
		// Cars are matched by the tag of the collider's parent, and opponents also by the
		// grandparent's tag.
		if (collidingCollider.transform.parent != null) {
			if (this.isObjectActive() == true && collidingCollider.transform.parent.tag == "Player") 
			{
				raceEngineScript.setCarPosAndRotInCheckPoint(collidingCollider.transform.parent.position, collidingCollider.transform.parent.rotation);
				// Deactivating first means further contacts from the same player car do nothing
				// until the engine reactivates this checkpoint.
				deactivateCheckpoint();
				raceEngineScript.activateNextCheckpoint();
				EigCar car = collidingCollider.transform.parent.GetComponent<EigCar>();
				car.addPassedCheckpoint(transform.parent.gameObject);
			} else if (collidingCollider.transform.parent.tag == "Opponent") {
				AICar aiScript = collidingCollider.transform.parent.GetComponent<AICar>();
				aiScript.addPassedCheckpoint(transform.parent.gameObject);
			} else if (collidingCollider.transform.parent.parent != null && collidingCollider.transform.parent.parent.tag == "Opponent") {
				AICar aiScript = collidingCollider.transform.parent.parent.GetComponent<AICar>();
				aiScript.addPassedCheckpoint(transform.parent.gameObject);
			}
			
		}
	}	
	
	public virtual void activateCheckpoint() {
		activateCollectable();
		topSign.renderer.material = activeStateMaterial;
	}
	
	public virtual void deactivateCheckpoint() {
		disableCollectable();
		topSign.renderer.material = notActiveStateMaterial;
	}	
	
}
