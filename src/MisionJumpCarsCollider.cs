/*
 * A landing trigger. While the engine allows landing, the player's car entering it reports a
 * successful jump to the JumpVehiclesRaceEngine.
 */
using UnityEngine;

public class MisionJumpCarsCollider : MonoBehaviour {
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
		Debug.Log("ON LANDEDDD!!!!");
		// Reads the tag from the collider's parent because the car's colliders sit below the
		// Player-tagged object.
		if(misionEngine != null && misionEngine.canLand() && collidingCollider.transform.parent != null && collidingCollider.transform.parent.tag == "Player") {
			Debug.Log("ON LANDEDDD222!!!!");
			misionEngine.setJumpSuccess();
		}	
	}
}
