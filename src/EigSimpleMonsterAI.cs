/*
 * Enemy pushed by physics: while visible and active, each physics step it faces the main camera
 * and applies zombieSpeed as a forward force. Its first collision with a player- or
 * opponent-tagged body, or a hit that drains its energy, knocks it loose, untags it, disables its
 * map collectable and plays sound. Both death paths require a collectable in its children.
 * restartZombie resets pose, energy and tag.
 */
using UnityEngine;
using System.Collections;

public class EigSimpleMonsterAI : EnergyObject {
	

	private MeshRenderer zombieModelRenderer;
	public float zombieSpeed = 5;
	private Vector3 startPosition;
	private Quaternion startRotation;
	private bool active = true;
	private Collectable collectableItemForMap;
	private Camera playersCamera;
	public ParticleEmitter bloodEmiter;
	GameManagerScript gameManager;
	
	// Use this for initialization
	void Start () {
		zombieModelRenderer = transform.GetComponentInChildren<MeshRenderer>();
		playersCamera =  Camera.main;
		collectableItemForMap = GetComponentInChildren<Collectable>();
		startPosition = transform.position;
		startRotation = transform.rotation;
		restartZombie();
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManagerScript>();
	}

	void FixedUpdate () {
		if (zombieModelRenderer != null && zombieModelRenderer.isVisible == true && active == true && playersCamera != null) {
			// Turns around the vertical axis only; the force below moves the body along its
			// local z, toward the camera.
			transform.LookAt(new Vector3(playersCamera.transform.position.x, startPosition.y, playersCamera.transform.position.z));
			rigidbody.AddRelativeForce(new Vector3(0f, 0f, zombieSpeed));
		}
	}
	
	public void restartZombie () {
		transform.position = startPosition;
		transform.rotation = startRotation;
		initEnergyChangeHandlers();
		active = true;
		gameObject.tag = "Opponent";
		currentEnergy = initialEnergy;
		currentEnergyLevel = 0;
		destroyed = false;
	}
	
	void OnCollisionEnter(Collision collision) {
		if (active == true) {
			if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Opponent") {
				if (collectableItemForMap != null) {					
					active = false;
					rigidbody.constraints = RigidbodyConstraints.None; 
					// Force is ten times the relative velocity, so a 20 units per second impact
					// pushes with 200 along it.
					rigidbody.AddForce(collision.relativeVelocity * 10f);
					gameObject.tag = "Untagged";
					collectableItemForMap.disableCollectable();
					emitBlood();
					// Only the collision death calls the inherited onDestroy; the hit death does
					// not.
					onDestroy();
					playDeathAudio();
				}
			} 
		}
	}
	
	public void playDeathAudio() {
		// gameManager is used without a check, so this must not run before Start.
		if (gameManager.shouldMusicSound() == true && audio != null) {
			audio.Play();
		}
	}
	
	private void emitBlood() {
		if (bloodEmiter != null) {				
			bloodEmiter.emit = true;
		}
	}
	
	/// <summary>
	/// hitData holds the raycast hit at index 0, the hit direction at 1 and the hit power as a float
	/// at 2.
	/// </summary>
	protected virtual void Hit(ArrayList hitData) {
		Debug.Log("Object was hit!!");
		float hitPower = (float)hitData[2];
		// A hit of power 100 passes 1 to decreaseEnergy.
		decreaseEnergy(hitPower/100f);
		emitBlood();
		// Without a collectable, a drained monster stays active and keeps chasing; hits only bleed
		// it.
		if (isDestroyed() && active && collectableItemForMap != null) {
			active = false;
			RaycastHit hit = (RaycastHit)hitData[0];
			Vector3 hitDirection = (Vector3)hitData[1];
			rigidbody.constraints = RigidbodyConstraints.None; 
			rigidbody.AddForceAtPosition((hitDirection.normalized * hitPower * 10f), hit.point);
			gameObject.tag = "Untagged";
			collectableItemForMap.disableCollectable();
			playDeathAudio();
		}			
	}
}
