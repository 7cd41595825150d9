/*
 * A target collectable that counts as hit when its x rotation comes within 15 degrees of 90 or
 * 270. A hit plays the sound, deactivates the target and reports it once to the mission engine
 * found on __RaceEngine.
 */
using UnityEngine;

public class ShootTargetBoard : Collectable {
	protected EigMision1Engine missionEngine;
	protected Vector3 startPos;
	protected Quaternion startRot;
	private float ROTATION_ERROR = 15.0f; 
	
	// Use this for initialization
	void Start () {
		init();
	}
	
	protected void init() {
		missionEngine = GameObject.Find("__RaceEngine").GetComponent<EigMision1Engine>();
		startPos = transform.position;
		startRot = transform.rotation;	
	}
	
	// Update is called once per frame
	void Update () {
		handleInUpdate();
	}
	
	protected void handleInUpdate() {
		if(isObjectActive()) {
			if(hasBeenShooted()) {
				// Deactivating before the report stops the same hit from being counted again next
				// frame.
				removeCollectable();
				missionEngine.collectItem();
			}
		}
	}
	
	protected virtual bool hasBeenShooted() {
		// Example: an x angle of 262 is 8 from 270, so it counts as a hit; an angle of 30 does
		// not.
		return Mathf.Abs(transform.rotation.eulerAngles.x - 270.0f) < ROTATION_ERROR || Mathf.Abs(transform.rotation.eulerAngles.x - 90.0f) < ROTATION_ERROR;
	}
	
	public override void activateCollectable() {
		base.activateCollectable();
	}
	
	protected void removeCollectable() {
		missionEngine.playCollectableSound();
		active = false;
	}
}
