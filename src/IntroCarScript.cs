/*
 * Hides the Logo object at start, then once explosionTime seconds pass after level load, shows it
 * a single time and makes its rigidbody non-kinematic so physics moves it.
 */
using UnityEngine;

public class IntroCarScript : MonoBehaviour {
	private GameObject napis;
		
	public float explosionTime = 8;	
	
	private bool toExplode = true;
	
	void Start () {
		napis = GameObject.Find("Logo");
		napis.active = false;
	}
	
	void Update () {
		if (Time.timeSinceLevelLoad > explosionTime && toExplode) {
			if (napis == null) {
				napis = GameObject.Find("Logo");
			}
			napis.active = true;
			
			napis.rigidbody.isKinematic = false;
			toExplode = false;
		}
	}
}
