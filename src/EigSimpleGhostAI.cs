/*
 * Enemy that chases the player while its mesh is visible and it is active: each physics step it
 * faces the main camera and slides toward the player, keeping its starting height. A player car
 * touching it through a child collider is thrown upward, with blood and sound. Hits drain its
 * energy. Once destroyed it is knocked loose, untagged, and its map collectable is disabled.
 * restartZombie restores the starting pose and full energy.
 */
using UnityEngine;
using System.Collections;

public class EigSimpleGhostAI : EnergyObject {
	

	private MeshRenderer zombieModelRenderer;
	public float zombieSpeed = 5;
	private Vector3 startPosition;
	private Quaternion startRotation;
	private bool active = true;
	private Collectable collectableItemForMap;
	private Camera playersCamera;
	GameObject playerGameObject;
	public ParticleEmitter bloodEmiter;
	GameManagerScript gameManager;
	
	// Use this for initialization
	void Start () {
		zombieModelRenderer = transform.GetComponentInChildren<MeshRenderer>();
		playersCamera =  Camera.mainCamera;
		// Searched on this object and its children; hits can still kill the ghost without one, but
		// then no death sound plays.
		collectableItemForMap = GetComponentInChildren<Collectable>();
		startPosition = transform.position;
		startRotation = transform.rotation;
		// gameManager is still null while restartZombie runs, and playDeathAudio checks for that.
		restartZombie();
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManagerScript>();
	}

	void FixedUpdate () {
		if (zombieModelRenderer.isVisible == true && active == true && playersCamera != null) {
			transform.LookAt(new Vector3(playersCamera.transform.position.x, startPosition.y, playersCamera.transform.position.z));
			findPlayer();
			if (playerGameObject != null) {
				// Each physics step closes zombieSpeed * deltaTime of the remaining distance.
				transform.position = Vector3.Lerp(transform.position, new Vector3(playerGameObject.transform.position.x, startPosition.y, playerGameObject.transform.position.z), zombieSpeed * Time.deltaTime);
			}
		}
	}
	
	void findPlayer() {
		if (playerGameObject == null) {
			// Looked up only until found, then kept; a destroyed player object compares equal to
			// null and is searched for again.
			playerGameObject = GameObject.FindGameObjectWithTag("Player");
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
	
	void OnTriggerEnter(Collider other) {
		// The player is found through the colliding collider's parent's tag.
		if (other.gameObject.transform.parent != null && other.gameObject.transform.parent.tag == "Player") {
			other.gameObject.transform.parent.rigidbody.AddForce(new Vector3(0f, 1000000f, 100000f));
			Debug.Log("KOLIZJA z " + other.gameObject.transform.parent.tag);
			emitBlood();
			playDeathAudio();
		}
	}
	
	public void playDeathAudio() {
		if (gameManager != null && gameManager.shouldMusicSound() == true && audio != null) {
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
		// A hit of power 250 passes 2.5 to decreaseEnergy and, on death, pushes with 2500 along
		// the normalised hit direction at the hit point.
		float hitPower = (float)hitData[2];
		decreaseEnergy(hitPower/100f); //reduce life
		emitBlood();
		// active makes the death branch run once; later hits still bleed but neither push nor
		// retag.
		if (isDestroyed() && active) {
			active = false;
			RaycastHit hit = (RaycastHit)hitData[0];
			Vector3 hitVector = (Vector3)hitData[1];
			rigidbody.constraints = RigidbodyConstraints.None; 
			rigidbody.AddForceAtPosition((hitVector.normalized * hitPower * 10f), hit.point);
			// Drops the Opponent tag that restartZombie set.
			gameObject.tag = "Untagged";
			if (collectableItemForMap != null) {
				collectableItemForMap.disableCollectable();
				playDeathAudio();
			}
		}			
	}
}
