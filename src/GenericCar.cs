using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the player and AI cars: energy, the mounted gun, mines, passed checkpoints, putting a
/// flipped car back on its wheels, and the drive. Input sets throttle and steer (-1..1) in Update;
/// FixedUpdate pushes the Rigidbody along the car's forward and turns the car while isCarReady.
/// </summary>
public class GenericCar : EnergyObject {
	
	protected const string GUN_MOUNT_POINT_ELEMENT_NAME = "GunMountPoint";
	protected const string TOP_GUN_NAME = "TopGun";
	/// <summary>The garage shows topSpeed in mph; the drive works in metres per second.</summary>
	private const float MPH_TO_METRES_PER_SECOND = 0.447f;
	/// <summary>A car lying on its side or roof this many seconds is put back on its wheels.</summary>
	private const float FLIPPED_TIME_TO_RESET = 2f;
	private const float MINE_DROP_DISTANCE = 3f;
	private const float MINE_DROP_DELAY = 1f;
	
	public float topSpeed = 40f;
	public float maximumTurn = 30f;
	public Transform[] frontWheels;
	public Transform[] rearWheels;
	public GameObject gun;
	public bool isCarReady = false;
	
	protected float throttle;
	protected float steer;
	protected bool handbrake;
	protected bool touchesGround = true;
	protected float lastMinePlaceTime;
	protected Gun[] topGun;
	protected GameManagerScript gameManager;
	
	private float flippedTime;
	private List<GameObject> passedCheckpoints = new List<GameObject>();
	
	void Start()
	{
		gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		setupCar();
		playEngineSound();
	}
	
	/// <summary>
	/// Runs once per car: the items first, so the energy thresholds scale by the car's resistance.
	/// </summary>
	protected void setupCar()
	{
		setupAdditionalItems();
		initEnergy();
	}
	
	protected virtual void setupAdditionalItems()
	{
	}
	
	protected virtual void mountGun(bool isPrefab, GameObject oldCar)
	{
	}
	
	protected virtual Transform getWheelParent()
	{
		return transform;
	}
	
	/// <summary>
	/// Collects the Gun components of the gun mounted as TOP_GUN_NAME; topGun stays null without one.
	/// </summary>
	protected void initGuns()
	{
		topGun = null;
		Transform mounted = getWheelParent().Find(TOP_GUN_NAME);
		if(mounted == null)
		{
			mounted = transform.Find(TOP_GUN_NAME);
		}
		if(mounted != null)
		{
			Gun[] guns = mounted.gameObject.GetComponentsInChildren<Gun>();
			if(guns.Length > 0)
			{
				topGun = guns;
			}
		}
	}
	
	protected void handleShootingGun(bool isShooting)
	{
		if(topGun == null)
		{
			return;
		}
		foreach(Gun g in topGun)
		{
			if(g == null) continue;
			if(isShooting) g.startShooting(); else g.stopShooting();
		}
	}
	
	/// <summary>
	/// Drops a mine behind the car when asked and the drop delay has passed; true when one was dropped.
	/// </summary>
	protected bool handlePlacingMine(bool placeMine)
	{
		if(!placeMine || Time.time < lastMinePlaceTime || destroyed || gameManager.minePrefab == null)
		{
			return false;
		}
		Instantiate(gameManager.minePrefab, transform.position - transform.forward * MINE_DROP_DISTANCE, transform.rotation);
		lastMinePlaceTime = Time.time + MINE_DROP_DELAY;
		handleMineSpawned();
		return true;
	}
	
	protected virtual void handleMineSpawned()
	{
	}
	
	public void handleMineCollided(float damage, float force, AudioSource sound)
	{
		if(sound != null && gameManager != null && gameManager.shouldMusicSound())
		{
			sound.Play();
		}
		if(rigidbody != null && !rigidbody.isKinematic)
		{
			// Upward with a little backward kick; capped at a hop of 8 m/s however light the body is.
			Vector3 dir = (Vector3.up - transform.forward * 0.3f).normalized;
			rigidbody.AddForce(dir * Mathf.Min(force, rigidbody.mass * 8f / Time.fixedDeltaTime));
		}
		base.decreaseEnergy(damage);
	}
	
	/// <summary>
	/// A hit from a gun: the ricochet sounds, then the energy drops.
	/// </summary>
	public override void decreaseEnergy(float amount)
	{
		if(audio != null && gameManager != null && gameManager.shouldMusicSound() && gameManager.audioRicochetClip != null)
		{
			audio.PlayOneShot(gameManager.audioRicochetClip);
		}
		base.decreaseEnergy(amount);
	}
	
	/// <summary>
	/// The middle damage level makes the car smoke.
	/// </summary>
	protected override void initEnergyChangeHandlers()
	{
		base.initEnergyChangeHandlers();
		energyLevelHandlers[1] = new ActionClickHandler(onHeavyDamage);
	}
	
	protected void onHeavyDamage()
	{
		attachEmitter(gameManager != null ? gameManager.smokeEmitter : null);
	}
	
	/// <summary>
	/// The car explodes: guns stop, the explosion is shown and heard, the car no longer drives.
	/// </summary>
	protected override void onDestroy()
	{
		base.onDestroy();
		handleShootingGun(false);
		throttle = 0;
		steer = 0;
		if(gameManager == null)
		{
			return;
		}
		attachEmitter(gameManager.explosionEmitter);
		if(audio != null && gameManager.shouldMusicSound() && gameManager.explosionClip != null)
		{
			audio.PlayOneShot(gameManager.explosionClip);
		}
	}
	
	private void attachEmitter(GameObject prefab)
	{
		if(prefab != null)
		{
			GameObject emitter = (GameObject)Instantiate(prefab, transform.position, transform.rotation);
			emitter.transform.parent = transform;
		}
	}
	
	public void addPassedCheckpoint(GameObject checkpoint)
	{
		if(!passedCheckpoints.Contains(checkpoint))
		{
			passedCheckpoints.Add(checkpoint);
		}
	}
	
	public bool passedCheckpoint(GameObject checkpoint)
	{
		return passedCheckpoints.Contains(checkpoint);
	}
	
	public void clearPassedCheckpoints()
	{
		passedCheckpoints.Clear();
	}
	
	protected void Check_If_Car_Is_Flipped()
	{
		if(transform.TransformDirection(Vector3.up).y < 0.3f)
		{
			flippedTime += Time.deltaTime;
			if(flippedTime > FLIPPED_TIME_TO_RESET)
			{
				FlipCar();
			}
		}else
		{
			flippedTime = 0;
		}
	}
	
	/// <summary>
	/// Puts the car upright where it is, keeping its heading, and stops it.
	/// </summary>
	public void FlipCar()
	{
		Vector3 heading = transform.forward;
		heading.y = 0;
		if(heading.magnitude < 0.01f)
		{
			// Standing on its nose or tail: the roof points along the road.
			heading = transform.TransformDirection(Vector3.up);
			heading.y = 0;
		}
		transform.rotation = Quaternion.LookRotation(heading.normalized, Vector3.up);
		if(rigidbody != null)
		{
			rigidbody.velocity = Vector3.zero;
		}
		flippedTime = 0;
	}
	
	/// <summary>
	/// The front wheels turn with steer.
	/// </summary>
	protected void UpdateWheelGraphics(Vector3 relativeVelocity)
	{
		if(frontWheels == null)
		{
			return;
		}
		foreach(Transform wheel in frontWheels)
		{
			if(wheel != null)
			{
				wheel.localRotation = Quaternion.Euler(0, steer * maximumTurn, 0);
			}
		}
	}
	
	protected void CheckHandbrake(bool pressed)
	{
		handbrake = pressed;
	}
	
	protected virtual void GetInputValues(Vector3 relativeVelocity)
	{
	}
	
	protected virtual void playEngineSound()
	{
		if(audio != null && gameManager.shouldMusicSound())
		{
			audio.Play();
		}
	}
	
	protected virtual void adjustEngineSound()
	{
		if(audio != null && destroyed && audio.isPlaying)
		{
			audio.Stop();
		}
	}
	
	protected virtual void handleInUpdate()
	{
		Check_If_Car_Is_Flipped();
		UpdateWheelGraphics(getRelativeVelocity());
		adjustEngineSound();
	}
	
	protected virtual void handleInFixedUpdate()
	{
	}
	
	/// <summary>
	/// The body's velocity in the car's own axes (z forward).
	/// </summary>
	protected Vector3 getRelativeVelocity()
	{
		return rigidbody != null ? transform.InverseTransformDirection(rigidbody.velocity) : Vector3.zero;
	}
	
	void Update()
	{
		if(isCarReady && !destroyed)
		{
			GetInputValues(getRelativeVelocity());
		}
		handleInUpdate();
	}
	
	/// <summary>
	/// The drive: the tyres hold the car against sliding sideways, rolling and braking slow it,
	/// throttle pushes it along its forward up to topSpeed (a third of it in reverse), and steer
	/// turns it, the faster the car the more, and the other way in reverse.
	/// </summary>
	void FixedUpdate()
	{
		handleInFixedUpdate();
		if(!isCarReady || destroyed || rigidbody == null || rigidbody.isKinematic)
		{
			return;
		}
		float dt = Time.deltaTime;
		float maxSpeed = topSpeed * MPH_TO_METRES_PER_SECOND;
		Vector3 v = getRelativeVelocity();
		v.x *= 0.8f;
		if(handbrake)
		{
			v.z = Mathf.MoveTowards(v.z, 0, maxSpeed * dt);
		}else if(throttle * v.z < 0)
		{
			v.z = Mathf.MoveTowards(v.z, 0, maxSpeed * 0.6f * Mathf.Abs(throttle) * dt);
		}else if(throttle == 0)
		{
			v.z = Mathf.MoveTowards(v.z, 0, maxSpeed * 0.1f * dt);
		}
		rigidbody.velocity = transform.TransformDirection(v);
		if(!handbrake && throttle * v.z >= 0 && (throttle > 0 ? v.z < maxSpeed : v.z > -maxSpeed / 3))
		{
			// About four seconds from standstill to top speed.
			rigidbody.AddForce(transform.forward * throttle * maxSpeed * 0.25f * rigidbody.mass);
		}
		transform.Rotate(Vector3.up * steer * maximumTurn * 2 * Mathf.Clamp(v.z / 5, -1, 1) * dt, Space.Self);
	}
}
