/*
 * Runs a jump challenge: a row of obstacle cars is laid between two spawn points and the player
 * must land on a jumper just past the row. setJumpSuccess records a new best count. After a
 * one-second delay, checkRacePrizes pays only at the exact gold, silver or bronze counts and
 * raises the count for the next attempt. setJumpFailed ends the race with the count unchanged.
 * prepareRace rebuilds the row for each attempt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JumpVehiclesRaceEngine : EigRaceEngine
{
	public GameObject obstacleSpawnPoint;
	public GameObject obstacleSecondSpawnPoint;
	public GameObject[] allowedOpponentsCars;
    public GameObject firstJumper;
    public GameObject movedJumper;

	protected ArrayList obstacleCars;
    protected float carPositionDelta = 5f;
    public int initialObstaclesNumber = 5;
	private int currentObstaclesNumber;
    private int nextJumpNumberModifier = 1; 
	
	private float bestJumpResult;
	private bool landed= false;
    /// <summary>
    /// True from the start and again in Awake, so the first intro message reads as a fresh start;
    /// prepareRace clears it until the result is known.
    /// </summary>
    private bool success = true;

    public int goldPrizeNumber = 15;
    public int silverPrizeNumber = 10;
    public int bronzePrizeNumber = 7;

	private void Awake(){
		currentObstaclesNumber = initialObstaclesNumber;
        success = true;
	}
	
	/// <summary>
	/// Cars are laid out in a straight line, car i at spawn + i*(second spawn - spawn); the landing
	/// jumper goes one step past the last car. With 5 cars it sits at spawn + 5*carSpacing.
	/// </summary>
	protected void createOpponents(int number){
		obstacleCars =  new ArrayList();
        // Every object tagged Opponent is destroyed before the new row is built, so the previous
        // attempt's cars are gone.
        destroyOldCars();
        
        Vector3 carSpacing = obstacleSecondSpawnPoint.transform.position - obstacleSpawnPoint.transform.position;
       
        int i;
		for (i=0; i<number; i++){
            
            int randomCarIndex = UnityEngine.Random.Range(0, allowedOpponentsCars.Length);            
		    GameObject carPrefab = allowedOpponentsCars[randomCarIndex];
			
            Vector3 spawnPosition = obstacleSpawnPoint.transform.position + (i * carSpacing);
            
			GameObject newCar = (GameObject)Instantiate(carPrefab, spawnPosition, obstacleSpawnPoint.transform.rotation);
			obstacleCars.Add(newCar);
		}

        movedJumper.transform.position = obstacleSpawnPoint.transform.position + (i * carSpacing);
		// The markers are deactivated after use, but their transforms are still read on later
		// calls.
		obstacleSpawnPoint.active = false;
        obstacleSecondSpawnPoint.active = false;
        GameObject failCollider = GameObject.Find("FailJumpCollider");
        if(failCollider != null) {
            Vector3 failScale = failCollider.transform.localScale;
            // Example: 5 cars spaced 4 units along x give a fail collider 20 units wide.
            float failDist = movedJumper.transform.position.x - obstacleSpawnPoint.transform.position.x;
            failCollider.transform.localScale = new Vector3(failDist, failScale.y, failScale.z);
            // Centre is half of carSpacing plus both jumper positions.
            failCollider.transform.position = 0.5f * (carSpacing + movedJumper.transform.position + firstJumper.transform.position);
        }
	}
    public bool prevJumpSuccess()
    {
        return success;
    }

	private void destroyOldCars(){
		GameObject[] oldOpponents = GameObject.FindGameObjectsWithTag("Opponent");
		
		for (int i=0; i<oldOpponents.Length; i++){
			Destroy(oldOpponents[i]);
		}
	}
	
	void Start()
	{
		gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		loadBestTime();
		bestJumpResult = bestPlayerTime;
		createOpponents(currentObstaclesNumber);
        loadCameraSettings();
	}
	
	void Update ()
	{
		handleShowingPrize();		
	}

	/// <summary>
	/// Returns false once setJumpSuccess or setJumpFailed has run, until prepareRace resets it.
	/// </summary>
	public bool canLand()
	{
		return !landed;
	}

	
	public void setJumpSuccess()
	{
		landed = true;
        success = true;
		handleJumpResult();
	}

	public override void prepareRace(){
		controllerCrosshair.setVisible(false);
		destroyPrize();
		putPlayerOnSpawnPoint();
		currentRaceTime = 0;
		unpauseGame();
		playerCar.GetComponent<EigCar>().isCarReady = false;
		createOpponents(currentObstaclesNumber);
		landed = false;
        success = false;
    }

    public void setJumpFailed()
    {
        success = false;
        landed = true;
        setRaceEnded();
    }
	
	private void handleJumpResult(){
        playEndRaceApplause();
		
		// A bestJumpResult of 0 means there is no record yet. The leaderboard receives the count
		// divided by 100, so 7 cars posts 0.07.
		if(bestJumpResult < currentObstaclesNumber || bestJumpResult == 0)
		{
			bestJumpResult = currentObstaclesNumber;
			gameManager.storeLocalRecord(trackId, currentObstaclesNumber);
			gameManager.postTrackResult(leaderboardId, bestJumpResult/100);
		}
        StartCoroutine(checkRacePrizes());
	}

    IEnumerator checkRacePrizes()
    {
        yield return new WaitForSeconds(1.0f);

        int scoreToAdd = 0;
        Debug.Log("[JumpVehiclesRaceEngine] Check race prizes called");
        prizeInfo = string.Empty;
        // Only exact counts pay: with the defaults 7, 10 and 15 cars win prizes, and 8 or 16 win
        // nothing.
        if(currentObstaclesNumber == goldPrizeNumber)
        {
            scoreToAdd = goldPrize;
            prizeInfo = "Gold Prize! You get " + goldPrize + " S";
            gameManager.storeRacePrize(trackId, 1);
            initPrize(0, scheduleRaceEnded);
        } else if (currentObstaclesNumber == silverPrizeNumber)
        {
            scoreToAdd = silverPrize;
            prizeInfo = "Silver Prize! You get " + silverPrize + " S";
            gameManager.storeRacePrize(trackId, 2);
            initPrize(1, scheduleRaceEnded);
        } else if( currentObstaclesNumber == bronzePrizeNumber) {
            scoreToAdd = bronzePrize;
            prizeInfo = "Bronze Prize! You get " + bronzePrize + " S";
            gameManager.storeRacePrize(trackId, 3);
            initPrize(2, scheduleRaceEnded);
        } 
        
        gameManager.increaseMoney(scoreToAdd);

        gameManager.persistState();
        
        //zwiekszenie liczby przeszkod
        currentObstaclesNumber += nextJumpNumberModifier;
        // With a prize, the scheduleRaceEnded callback given to initPrize ends the race; without
        // one it ends here.
        if (scoreToAdd == 0)
        {
            setRaceEnded();
        }
	}

	public int getInitialCarsNumber()
	{
		return initialObstaclesNumber;
	}

	public int getCurrentCarsNumber()
	{
		return currentObstaclesNumber;
	}

    public int getPrevCarsNumber()
    {
        // After a success the count has already been raised, so this is the count just cleared: 8
        // current means 7 cleared. On a fresh start it is the initial count minus one.
        return currentObstaclesNumber - nextJumpNumberModifier;
    }
}
