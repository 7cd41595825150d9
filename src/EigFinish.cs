using UnityEngine;

/// <summary>
/// Finish-line trigger. The player's first pass while it is active switches it off and ends the
/// race through the race engine found two levels up. Each opponent pass, matched by the tag of the
/// collider's parent or grandparent, is reported to the engine with that opponent and this finish's
/// parent.
/// </summary>
public class EigFinish : Collectable
{
	EigRaceEngine raceEngineScript;	
	
	public EigFinish()
	{
		
	}
	
	void Start () {
		raceEngineScript = transform.parent.parent.GetComponent<EigRaceEngine>();
	}
	
	void OnTriggerEnter(Collider collidingCollider) {
		if (collidingCollider.transform.parent == null) {
			return;
		}
		if (this.isObjectActive() == true && collidingCollider.transform.parent.tag == "Player") {
			deactivateFinish();
			raceEngineScript.endRace();
		} else if (collidingCollider.transform.parent.tag == "Opponent") {
			raceEngineScript.onOpponentFinished(collidingCollider.transform.parent.gameObject, transform.parent.gameObject);
			
		} else if (collidingCollider.transform.parent.parent != null && collidingCollider.transform.parent.parent.tag == "Opponent") {
			raceEngineScript.onOpponentFinished(collidingCollider.transform.parent.parent.gameObject, transform.parent.gameObject);
			
		}
	}
	
	public void activateFinish() {
		this.activateCollectable();
	}
	
	public void deactivateFinish() {
		this.disableCollectable();
	}	
}
