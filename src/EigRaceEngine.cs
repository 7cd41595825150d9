/*
 * Runs one timed checkpoint race and the common setup for missions, and is driven from outside
 * through its public methods. A GUI script calls prepareRace or prepareMision to spawn a fresh
 * player car and reset the clock, startRace to release the cars, activateNextCheckpoint as each
 * checkpoint is passed, and endRace when the finish is reached. Race state, race time and the
 * prize flag decide whether FixedUpdate advances the clock. A prize ends the race two seconds
 * after a cup appears in front of the camera and eases down; without a prize the race ends at
 * once.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (AudioSource))]
public class EigRaceEngine : MonoBehaviour
{
	/// <summary>
	/// Found by name in Start; loadBestTime looks it up again itself in case it runs before Start.
	/// </summary>
	protected GameManagerScript gameManager;
	public int goldTime = 80;
	public int goldPrize = 200;
	public int silverTime = 90;
	public int silverPrize = 100;
	public int bronzeTime = 100;
	public int bronzePrize = 50;
	public SteeringWheel steeringWheel;

	/// <summary>
	/// One-based count of activations. The value n points at checkpointsArray[n - 1], and any value
	/// above the array length means the finish is active.
	/// </summary>
	public int currentCheckpoint;
	public int trackId;
	public int leaderboardId;

	public GameObject[] checkpointsArray;
	public GameObject finish;
	public GameObject playersCarSpawnPoint;
	protected GameObject playerCar;

	private int selectedCarId;

	private GameObject prizeObject;
	protected string prizeInfo = string.Empty;
	private Vector3 prizeDestPos = Vector3.zero;
	/// <summary>
	/// Fraction of the remaining height the cup moves each frame; see handleShowingPrize.
	/// </summary>
	private float prizeFactor = 0.25f;
	/// <summary>
	/// Distance in camera-local units used for both the cup's forward offset and its starting
	/// height above that point.
	/// </summary>
	private float prizeDistance = 1f;
	/// <summary>
	/// While true the cup animates and FixedUpdate stops the race clock.
	/// </summary>
	private bool showPrize;

	protected ControllerCrosshair controllerCrosshair;

	protected float currentRaceTime;
	protected float bestPlayerTime;
	protected RaceStateEnum currentRaceState = RaceStateEnum.beforeStart;
	
	/// <summary>
	/// Respawn target, set to the spawn point in putPlayerOnSpawnPoint and updated by
	/// setCarPosAndRotInCheckPoint, so a respawn before any checkpoint returns the car to the
	/// start.
	/// </summary>
	protected Vector3 lastCheckpointPosition;
	protected Quaternion lastCheckpointRotation;

	private ArrayList cameraSettings = new ArrayList();
	/// <summary>
	/// Starts at -1 so the first changeCamera call selects preset 0.
	/// </summary>
	protected int currentCameraIndex = -1;

	protected GameObject camera;

	void Start()
	{
		// Must run before loadCameraSettings, which takes the crosshair prefab from the game
		// manager.
		gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		loadBestTime();
		loadCameraSettings();
	}

	public virtual void onOpponentFinished(GameObject opponent, GameObject checkpoint){ }
	public virtual void loadBestTime()
	{
		//player buried the game!
		if(gameManager == null)
		{
			gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		}
		
		bestPlayerTime = gameManager.loadBestTimeForTrack(trackId);
		Debug.Log("Loaded best time: " + bestPlayerTime);
	}

	public float getPlayerSpeed()
	{
		if(playerCar != null)
		{
			return playerCar.rigidbody.velocity.magnitude;
		}
		return 0f;
	}

	void Awake()
	{
		// Clears any axis input still held from the previous scene so the car does not start
		// moving by itself.
		Input.ResetInputAxes ();
	}

	protected enum RaceStateEnum
	{
		beforeStart = 1,
		started = 2,
		paused = 3,
		finished = 4
	}
				

	protected void handleShowingPrize()
	{
		if(showPrize)
		{
			if(prizeObject != null)
			{
				//loerping prize from start location to desired destination location
				float newYValue = Mathf.Lerp(prizeObject.transform.localPosition.y, prizeDestPos.y, prizeFactor);
				prizeObject.transform.localPosition = new Vector3(prizeObject.transform.localPosition.x, newYValue, prizeObject.transform.localPosition.z);
			}
		}
	}

	void Update()
	{
		handleShowingPrize();
	}

	void FixedUpdate()
	{
		//if race not finished and race is started and prize is not shown
		if(isRaceStarted() && !showPrize)
		{
			// Inside FixedUpdate Time.deltaTime returns the fixed step, so the clock adds one
			// physics step per call. At time scale 0 no fixed steps run, so pauseGame also stops
			// the clock.
			currentRaceTime += Time.deltaTime;
		}
	}

	protected virtual void putPlayerOnSpawnPoint()
	{
		//the spawn position has to destoryed- otherwise cab reuse issues
		GameObject oldCar = GameObject.FindWithTag("Player");
		if(oldCar != null)
		{
			// Destroy takes effect at the end of the frame, so the old car can still exist until
			// then.
			Destroy(oldCar);
		}

		GameObject carPrefab = gameManager.getCurrentPlayerCar();
		playerCar = Instantiate(carPrefab, playersCarSpawnPoint.transform.position,  
		                                    playersCarSpawnPoint.transform.rotation) as GameObject;
		EigCar eigCar = playerCar.GetComponent<EigCar>();
		//copy all parts from car - so new can have modified parts properties
		eigCar.copyPartsFromCar(carPrefab.GetComponent<EigCar>());


		// Hidden once a car stands on it; the transform is still read below and on later calls.
		playersCarSpawnPoint.active = false;
		//assign new car to camera
		GameObject cameraObject = GameObject.Find("Camera");
		if(cameraObject != null)
		{
			cameraObject.GetComponent<SmoothFollow>().setTarget(playerCar.transform);
		}
		//assing to prepositioned transform
		lastCheckpointPosition = playersCarSpawnPoint.transform.position;
		lastCheckpointRotation = playersCarSpawnPoint.transform.rotation;
	}

	protected void loadCameraSettings()
	{
		// Arguments are distance, height, rotation damping and the inside-camera flag, passed in
		// that order to SmoothFollow.switchCameraValues. Only the third preset sets the inside
		// view.
		CameraSettings settings = new CameraSettings(5, 1, 3, false);
		cameraSettings.Add(settings);

		settings = new CameraSettings(10, 3, 3, false);
		cameraSettings.Add(settings);

		settings = new CameraSettings(5, 0.2f, 10, true);
		cameraSettings.Add(settings);

		settings = new CameraSettings(6, 0.5f, 0.4f, false);
		cameraSettings.Add(settings);

		settings = new CameraSettings(5, 10, 3, false);
		cameraSettings.Add(settings);

		settings = new CameraSettings(10, 20, 3, false);
		cameraSettings.Add(settings);

		settings = new CameraSettings(10, 10, 3, false);
		cameraSettings.Add(settings);
		
		// Applies preset 0 straight away, because the index starts at -1.
		changeCamera();

		GameObject crosshairObject = (GameObject) Instantiate(gameManager.gameControllerCrosshairPrefab);
		controllerCrosshair = crosshairObject.GetComponent<ControllerCrosshair>();
		// Registers this engine's GameObject as the listener, so the crosshair reports to the
		// object that owns this component.
		controllerCrosshair.setListener(this.gameObject);
	}

	public void changeCamera()
	{
		//it can be assiged after intisializing engine, so need lazy init
		if(camera == null)
		{
			camera = GameObject.Find("Camera");
		}

		if(camera != null)
		{
			CameraSettings settings = getNextCameraSettings();
			camera.GetComponent<SmoothFollow>().switchCameraValues(settings.distance, settings.height, settings.rotationDamping, settings.insideCamera);
		}
	}

	private CameraSettings getNextCameraSettings()
	{
		// Cycles through the list. With seven presets the index goes 0 through 6 and then wraps
		// back to 0.
		currentCameraIndex = (currentCameraIndex +  1) % cameraSettings.Count;
		return (CameraSettings) cameraSettings[currentCameraIndex];
	}
	
	protected virtual void prepareRaceCheckpoints()
	{
		if(finish == null)
		{
			Debug.Log ("[EigRaceEngine] no finish set!!!");
			return;
		}

		// Reset before activateNextCheckpoint raises it to 1 and activates checkpointsArray[0].
		currentCheckpoint = 0;

		//deactivate all checkpoints, player must pass all
		for (int i =  checkpointsArray.Length - 1; i > 0 ; i --)
		{
			EigCheckpoint checkpoint = checkpointsArray[i].GetComponentInChildren<EigCheckpoint>();
			checkpoint.deactivateCheckpoint();
		}
		EigFinish finishScript = finish.GetComponentInChildren<EigFinish>();
		finishScript.deactivateFinish();

		//activate first 
		activateNextCheckpoint();
	}

	private void playAudioClip(AudioClip clipToPlay)
	{
		// for overall sound in game
		if(clipToPlay != null && gameManager.shouldMusicSound())
		{
			// Replacing the clip and calling Play cuts off any clip already playing on this
			// source. Nothing plays when the clip is null or the game manager's shouldMusicSound
			// returns false.
			audio.clip = clipToPlay;
			audio.Play();
		}
	}

	private void playCheckpointAudio()
	{
		playAudioClip(gameManager.checkpointSFX);
	}

	public void play3Audio()
	{
		playAudioClip(gameManager.start3SFX);
	}

	public void play2Audio()
	{
		playAudioClip(gameManager.start2SFX);
	}

	public void play1Audio()
	{
		playAudioClip(gameManager.start1SFX);
	}

	public void playGoAudio()
	{
		playAudioClip(gameManager.startGoSFX);
	}

	public void playEndRaceApplause()
	{
		playAudioClip(gameManager.raceEndApplauseSFX);
	}

	public void playCollectableSound()
	{
		playAudioClip(gameManager.collectableCollectSFX);
	}

	public void pauseGame()
	{
		// Freezes physics, the race clock and scaled-time coroutines until unpauseGame sets the
		// scale back to 1.
		Time.timeScale = 0;
	}

	public void unpauseGame()
	{
		Time.timeScale = 1;
	}

	public virtual void activateNextCheckpoint()
	{
		currentCheckpoint ++;
		// Example with three checkpoints: calls 1 to 3 activate array entries 0 to 2, and call 4
		// activates the finish.
		if(currentCheckpoint <= checkpointsArray.Length)
		{
			//current checkpoint becomes active
			EigCheckpoint checkpoint = checkpointsArray[currentCheckpoint - 1].GetComponentInChildren<EigCheckpoint>();
			checkpoint.activateCheckpoint();
			
		}else
		{
			//last one is finish
			EigFinish finishScript = finish.GetComponentInChildren<EigFinish>();
			if(finishScript != null)
			{
				finishScript.activateFinish();
			}
		}

		//stop initial sound
		if(currentCheckpoint > 1)
		{
			// The first activation comes from prepareRaceCheckpoints at race setup, so it stays
			// silent. Each later one is a checkpoint the player has actually passed.
			playCheckpointAudio();
		}
	}

	public float getRaceTime()
	{
		return currentRaceTime;
	}

	public float getBestPlayerTime()
	{
		return bestPlayerTime;
	}

	public bool isRaceStarted()
	{
		return currentRaceState == RaceStateEnum.started;
	}

	public bool isRaceFinished()
	{
		return currentRaceState == RaceStateEnum.finished;
	}

	public void setBeforeStart()
	{
		currentRaceState = RaceStateEnum.beforeStart;
		// Clearing the prize flag lets FixedUpdate advance the clock again once the state returns
		// to started.
		showPrize = false;
	}

	protected void destroyPrize()
	{
		showPrize = false;
		if(prizeObject != null)
		{
			Destroy(prizeObject);
			prizeObject = null;
		}
	}

	public void showControllerCrosshair()
	{
		controllerCrosshair.setVisible(true);
	}

	public void hideCrosshairController()
	{
		controllerCrosshair.setVisible(false);
	}

	/**
	 * the starting race point is called from EIGRaceGUI
	 */
	public virtual void prepareRace()
	{
		controllerCrosshair.setVisible(false);
		// Clears any cup left over from the last race before the new car is spawned.
		destroyPrize();
		prepareRaceCheckpoints();
		putPlayerOnSpawnPoint();
		currentRaceTime = 0f;
		// Undoes any earlier pauseGame, which would otherwise leave time frozen.
		unpauseGame();
		// Keeps the new car held until startRace marks it ready.
		playerCar.GetComponent<EigCar>().isCarReady = false;
	}

	public virtual void startRace()
	{
		steeringWheel.recordStartingDevicePosition();

		currentRaceTime = 0f;

		//get just created player car
		playerCar = GameObject.FindWithTag("Player");
		if(playerCar != null)
		{
			playerCar.GetComponent<EigCar>().isCarReady = true;
			playerCar.GetComponent<EigCar>().clearPassedCheckpoints();

		}
		
		//pass race start time to every opponent car
		GameObject[] opponents = GameObject.FindGameObjectsWithTag("Opponent");
		if(opponents != null)
		{
			foreach(GameObject opponent in opponents)
			{
				if(opponent.GetComponent<AICar>() != null)
				{
					opponent.GetComponent<AICar>().isCarReady = true;
					opponent.GetComponent<AICar>().clearPassedCheckpoints();
					opponent.GetComponent<AICar>().setRandomMines();
				}
			}
		}
		
		// Set last, after every car is ready, so the clock only starts once the cars can move.
		currentRaceState = RaceStateEnum.started;
	}

	public int getTrackId()
	{
		return trackId;
	}

	public virtual void endRace()
	{
		//sound playback
		playEndRaceApplause();
		
		//check race time and store it if required
		if(bestPlayerTime > currentRaceTime || bestPlayerTime == 0)
		{
			//new record is here, player!
			bestPlayerTime = currentRaceTime;
			gameManager.storeLocalRecord(trackId, bestPlayerTime);
		}
		// The best time is sent whether or not this run beat it.
		gameManager.postTrackResult(leaderboardId, bestPlayerTime);
		
		//prizes checks
		checkRacePrizes();		
	}

	protected virtual void checkRacePrizes()
	{
		// prizes check
		int earnedMoney = 0;
		prizeInfo = string.Empty;

		Debug.Log("Check race prizes called");
		
		// Checked from gold downward, so the fastest tier that fits wins. Example: 85 seconds with
		// gold 80 and silver 90 earns 100, stores tier 2 and shows cup index 1.
		if(currentRaceTime <= goldTime)
		{
			earnedMoney = goldPrize;
			prizeInfo = "Gold Prize! You get " + goldPrize + " S";
			gameManager.storeRacePrize(trackId, 1);
			initPrize(0, new TimeoutHappenHandler(scheduleRaceEnded));
		}else if(currentRaceTime <= silverTime)
		{
			earnedMoney = silverPrize;
			prizeInfo = "Silver Prize! You get " + silverPrize + " S";
			gameManager.storeRacePrize(trackId, 2);
			initPrize(1, new TimeoutHappenHandler(scheduleRaceEnded));
		}else if(currentRaceTime <= bronzeTime)
		{
			earnedMoney = bronzePrize;
			prizeInfo = "Bronze Prize! You get " + bronzePrize + " S";
			gameManager.storeRacePrize(trackId, 3);
			initPrize(2, new TimeoutHappenHandler(scheduleRaceEnded));
		}
		
		gameManager.increaseMoney(earnedMoney);
		// Money and any stored prize are saved before the race is marked finished.
		gameManager.persistState();
		//let normal flow happens
		if(earnedMoney == 0)
		{
			// With a prize, scheduleRaceEnded ends the race two seconds after the cup appears.
			// Here no cup is shown, so the race ends at once.
			setRaceEnded();
		}
	}

	protected void setRaceEnded()
	{
		currentRaceState = RaceStateEnum.finished;
	}

	/// <summary>
	/// One camera preset. The fields are handed unchanged to SmoothFollow.switchCameraValues.
	/// </summary>
	public class CameraSettings
	{
		public float distance;
		public float height;
		public float rotationDamping;
		public bool insideCamera;

		public CameraSettings(float distance, float height, float rotationDamping, bool insideCamera)
		{
			this.distance = distance;
			this.height = height;
			this.rotationDamping = rotationDamping;
			this.insideCamera = insideCamera;
		}
	}

	/// <summary>
	/// Spawns the cup as a child of the camera and starts toHandleAfter as a coroutine on this
	/// engine. Index 0 shows gold, 1 silver and 2 bronze; any other index keeps the prefab's
	/// default model.
	/// </summary>
	public void initPrize(int prizeIndex, TimeoutHappenHandler toHandleAfter)
	{
		//take the prefab
		GameObject prizePrefab = gameManager.prizePrefab;
		GameObject cameraObject = GameObject.Find("Camera");
		//one unit far
		prizeDestPos = Vector3.forward * prizeDistance;
		// With prizeDistance 1 the cup targets local (0, 0, 1) and starts at (0, 1, 1), then drops
		// toward eye level.
		Vector3 initPosition = prizeDestPos + Vector3.up * prizeDistance;
		GameObject prizeInstance = (GameObject) Instantiate(prizePrefab, initPosition, Quaternion.identity);
		//assing correct price
		GameObject cupObject = prizeInstance.transform.Find("prize_cup").gameObject;
		EigMapPrizeCup cupPrize = cupObject.GetComponent<EigMapPrizeCup>();
		//set right model for prize
		switch (prizeIndex) 
		{
			case 0:	cupPrize.showGoldPrize();
					break;
			case 1: cupPrize.showSilverPrize();
					break;
			case 2: cupPrize.showBronzePrize();
					break;
		}
		
		prizeInstance.name = "Prize";
		prizeInstance.transform.parent = cameraObject.transform;
		//must be in local pos
		prizeInstance.transform.localPosition = initPosition;
		prizeInstance.transform.localRotation = Quaternion.identity;
		prizeObject = prizeInstance;
		showPrize = true;
		//It starts destroy after some time
		StartCoroutine(toHandleAfter());
	}

	protected IEnumerator scheduleRaceEnded()
	{
		// WaitForSeconds uses scaled time, so this delay does not run out while the game is
		// paused.
		yield return new WaitForSeconds(2.0f);
		setRaceEnded();
	}

	public void setSelectedCarId(int newId)
	{
		selectedCarId = newId;
	}
	
	/**
	 * Called from done checkpoint
	 */
	public void setCarPosAndRotInCheckPoint(Vector3 carPosition, Quaternion carRotation)
	{
		lastCheckpointPosition = carPosition;
		lastCheckpointRotation = carRotation;
	}
	
	/**
	 * Called from timer when car is lost more than some time
	 */
	public void respawnCarInLastCheckpoint()
	{
		playerCar = GameObject.FindWithTag("Player");
		if(playerCar != null)
		{
			playerCar.transform.position = lastCheckpointPosition;
			playerCar.transform.rotation = lastCheckpointRotation;
			// The car's rigidbody is not touched here, so any velocity it had is still there after
			// the move.
			playerCar.GetComponent<EigCar>().FlipCar();
		}
	}

	//e.g. money for the mine collectates 10 $ 
	public string getPrizeInfo()
	{
		return prizeInfo;
	}

	public void makeCarKinematic()
	{
		// Uses the stored playerCar, so a car must have been spawned or found first.
		Rigidbody body = playerCar.rigidbody;
		body.isKinematic = true;
	}

	public void makeCarNotKinematic()
	{
		Rigidbody body = playerCar.rigidbody;
		body.isKinematic = false;
	}

	/// <summary>
	/// Same setup as prepareRace but without resetting checkpoints, for modes that have no
	/// checkpoint route.
	/// </summary>
	public void prepareMision()
	{
		hideCrosshairController();
		destroyPrize();
		putPlayerOnSpawnPoint();
		currentRaceTime = 0f;
		unpauseGame();
		playerCar.GetComponent<EigCar>().isCarReady = false;
	}

}
