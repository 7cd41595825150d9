/*
 * Uses the same entry test as the success trigger but reports a failed jump to the
 * JumpVehiclesRaceEngine.
 */
using UnityEngine;

public class MisionJumpFailedCarsCollider : MonoBehaviour {
	public GameObject raceEngineGameobject;
	public GameObject startPoint;
	private JumpVehiclesRaceEngine misionEngine;
	
	// Use this for initialization
	void Start () {
		misionEngine = raceEngineGameobject.GetComponent<JumpVehiclesRaceEngine>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider collidingCollider) {
		Debug.Log("ON jump failed");
		// canLand guards both triggers, so a jump is reported only while the engine allows
		// landing.
		if(misionEngine != null && misionEngine.canLand() && collidingCollider.transform.parent != null && collidingCollider.transform.parent.tag == "Player") {
			misionEngine.setJumpFailed();
		}	
	}
}
