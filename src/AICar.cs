/*
 * Drives an enemy car along a randomized route, fires at the player when close, and drops a
 * limited number of mines. At setup GetWaypoints turns each route point's alternatives into one
 * PositionAndSpeed entry in a list. After that, each Update moves the car directly through its
 * transform, using a Speed and a turn rate that ease toward their limits. checkFurtherMovement
 * picks the turn direction and moves currentWaypoint forward. NavigateTowardsWaypoint, which is
 * reached through GetInputValues, works out throttle and steer and brakes when a point's speed cap
 * is exceeded. Start has to scale the speed limits from topSpeed before setupCar runs, and it sets
 * move only after that.
 */
using UnityEngine;
using System.Collections;

public class AICar : GenericCar
{
    /// <summary>
    /// handleShooting searches for this tag, and setupAdditionalItems gives it to every AutoAimGun
    /// as its target.
    /// </summary>
    private const string PLAYER_TAG = "Player";

    public GameObject waypointContainer;
	/// <summary>
	/// A waypoint counts as reached once the car is closer than this many world units to it, with
	/// height ignored.
	/// </summary>
	public float accuracyToWaypoint = 5f;
	public GameObject currentWaypoints;
	public bool moveInLoop;
	/// <summary>
	/// Multiplies every waypoint's speed cap as the list is built, so changing it later has no
	/// effect on a route that has already been built.
	/// </summary>
	public float carSpeedModifier=1f;
	private bool limitFromWaypoints=true;
	
	/// <summary>
	/// Holds PositionAndSpeed entries in route order. It is rebuilt at each setup with new random
	/// picks.
	/// </summary>
	private ArrayList waypoints;
	private int currentWaypoint;
	/// <summary>
	/// False stops all driving. While the car is not destroyed, handleInUpdate still lets it shoot
	/// in that state.
	/// </summary>
	private bool move;
	private Transform wheelParent;
	
	protected Transform playerTransform;
	
	/// <summary>
	/// The player must be closer than this many world units for a shot to happen.
	/// shootingProbability is the chance checked first, on every handleShooting call.
	/// </summary>
	public float shootingDitance=15f;
	public float shootingProbability=0.5f;
	
	public int maxMines=5;
	public int minMines = 3;
	/// <summary>
	/// How many mines are left to drop. It is set by setRandomMines and counted down in
	/// handleInUpdate.
	/// </summary>
	private int minesNumber;
	
	protected override void GetInputValues(Vector3 relativeVelocity)
    {
        // The base class calls this with the car's velocity. Only its z component is used, as
        // forward speed compared against the waypoint caps.
        NavigateTowardsWaypoint(relativeVelocity);
    }
    
    protected override void setupAdditionalItems()
    {
        // The route is built first, then the gun instance exists before initGuns runs, and only
        // after that are the guns tagged.
        GetWaypoints();
        mountGun(false, gameObject);
        initGuns();
        //add aim tag to guns
        if (topGun != null)
        {
            for (int i = 0; i < topGun.Length; i++)
            {
                // Only AutoAimGun instances take a target tag. Other gun types are left as they
                // are.
                if (topGun[i] is AutoAimGun)
                {
                    ((AutoAimGun)topGun[i]).setTagToAim(PLAYER_TAG);
                }
            }
        }
    }
    
    public void setRandomMines()
    {
        // With minMines 3 and maxMines 5, a roll of 0.6 gives (int)(0.6*2)+3 = 4 mines, so the
        // first one waits 60/4 = 15 seconds. Reaching maxMines needs a roll of exactly 1.
        minesNumber = ((int)(Random.value * (maxMines - minMines))) + minMines;
        lastMinePlaceTime = Time.time + 60f / minesNumber;
    }
	
	protected void handleShooting()
	{
		bool isShooting = false;
		//try to find player car
		if(topGun!=null)
		{
			//only findplayer transform if there is a chance of shooting...in order to save resources
			if (playerTransform == null) {

				GameObject playerObject = GameObject.FindWithTag (PLAYER_TAG);
				if (playerObject != null) {
					playerTransform = playerObject.transform;
					Debug.Log ("Player found!");
				}
			}
		
			float shootRoll = Random.value;
		
			// The roll happens on every call, so at 0.5 about half of the frames in range fire.
			// The tag must still start with 'P'.
			if (shootRoll < shootingProbability && playerTransform != null && playerTransform.gameObject.tag [0] == 'P') {
				float distanceToPlayer = Vector3.Distance (playerTransform.position, transform.position);
			
				if (distanceToPlayer < shootingDitance) {
					isShooting = true;
				}
			}
				
			// This is called even when isShooting is false, so the gun also gets told to stop.
			handleShootingGun(isShooting);
		}
	}
	
	protected override Transform getWheelParent()
	{
		// The result is cached. If there is no "Elements" child, the car's own transform is cached
		// and the lookup is not tried again.
		if (wheelParent == null) {
            wheelParent = transform.Find ("Elements");
        }
        if (wheelParent == null) {
            wheelParent = transform;
        }
        return wheelParent;
	}
	
	protected override void mountGun(bool isPrefab, GameObject oldCar)
	{
		if(gun!=null)
		{
			Debug.Log("Loking for enemy mount point");
            //look for mountPoint
            Transform partPlace = getWheelParent ().Find (GUN_MOUNT_POINT_ELEMENT_NAME);
            if (partPlace != null) {
			Debug.Log("LFound mount point");
				// setupAdditionalItems passes the car itself as oldCar, so from there only
				// isPrefab decides whether a gun is created.
				if(oldCar != null && !isPrefab)
				{
                    // The field that held the gun template now holds the spawned instance, which
                    // gets parented under the wheel parent.
                    gun =  (GameObject)Instantiate (gun, partPlace.position, transform.rotation);
					gun.name = TOP_GUN_NAME;
					gun.transform.parent = getWheelParent ();
				}
			}
		}
	}
	
	private void GetWaypoints() {
		InstantiateWaypointsForCar ();
		waypoints = new ArrayList ();
		if (currentWaypoints == null) {
			return;
		}
		// The result includes the route object itself, in hierarchy order. Only objects with a
		// non-empty alternativeWaypoints array add an entry.
		Transform[] routeChildren = currentWaypoints.GetComponentsInChildren<Transform> ();
		
		foreach (Transform child in routeChildren) {
			WaypointPoints wp = child.gameObject.GetComponent<WaypointPoints>();

			if(wp!=null && wp.alternativeWaypoints!=null && wp.alternativeWaypoints.Length>0)
			{
                // The modulo keeps the index in range when Random.value returns exactly 1.
                int i = ((int)((UnityEngine.Random.value * wp.alternativeWaypoints.Length))) % wp.alternativeWaypoints.Length;
                GameObject alternativePointObj = wp.alternativeWaypoints[i];

				Waypoint navigationPoint=alternativePointObj.GetComponent<Waypoint>();
				float radius = navigationPoint!=null?navigationPoint.radius:1f;
				// The point is scattered inside a sphere of the Waypoint's radius, or 1 without
				// one, and then flattened to the alternative's height.
				Vector3 point = UnityEngine.Random.insideUnitSphere * radius + alternativePointObj.transform.position;
				point.y = alternativePointObj.transform.position.y;

                // -1 means no speed cap. Otherwise the cap is topAllowedThrottle times
                // carSpeedModifier, for example 0.5*2 = 1.
                waypoints.Add(new PositionAndSpeed(point,navigationPoint!=null && navigationPoint.topAllowedThrottle!=-1?(navigationPoint.topAllowedThrottle*carSpeedModifier):-1));
			}

		}

	}
	
	private void InstantiateWaypointsForCar(){

		if (currentWaypoints == null) {
			// If nothing named "Waypoints" exists, the list stays empty and Start leaves move
			// false.
			currentWaypoints = GameObject.Find("Waypoints");
		}
	}
    protected override void playEngineSound()
    {
    }
    protected override void adjustEngineSound()
    {
    }

    void Update()
    {
        handleInUpdate();
    }
	
	void FixedUpdate()
	{
        handleInFixedUpdate();
	}
	
	protected override void handleInUpdate()
    {
        if (!isCarReady)
        {
            return;
        }
        // While the game is paused through timeScale 0, nothing moves and nothing shoots.
        if (Time.timeScale == 0) {
            return;
        }
        // A parked car, one that has no route or has reached the end of it, can still fire.
        if (!move) {
            if (!destroyed)
            {
                handleShooting();
            }
			return;
		}
        if (destroyed)
        {
            return;
        }
		Check_If_Car_Is_Flipped();
        
        handleSpeed();
        handleRotation();
        
        if (!touchesGround)
        {
            // While airborne, speed fades by 0.5% each frame.
            Speed *= 0.995f;
        }
        
        applyTransformation();
		checkFurtherMovement();
		handleShooting();
		
		// The base handlePlacingMine returning true counts as a drop. In 70% of drops the next one
		// is put off by (maxMines-left)*5*random+5 seconds. For example, 5-3=2 gives 5 to 15
		// seconds.
		if (handlePlacingMine (minesNumber > 0)) {
			minesNumber--;
            if (Random.value < 0.7)
            {
                float delay = (maxMines - minesNumber) * 5 * Random.value + 5;
                lastMinePlaceTime = Time.time + delay;
            }
		}
	}
	
	/// <summary>
	/// Start multiplies these values by topSpeed and maximumTurn, so the values given here are only
	/// the starting factors.
	/// </summary>
	private float MaxSpeed = 0.25f;
    private float MaxReverse = -3f;
    public float SpeedAcceleration = 0.2f;
    
    private float MaxRotateSpeed = 50f;
    private float Drag = 0.83f;
    private float MaxDrift = 20f;
    
    
    private float Speed;
    private float RotateSpeed;
    private float Drift;
    public Transform hull;
    /// <summary>
    /// 1 accelerates, -1 reverses and any other value coasts with Drag. No shown code changes it
    /// from 1.
    /// </summary>
    private int EnemyAccelerate = 1;
    /// <summary>
    /// Set by checkFurtherMovement to 1 for a target on the right, -1 for one on the left, and 0
    /// within one degree of straight ahead.
    /// </summary>
    private int EnemyRotate;
    /// <summary>
    /// Scales deltaTime to per-frame steps at 60 fps, so changes per second stay the same across
    /// frame rates.
    /// </summary>
    private float timeMultiplier=60f;
    private float timeMultiplierRotate=48f;
    private bool NitroOn;
    private float NitroTime;
    private float NitroSpeed;
    private float NitroAcceleration;
    private bool Drifting;

    void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		// With topSpeed 40 this gives MaxSpeed 10, MaxReverse about -3.33, and with maximumTurn 30
		// a MaxRotateSpeed of 90.
		MaxSpeed *= topSpeed;
        MaxReverse = -MaxSpeed / 3;
        MaxRotateSpeed = maximumTurn * 3;

        setupCar();

        // Only a route that already has entries at this point starts the car moving.
        move = waypoints != null && waypoints.Count > 0;
        Debug.Log("AI car started");
        touchesGround = true;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag != "Ground")
        {
            // Any hit with something not tagged "Ground" halves Speed and pushes the car toward
            // its current target.
            handleCollided(0.5f);
        }
    }

    void handleCollided(float factor)
    {
        Speed *= factor;
        Quaternion originalRotation = transform.rotation;
        if (waypoints.Count > currentWaypoint)
        {

            PositionAndSpeed target = (PositionAndSpeed)waypoints[currentWaypoint];
            // The car faces the target only long enough to set the push direction, and then its
            // rotation is restored.
            transform.LookAt(target.position);
            if (rigidbody != null)
            {
                rigidbody.AddForce(transform.forward * Speed * 100);
            }
            transform.rotation = originalRotation;
        }
    }
    protected override void handleInFixedUpdate()
    {
        if (!isCarReady)
        {
            return;
        }
        if (Time.timeScale == 0) {
            return;
        }
        if (!move) {
			return;
		}
        if (!touchesGround)
        {
        }
    }

    void NavigateTowardsWaypoint(Vector3 relativeVelocity) {
		if (waypoints == null || waypoints.Count == 0) {
			return;
		}
        PositionAndSpeed target = (PositionAndSpeed)waypoints[currentWaypoint];
		// Convert waypoint position, which is in world space,
		// to x-z plane, which is local space of the car
		Vector3 RelativeWaypointPosition = transform.InverseTransformPoint (new Vector3 (target.position.x, transform.position.y, target.position.z));
		
		// x divided by distance is the sine of the bearing: -1 is fully left, 0 is ahead and 1 is
		// fully right.
		steer = RelativeWaypointPosition.x / RelativeWaypointPosition.magnitude;

        // -2 means there is no cap. A waypoint's -1 cap leaves it at -2.
        float maxThrottle = -2;
        if (target.maxAllowedThrottle != -1)
        {
            maxThrottle = target.maxAllowedThrottle;
        }




        if (Mathf.Abs(steer) < 1.9f) {
            
			// The "- Mathf.Abs (steer)" gives you a smooth transition between forward 
			// and backward moves. Try playing with that formula to tune what would
			// feel the most comfortable. For example: "- Mathf.Abs (steer) * SomeValue"
			throttle = RelativeWaypointPosition.z / RelativeWaypointPosition.magnitude - Mathf.Abs (steer);
            // When forward speed is above the cap, throttle is forced to -1 to brake.
            if (limitFromWaypoints && maxThrottle != -2)
            {
                if (relativeVelocity.z > maxThrottle)
                {
                    throttle = -1;
                }
            }
		} else {
			throttle = -1;
		}
		
		// This is just to ensure that the next waypoint is set
		// when AI car comes close to the target waypoint
		if (RelativeWaypointPosition.magnitude < accuracyToWaypoint) {
			currentWaypoint++;
			
			if (currentWaypoint >= waypoints.Count) {
				if (moveInLoop) {
					// On looping, the car is teleported just behind the first point along world -Z
					// with zero velocity, so the lap starts again from rest.
					currentWaypoint = 0;
                    target = (PositionAndSpeed)waypoints[currentWaypoint];
                    transform.position = target.position - Vector3.forward * 0.1f;
					rigidbody.velocity = Vector3.zero;
					throttle = 0;
					steer = 0;
				} else {
					// Without a loop the index stays on the last point and move is switched off,
					// which parks the car.
					currentWaypoint = waypoints.Count - 1;
					move = false;
				}
			}
		}
	}
	
	
	protected override void onDestroy()
	{
		base.onDestroy ();
		move = false;
		// Untagging takes the wreck out of tag searches for "Player".
		gameObject.tag = "Untagged";
	}
    
    protected void handleSpeed()
    {
        if (EnemyAccelerate == 1)
        {
            // At 60 fps with acceleration 0.2, Speed gains 0.2 per frame. It can pass the limit by
            // at most one step.
            if (Speed < MaxSpeed + NitroSpeed)
            {
                Speed += Time.deltaTime * timeMultiplier * (SpeedAcceleration + NitroAcceleration);
            }
        }
        else if (EnemyAccelerate == -1)
        {
            if (Speed > MaxReverse)
            {
                Speed -= Time.deltaTime * timeMultiplier * SpeedAcceleration * 2;
            }
        }
        else
        {
            // Coasting keeps 83% of the speed each frame.
            Speed = Speed * Drag;
        }
    }

    protected void handleRotation()
    {
        if (EnemyRotate == 1)
        {
            // The turn rate closes the gap to +MaxRotateSpeed by deltaTime*4.8 each frame. At 60
            // fps that is 8%, so going from 0 toward 90 gives 7.2 on the first frame.
            RotateSpeed -= Time.deltaTime * timeMultiplierRotate * (RotateSpeed - MaxRotateSpeed) * 0.1f;
        }
        else if (EnemyRotate == -1)
        {
            RotateSpeed -= Time.deltaTime * timeMultiplierRotate * (RotateSpeed + MaxRotateSpeed) * 0.1f;
        }
        else
        {
            if (RotateSpeed != 0)
            {
                // When straight ahead, the turn rate decays by 20% a frame, and the drift flag is
                // cleared.
                RotateSpeed = RotateSpeed * 0.8f;
                Drifting = false;
            }
        }
    }

    protected void applyTransformation()
    {
        transform.Translate(Vector3.forward * Time.deltaTime * Speed, Space.Self);
        // The yaw rate is multiplied by Speed clamped to [-1,1]. A stopped car cannot turn, and a
        // car in reverse turns the opposite way.
        transform.Rotate(Vector3.up * Time.deltaTime * RotateSpeed * Mathf.Clamp(Speed, -1, 1), Space.World);
        
        // At 80% of top speed or more, with a turn rate of at least 60% of the limit, the drift
        // angle eases 10% toward ±MaxDrift and speed takes the Drag loss.
        if (Speed >= MaxSpeed * 0.8f)
        {
            if (RotateSpeed >= MaxRotateSpeed * 0.6f)
            {
                Drift -= (Drift - MaxDrift) * 0.1f;
                Speed = Speed * Drag;
                Drifting = true;
            }
            else if (RotateSpeed <= -MaxRotateSpeed * 0.6f)
            {
                Drift -= (Drift + MaxDrift) * 0.1f;
                Speed = Speed * Drag;
                Drifting = true;
            }
        }


        
        if (Drift != 0)
        {
            // The drift angle decays by 20% each frame. Starting from 0, a drifting frame gives 2
            // and then 1.6.
            Drift = Drift * 0.8f;
        }
        if (hull != null)
        {
            // Only the visual hull is yawed by Drift. The car's transform keeps its real heading.
            hull.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + Drift, transform.eulerAngles.z);
        }
    }

    private void checkFurtherMovement()
    {
        
        //try to run AI
        if (waypoints != null && currentWaypoint < waypoints.Count)
        {

            PositionAndSpeed target = (PositionAndSpeed)waypoints[currentWaypoint];
            // Convert waypoint position, which is in world space,
            // to x-z plane, which is local space of the car
            Vector3 RelativeWaypointPosition = transform.InverseTransformPoint(new Vector3(target.position.x, transform.position.y, target.position.z));
            // 57.29578 converts radians to degrees. The one-degree dead zone stops the car from
            // swinging left and right around straight ahead.
            float relAngle = Mathf.Atan2(RelativeWaypointPosition.x, RelativeWaypointPosition.z) * 57.29578f;
            if (relAngle > 1f) { EnemyRotate = 1; }
            else if (relAngle < -1f) { EnemyRotate = -1; }
            else { EnemyRotate = 0; }


            //calc next waypoint
            setNextWaypoint(RelativeWaypointPosition);

            // Overwrites throttle and steer with the current speed and turn rate as fractions of
            // their limits, which are what the wheel graphics get.
            throttle = Speed / MaxSpeed;
            steer = RotateSpeed / MaxRotateSpeed;
            UpdateWheelGraphics(RelativeWaypointPosition);
        }
    }

    private void setNextWaypoint(Vector3 RelativeWaypointPosition)
    {
        // Uses the same reach test and end-of-route handling as NavigateTowardsWaypoint.
        if (RelativeWaypointPosition.magnitude < accuracyToWaypoint)
        {
            currentWaypoint++;

            if (currentWaypoint >= waypoints.Count)
            {
                if (moveInLoop)
                {
                    currentWaypoint = 0;
                    PositionAndSpeed target = (PositionAndSpeed)waypoints[currentWaypoint];
                    transform.position = target.position-Vector3.forward*0.1f;
                    rigidbody.velocity = Vector3.zero;
                    throttle = 0;
                    steer = 0;
                }
                else
                {
                    currentWaypoint = waypoints.Count - 1;
                    move = false;
                }
            }
        }
    }
}

public class PositionAndSpeed
{
    public Vector3 position;
    /// <summary>
    /// -1 means no speed cap. Any other value is compared against the car's forward velocity.
    /// </summary>
    public float maxAllowedThrottle;

    public PositionAndSpeed(Vector3 pos, float maxAllowedThrottle)
    {
        position = pos;
        this.maxAllowedThrottle = maxAllowedThrottle;
    }
}
