/*
 * A landing surface for the jump mission. The first Player-tagged hit measures the distance along
 * x from the start point and passes it to the engine.
 */
using UnityEngine;

public class Mision3JumpCollider : MonoBehaviour {
	public GameObject raceEngineGameobject;
	public GameObject startPoint;
	private EigMision3Engine mision3Engine;
	
	// Use this for initialization
	void Start () {
		mision3Engine = raceEngineGameobject.GetComponent<EigMision3Engine>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnCollisionEnter(Collision collision) {
		// Acts only while the result is 0, so contacts after the first landing are ignored.
		if((mision3Engine.getJumpResult() == 0.0f) && (collision.gameObject.tag == "Player")){
			// Example: a contact at x 112 with the start point at x 20 gives 92.
			float distance = collision.contacts[0].point.x - startPoint.transform.position.x;
			Debug.Log("KOLIZJA " + distance + " m");
			mision3Engine.setJumpResult(distance);
		}
	}
}
