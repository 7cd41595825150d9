/*
 * Passes raycast hits on a car part to the GenericCar on its parent or grandparent, pushing the
 * body at the impact point and draining its energy.
 */
using UnityEngine;
using System.Collections;

public class HitedCarCollider : MonoBehaviour {

	GenericCar car;

	void Start(){
		initCar();
	}


	private void initCar()
	{
		if(transform.parent != null)
		{
			car = transform.parent.GetComponent<GenericCar>();
			if(car == null && transform.parent.parent != null)
			{
				car = transform.parent.parent.GetComponent<GenericCar>();
			}
		}
	}

	void Hit(ArrayList hitData)
	{
		if(car == null)
        {
			initCar();	
		}
			
		Debug.Log("ENEMY CAR was hit!!");
		RaycastHit hit = (RaycastHit)hitData[0];
		Vector3 rayDirection = (Vector3)hitData[1];
		float shootForce = (float)hitData[2];
		  
		if(car.transform!=null) {
			car.transform.rigidbody.AddForceAtPosition(rayDirection.normalized*shootForce, hit.point);
		}	
		
		// Damage scales with force: a shootForce of 100 removes 1 energy.
		car.decreaseEnergy(shootForce/100);
		
	}
}
