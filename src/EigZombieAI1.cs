/*
 * Mission enemy that chases the mission engine's current camera, facing it and pushing forward
 * each physics step while visible and active. Being struck by the player, or losing all energy to
 * hits, knocks it loose, untags it and disables its collectable. Either death also reports one
 * collected item to the mission engine two parents up. restartZombie restores pose, energy and
 * tag, then reinitialises the energy handlers.
 */
using UnityEngine;
using System.Collections;

public class EigZombieAI1 : EnergyObject {
	private EigMision4Engine mision4Engine;
	private MeshRenderer zombieModelRenderer;
	public float zombieSpeed = 5;
	private Vector3 startPosition;
	private Quaternion startRotation;
	private bool active = true;
	private Collectable collectableItemForMap;
	public ParticleEmitter bloodEmiter;
	GameManagerScript gameManager;
	
	// Use this for initialization
	void Start () {
		zombieModelRenderer = transform.GetComponentInChildren<MeshRenderer>();
		// The grandparent must hold the mission engine; FixedUpdate reads its currentCamera every
		// step.
		mision4Engine = transform.parent.parent.GetComponent<EigMision4Engine>();
		collectableItemForMap = GetComponentInChildren<Collectable>();
		startPosition = transform.position;
		startRotation = transform.rotation;
		restartZombie();
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManagerScript>();
	}

	void FixedUpdate () {
		if (zombieModelRenderer.isVisible == true && active == true && mision4Engine.currentCamera != null) {
			transform.LookAt(new Vector3(mision4Engine.currentCamera.transform.position.x, startPosition.y, mision4Engine.currentCamera.transform.position.z));
			rigidbody.AddRelativeForce(new Vector3(0f, 0f, zombieSpeed));
		}
	}
	
	public void restartZombie () {
		transform.position = startPosition;
		transform.rotation = startRotation;
		active = true;
		gameObject.tag = "Opponent";
		currentEnergy = initialEnergy;
		currentEnergyLevel = 0;
		destroyed = false;
		initEnergyChangeHandlers();
	}
	
	
	/// <summary>
	/// Only forwards to the base. Declared without override, so it hides the base member for calls
	/// made through this type.
	/// </summary>
	protected virtual void onDestroy() {
		base.onDestroy();
	}
	
	void OnCollisionEnter(Collision collision) {
		// active makes the collision and hit deaths exclusive, so the engine counts each zombie
		// once.
		if (active == true && collision.gameObject.tag == "Player")	 {
			active = false;
			rigidbody.constraints = RigidbodyConstraints.None; 
			rigidbody.AddForce(collision.relativeVelocity * 10f);
			gameObject.tag = "Untagged";
			collectableItemForMap.disableCollectable();
			mision4Engine.collectItem();
			emitBlood();
			playDeathAudio();
			onDestroy();
		}
	}
	
	public void playDeathAudio() {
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
		// A hit of power 300 passes 3 to decreaseEnergy.
		decreaseEnergy(hitPower/100f); //reduce life
		emitBlood();
		if (isDestroyed() && active) {
			active = false;
			RaycastHit hit = (RaycastHit)hitData[0];
			Vector3 hitDirection = (Vector3)hitData[1];
			rigidbody.constraints = RigidbodyConstraints.None; 
			rigidbody.AddForceAtPosition((hitDirection.normalized * hitPower * 10f), hit.point);
			gameObject.tag = "Untagged";
			// The collectable must exist in the children; both death paths use it without a check.
			collectableItemForMap.disableCollectable();
			mision4Engine.collectItem();
			playDeathAudio();
		}			
	}
}
