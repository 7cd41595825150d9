/*
 * Loose scene prop that turns physical when it is shot or rammed. A hit pushes it at the impact
 * point and plays a sound. The first collision with a collider whose parent is tagged Player
 * shoves it by ten times the relative velocity.
 */
using UnityEngine;
using System.Collections;

public class HitedObject : MonoBehaviour {
	
	public AudioClip shootAudio;
	GameManagerScript gameManager;
	
	/// <summary>
	/// Cleared after the first player collision, so that shove happens once until restartObject
	/// sets it again.
	/// </summary>
	bool isActive = true;
	
	public void restartObject()
	{
		rigidbody.isKinematic = false;
		isActive = true;
	}
	
	protected virtual void Hit(ArrayList hitData)
	{
		Debug.Log("Object was hit!!");
		
		rigidbody.isKinematic = false;
		RaycastHit hit = (RaycastHit)hitData[0];
		Vector3 rayDirection = (Vector3)hitData[1];
		float shootForce = (float)hitData[2];
		rigidbody.AddForceAtPosition(rayDirection.normalized*shootForce, hit.point);
		
		playAudio();
		
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if(isActive && collision.collider.transform.parent != null &&
		   collision.collider.transform.parent.tag == "Player")
		{
			rigidbody.isKinematic = false;
			isActive = false;
			rigidbody.AddForce(collision.relativeVelocity*10);
		}
	}
	
	private void playAudio()
	{
		if(audio != null && shootAudio != null)
		{
			if(gameManager == null)
			{
				gameManager =  GameObject.Find("GameManager").GetComponent<GameManagerScript>();
			}
			if(gameManager != null && gameManager.shouldMusicSound())
			{
				audio.clip = shootAudio;
			    audio.Play();
			}
		}
	}
}
