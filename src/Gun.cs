/*
 * Base weapon that fires a rate-limited raycast from shootOrigin and passes the hit to the struck
 * object through SendMessage "Hit". initData may overwrite the settings from a WeaponItem on the
 * parent, so shootDelay is computed only afterwards.
 */
using UnityEngine;
using System.Collections;

public class Gun : MonoBehaviour {
	
	public float shootForce = 100f;
	public float fireRange = 100f;
	public float fireRate = 3f;   // fire per second
	public GunParticles shotParticles;
	public LayerMask hitLayer;
	public FireType fireType;
	public Transform weaponTransformReference;
	
	protected Camera cam;
	public Transform shootOrigin;
	protected float shootDelay;
	protected float lastShootTime;
	public AudioClip shootSound;
	GameManagerScript gameManager;
	
	void Start()
	{
		initData();
		shootDelay = 1/fireRate;
	}
	
	protected void initData()
	{
		Debug.Log("Init gun data");
		// Needs an object named GameManager in the scene; PlayShootSound reads its sound setting.
		gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		if(this.transform.parent != null && this.transform.parent.GetComponent<WeaponItem>()!=null)
		{
			Debug.Log("Writing weapon info");
			WeaponItem weaponItem = this.transform.parent.GetComponent<WeaponItem>();
			fillAdditionalInfo(weaponItem);
		}
	}
	
	protected virtual void fillAdditionalInfo(WeaponItem wit)
	{
		shootForce = wit.shootForce;
		fireRate = wit.fireRate;
	}
	
	void Update () {
	}
	
	public void startShooting()
	{
		if(shotParticles != null)
		{
			shotParticles.ChangeState(true);
			shotTheTarget();
		}
	}
	
	protected void shotTheTarget(){
		// lastShootTime holds the next allowed shot time. At fireRate 3 shots are at least 1/3 s
		// apart, and calls made in between do nothing.
		if(Time.time>lastShootTime)
		{
			lastShootTime = Time.time + shootDelay;
			switch(fireType){
				case FireType.RAYCAST:
					CheckRaycastHit();
				break;
				case FireType.PHYSIC_PROJECTILE:
					LaunchProjectile();
				break;
			}
			
			PlayShootSound();
		}
	}
	
	private void PlayShootSound()
	{
		if(gameManager.shouldMusicSound() && audio!=null)
		{
			audio.PlayOneShot(shootSound);
		}
	}
	
	private void LaunchProjectile()
	{
	}
	
	protected virtual Vector3 getShootDirection()
	{
		// Subclasses can pick another barrel axis; AutoAimGun uses -forward.
		return -weaponTransformReference.right;
	}
	
	protected virtual void CheckRaycastHit()
	{
		
		RaycastHit hit = new RaycastHit();
		Vector3 rayOrigin;
		Vector3 rayDirection;
		
		if(weaponTransformReference == null)
		{
			// Without a weapon transform, the ray starts at the screen centre of cam and is moved
			// 0.1 units along its direction.
			Ray ray = cam.ScreenPointToRay(new Vector3(Screen.width*.5f, Screen.height*.5f, 0));
			rayOrigin= ray.origin;
			rayDirection = ray.direction;
			rayOrigin += rayDirection*.1f;
		} else {
			rayOrigin = shootOrigin.position;
			rayDirection = getShootDirection();
		}
		
		if(Physics.Raycast(rayOrigin, rayDirection, out hit, fireRange, hitLayer))
		{
			// Receivers read this list by index in the order hit, direction, force, as HitedObject
			// and HitedCarCollider do.
			ArrayList hitData = new ArrayList();
			hitData.Add(hit);
			hitData.Add(rayDirection);
			hitData.Add(shootForce);
			hit.collider.gameObject.SendMessage("Hit", hitData, SendMessageOptions.DontRequireReceiver);	
		}
		
	}
	
	public void stopShooting()
	{
		if(shotParticles != null)
		{
			shotParticles.ChangeState(false);
		}
	}
}
