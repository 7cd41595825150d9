/*
 * Turns this object to face the player's car when it is within 100 units, and looks the car up
 * again each frame until found.
 */
using UnityEngine;

public class PersonWatchScript : MonoBehaviour {
	private GameObject playerCar;
	private float watchDistance = 100.0f;
	public bool smoothLook = true;
	
	// Use this for initialization
	void Start () {
		playerCar = GameObject.FindWithTag("Player");
	}
	
	// Update is called once per frame
	void Update () {
		if(playerCar == null) {
			playerCar = GameObject.FindWithTag("Player");
		} else if(Vector3.Distance(this.transform.position, playerCar.transform.position) < watchDistance) {
			this.transform.LookAt(playerCar.transform);
			if(smoothLook) {
		  		// Keeps only the yaw, so the object turns toward the car while staying upright.
		  		this.transform.rotation = Quaternion.Euler(new Vector3(0f, this.transform.rotation.eulerAngles.y, 0f));
			}
		}
	}
}
