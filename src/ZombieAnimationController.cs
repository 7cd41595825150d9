/*
 * Plays this object's animation only while the player is within 35 units and stops it farther
 * away. It looks the player up each frame until found.
 */
using UnityEngine;

public class ZombieAnimationController : MonoBehaviour {
	private Transform playerTransform;
	private bool animating;
	private float animationStartDistance = 35.0f;
	
	// Use this for initialization
	void Start () {
		initAnimation();
	}
	
	public void initAnimation() {
		findPlayer();	
		// Turning off autoplay and stopping at once leaves the animation idle until the player
		// comes near.
		animation.playAutomatically = false;
		animation.animateOnlyIfVisible = true;
		animation.Stop();	
	}
	
	protected void findPlayer() {
		if(playerTransform == null) {
			GameObject playerGObj = GameObject.FindGameObjectWithTag("Player");
			if(playerGObj != null) {
				playerTransform = playerGObj.transform;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		findPlayer();
		if(playerTransform != null) {
			if(Vector3.Distance(playerTransform.position, this.transform.position) < animationStartDistance) {
				// The animating flag keeps Play and Stop from being called again every frame.
				if(!animating) {
					animation.Play();
					animating = true;
				}
			} else {
				if(animating) {
					animation.Stop();
					animating = false;
				}
			}
		}
	}
}
