using UnityEngine;

/// <summary>
/// Floating pickup for mission 1; it turns to face the camera and rises away when collected.
/// </summary>
public class EigMision1Collectable : Collectable {	
	private EigMision1Engine mision1Engine;
	private Vector3 riseTarget;
	private Vector3 startPos;
	// Use this for initialization
	void Start () {
		// Assumes the engine sits four parents up from this collider.
		mision1Engine = transform.parent.parent.parent.parent.GetComponent<EigMision1Engine>();
		active = true;
		startPos = new Vector3(transform.parent.parent.position.x, transform.parent.parent.position.y, transform.parent.parent.position.z);
		// Target point 10 units above the start; hiding happens at 8 units, before it is reached.
		riseTarget = new Vector3(0.0f, 10.0f, 0.0f) + startPos;
	}
	
	// Update is called once per frame
	void Update () {
		if(transform.parent.gameObject.renderer.isVisible && active && mision1Engine.currentCamera != null) {
			transform.parent.parent.LookAt(mision1Engine.currentCamera.transform);
		} 
		if(!active && transform.parent.gameObject.renderer.enabled) {
			// Rises at 8 units per second, so the item disappears after about one second.
			transform.parent.parent.position = Vector3.MoveTowards(transform.parent.parent.position, riseTarget, Time.deltaTime * 8.0f);
			if(transform.parent.parent.position.y > startPos.y + 8.0f) {
				transform.parent.gameObject.renderer.enabled = false;
				// Counted only when the rise ends, not on contact, so the tally lags the touch by
				// about a second.
				mision1Engine.collectItem();
			}
		}
	}
	
	void OnTriggerEnter(Collider collidingCollider) {
		if(active && collidingCollider.transform.parent != null && collidingCollider.transform.parent.tag == "Player") {
			removeCollectable();
		}
	}
	
	private void removeCollectable() {
		mision1Engine.playCollectableSound();
		active = false;
	}
	
	public override void activateCollectable() {
		base.activateCollectable();
		transform.parent.gameObject.renderer.enabled = true;
		// Resets the height so a reused item can float away again; an item whose Start has not run
		// yet is still where it was placed.
		if(mision1Engine != null) {
			transform.parent.parent.position = startPos;
		}
	}
}
