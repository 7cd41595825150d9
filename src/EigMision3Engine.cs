/*
 * Jump mission engine built on EigRaceEngine. prepareRace puts the car at the spawn point, pitches
 * it to 45 degrees and holds it kinematic, and startRace releases it. getCurrentDistance gives the
 * live x offset from the start point until a landing collider calls setJumpResult. After that it
 * gives the fixed result. setJumpResult keeps the best result, posts it and, after 1.5 seconds,
 * awards gold, silver or bronze by distance thresholds.
 */
using UnityEngine;
using System.Collections;

public class EigMision3Engine : EigRaceEngine {
	public GameObject currentCamera;
	public float goldPrizeDistance = 100.0f;
	public float silverPrizeDistance = 90.0f;
	public float bronzePrizeDistance = 80.0f;
	public GameObject distanceStartPoint;
	private float jumpResult;
	private float bestJumpResult;
	private SmoothFollow smoothFollowScript;

	private void initCamera() {
		smoothFollowScript = currentCamera.GetComponent<SmoothFollow>();
	}
	
	public virtual void loadBestTime() {
		if(gameManager == null) {
			// Found by object name only when it is not already assigned.
			gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		}
		initCamera();
		// The track's stored best value is used as the best jump.
		bestJumpResult = gameManager.loadBestTimeForTrack(trackId);
	}
	
	private void findPlayersCar() {
		playerCar = GameObject.FindGameObjectWithTag("Player");
	}
	
	public void initMission() {
		jumpResult = 0.0f;
	}
	
	public override void startRace() {
		Debug.Log("Disabling kinematic");
		base.startRace();
		jumpResult = 0.0f;
		makeCarKinematic(false);
	}
	 
	public float getCurrentDistance() {
		if(playerCar == null) {
			// Returns 0 on the frame the car is first looked up.
			findPlayersCar();
			return 0.0f;
		}
		// A result of 0 means no landing yet, so the live distance is returned.
		if(jumpResult == 0.0f) {
			return playerCar.transform.position.x - distanceStartPoint.transform.position.x; 
		} else {
			return jumpResult;
		}
	}
	
	public void setEndJumpCamera() {
		smoothFollowScript.height = 1.0f;
		smoothFollowScript.heightDamping = 2.0f;
	}
	
	public void setJumpResult(float jumpValue) {
		jumpResult = jumpValue;
		playEndRaceApplause();
		// A best of 0 counts as no record yet. Example: with a best of 85, a jump of 92 is stored
		// and a jump of 80 keeps 85.
		if(bestJumpResult < jumpResult || bestJumpResult == 0.0f) {
			bestJumpResult = jumpResult;
			gameManager.storeLocalRecord(trackId, jumpResult);
		}
		// Posts the best value, not necessarily this jump.
		gameManager.postTrackResult(leaderboardId, bestJumpResult);
		StartCoroutine(checkRacePrizes());
	}
	
	public float getJumpResult() {
		return jumpResult;
	}
	
	public float getBestJumpResult() {
		return bestJumpResult;
	}
	
	public void makeCarNotKinematic() {
	}
	
	IEnumerator checkRacePrizes() {
		yield return new WaitForSeconds(1.5f);
        int scoreToAdd = 0;
		Debug.Log("[EigMision3Engine] Check race prizes called");
		prizeInfo = string.Empty;
		// Thresholds are checked from gold down. Example: with 100, 90 and 80, a jump of 95 gets
		// silver only.
		if(jumpResult >= goldPrizeDistance) {
			scoreToAdd = goldPrize;
			prizeInfo = "Gold Prize! You get " + goldPrize + " S";
			gameManager.storeRacePrize(trackId, 1);
			initPrize(0, scheduleRaceEnded);
        } else if(jumpResult >= silverPrizeDistance) {
			scoreToAdd = silverPrize;
			prizeInfo = "Silver Prize! You get " + silverPrize + " S";
			gameManager.storeRacePrize(trackId, 2);
			initPrize(1, scheduleRaceEnded);
        } else if(jumpResult >= bronzePrizeDistance) {
			scoreToAdd = bronzePrize;
			prizeInfo = "Bronze Prize! You get " + bronzePrize + " S";
			gameManager.storeRacePrize(trackId, 3);
			initPrize(2, scheduleRaceEnded);
        } 
		gameManager.increaseMoney(scoreToAdd);
		gameManager.persistState();
		// With a prize, scheduleRaceEnded is passed to initPrize as its callback; with no prize
		// the race ends here.
		if(scoreToAdd == 0) {
			setRaceEnded();
		}
	}
	
	public string getPrizeInfo() {
		return prizeInfo;
	}
	
	private void rotatePlayer() {
		// Sets the pitch to 45 degrees and keeps the current yaw and roll.
		playerCar.transform.rotation = Quaternion.Euler(45, playerCar.transform.rotation.eulerAngles.y, playerCar.transform.rotation.eulerAngles.z);
		initMission();
		// Kinematic holds the car still until startRace turns it off.
		makeCarKinematic(true);
	}
	
	private void makeCarKinematic(bool isKinematic) {
		playerCar.rigidbody.isKinematic = isKinematic;
	}
	
	public override void prepareRace() {
		hideCrosshairController();
		destroyPrize();
		putPlayerOnSpawnPoint();
		rotatePlayer();
		currentRaceTime = 0.0f;
		unpauseGame();
		playerCar.GetComponent<EigCar>().isCarReady = false;
	}
}
