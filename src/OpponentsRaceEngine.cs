/*
 * Runs a circuit race against AI cars spawned on fixed points. updateCurrentPosition computes a
 * live place for display each frame. A separate playerPosition counts opponents that finished
 * first, and endRace and checkRacePrizes use that value. In head-to-head mode, an opponent
 * finishing or the player being wrecked removes the player's car; in other modes the result is
 * paid in money and place prizes. prepareRace resets everything for a new attempt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Race against AI cars placed on spawn points; in HEAD_TO_HEAD mode losing or wrecking costs the
/// player's car.
/// </summary>
public class OpponentsRaceEngine : EigRaceEngine
{
    public GameObject[] opponentsCarSpawnPoints;
    public GameObject[] allowedOpponentsCars;
    
    protected AICar[] opponentsCars;
    /// <summary>
    /// Holds candidate prefabs while spawning and the spawned instances afterwards.
    /// </summary>
    protected ArrayList opponentsFiltered = null;
    public RaceMode raceMode = RaceMode.HEAD_TO_HEAD;
	
	/// <summary>
	/// Final place: 1 plus the number of opponents that finished while the player's race was not
	/// yet finished.
	/// </summary>
	private int playerPosition = 1;
	/// <summary>
	/// Live place shown during the race, recomputed every frame from checkpoints and distances.
	/// </summary>
	protected int currentPosition = 1;
	
	public int getCurrentPosition()
	{
		return currentPosition;
	}
	
	public int getRacersNumber()
	{
		// Includes the player, so 3 spawn points give 4 racers.
		return opponentsCars.Length+1;
	}

	void Update ()
	{
		handleShowingPrize();

        updateCurrentPosition();
	}

    protected void updateCurrentPosition()
    {
        if (currentRaceState == RaceStateEnum.started)
        {
            currentPosition = 1;
            GameObject nextCheckpoint = null;
            
            // currentCheckpoint is 1-based: within the array the next target is entry
            // currentCheckpoint-1, and past the end it is the finish.
            if (currentCheckpoint <=checkpointsArray.Length)
            {
                nextCheckpoint = checkpointsArray[currentCheckpoint-1];
            
            } else {
                   nextCheckpoint = finish;
            }
            
            float playerDist = Vector3.Distance(playerCar.transform.position, nextCheckpoint.transform.position);
            
            float opponentDist = 0f;   
            foreach(AICar opponent in opponentsCars)
            {
                // An opponent that has passed the player's next checkpoint is ahead, whatever its
                // distance.
                if(opponent.passedCheckpoint(nextCheckpoint))
                {
                    currentPosition++;
                    continue;
                }
                
                // One that has not passed the checkpoint before it counts as behind; the bounds
                // keep that index inside the array.
                if(currentCheckpoint >1 && currentCheckpoint < (checkpointsArray.Length+2) 
                   && !opponent.passedCheckpoint(checkpointsArray[currentCheckpoint-2]))
                {
                    continue;
                }
                
                // Otherwise straight-line distance to the next checkpoint decides. With three
                // opponents, where one passed it, one lags a checkpoint and one is closer, the
                // player is third.
                opponentDist = Vector3.Distance(opponent.gameObject.transform.position, nextCheckpoint.transform.position);
                if(playerDist > opponentDist)
                {
                    currentPosition++;
                }   
            }
        }
    }
	
	protected void createOpponents(){
		
		opponentsFiltered = new ArrayList();
        for (int i=0; i<allowedOpponentsCars.Length; i++)
        {
            // Candidates are only prefabs with a CarItem whose id differs from the player's car.
            CarItem carItem = allowedOpponentsCars[i].GetComponent<CarItem>();
            if (carItem != null && 
                playerCar.GetComponent<CarItem>().id != carItem.id)
            {
                opponentsFiltered.Add(allowedOpponentsCars[i]);
            }
        }
        ArrayList spawnedCars = new ArrayList();
        opponentsCars = new AICar[opponentsCarSpawnPoints.Length];
        
		for (int i=0; i<opponentsCarSpawnPoints.Length; i++){
            
            int randomCarIndex = UnityEngine.Random.Range(0, opponentsFiltered.Count);            
		    GameObject carPrefab = (GameObject)opponentsFiltered[randomCarIndex];
            // A picked model is removed only while enough candidates remain for the rest. With 4
            // candidates and 3 points all three differ; with 2 candidates the first pick can
            // repeat.
            if (opponentsFiltered.Count >= (opponentsCarSpawnPoints.Length - i))
            {
                opponentsFiltered.RemoveAt(randomCarIndex);
            }
			
			GameObject newCar = (GameObject)Instantiate(carPrefab, opponentsCarSpawnPoints[i].transform.position, opponentsCarSpawnPoints[i].transform.rotation);
			opponentsCarSpawnPoints[i].active = false;
			spawnedCars.Add(newCar);
            opponentsCars[i] = newCar.GetComponent<AICar>();
		}
        opponentsFiltered = spawnedCars;
	}
	
	private void clearOpponents(){
		// A wrecked car is retagged "Untagged", so the last race's cars are cleared through opponentsCars too.
		if (opponentsCars != null)
			foreach (AICar old in opponentsCars) if (old != null) Destroy(old.gameObject);
        // Of the Opponent-tagged objects, only those with a GenericCar are destroyed.
        GameObject[] oldOpponents = GameObject.FindGameObjectsWithTag("Opponent");
    	
    	if (oldOpponents != null){
    		for (int i=0; i<oldOpponents.Length; i++){
    			if ((oldOpponents[i] != null) && (oldOpponents[i].GetComponent<GenericCar>() != null))
    			{
    				Destroy(oldOpponents[i]);
    			}
    		}
	    }
    }

	public override void prepareRace(){
		controllerCrosshair.setVisible(false);
		destroyPrize();
		prepareRaceCheckpoints();
		putPlayerOnSpawnPoint();
		// Must run before createOpponents, which overwrites opponentsCars, the array
		// clearOpponents destroys from.
		clearOpponents();
		createOpponents();
		currentRaceTime = 0;
		playerPosition = 1;
        Debug.Log("PLAYER POSISSSTION = 1");
        unpauseGame();
		playerCar.GetComponent<EigCar>().isCarReady = false;
	}

	public override void onOpponentFinished(GameObject opponent, GameObject checkpoint){
        AICar aicar = opponent.GetComponent<AICar>();
        // Recording the checkpoint makes passedCheckpoint true for it in updateCurrentPosition.
        aicar.addPassedCheckpoint(checkpoint);

        // Opponents that finish after the player's race has finished leave playerPosition
        // unchanged.
        if (currentRaceState != RaceStateEnum.finished)
        {
            Debug.Log("OPOOOOOOONENT FINISh");
            playerPosition++;
            if(raceMode == RaceMode.HEAD_TO_HEAD)
			    removeCurrentCar("SORRY, YOU WEREN'T FAST ENOUGH...\nYOU LOST YOUR CAR!");	
		}
	}
	
	public void handlePlayerDestroyed()
    {
		StartCoroutine(handleOnPlayerDestroyed());
	}
	
	protected IEnumerator handleOnPlayerDestroyed(){
		// Waits two seconds before the message is shown and the game paused.
		yield return new WaitForSeconds(2.0f);
		onPlayerDestroyed();
	}

	protected void onPlayerDestroyed()
    {
        if (raceMode == RaceMode.HEAD_TO_HEAD)
        {
            removeCurrentCar("UPS, YOUR CAR HAS BEEN DESTOROYED!\nYOU LOST YOUR CAR!");
        } else {
            EIGRaceGUI gui = GetComponent<EIGRaceGUI>();
            ActionClickHandler onBackClick = new ActionClickHandler(gui.onRaceEnd);
            gui.showMessage("UPS, YOUR CAR HAS BEEN DESTOROYED!\nIT WILL BE REPAIRED AND YOU CAN TRY ONCE MORE.", "GO BACK", onBackClick);
            pauseGame();
        }
	}
	
	private void removeCurrentCar(string message){
		EIGRaceGUI gui = GetComponent<EIGRaceGUI>();
		bool lastCar = !gameManager.removePlayerCarById(gameManager.getCurrentCarId());
		gameManager.persistState();
		
		ActionClickHandler onBackClick = new ActionClickHandler(gui.onRaceEnd);
		// When the removal call returns false, the back button leads to returnToParking instead of
		// onRaceEnd.
		if(lastCar)
		{
			onBackClick = new ActionClickHandler(gui.returnToParking);
		}
		
		gui.showMessage(message, "GO BACK", onBackClick );
		pauseGame();
	}

    protected void disableOpponents()
    {
        GameObject[] opponents = GameObject.FindGameObjectsWithTag("Opponent");
    	
    	if (opponents != null){
    		foreach (GameObject opponent in opponents)
    		{
    			if (opponent.GetComponent<AICar>() != null)
    				opponent.GetComponent<AICar>().isCarReady = false;
    		}
	    }
    }

	/// <summary>
	/// The winning prize is the model of the first "Opponent" found that is a car; a duplicate pays
	/// its price in money.
	/// </summary>
	protected virtual string getWonCarString()
	{
		string message = "Congratulations!";
		GameObject wonCar = System.Array.Find(GameObject.FindGameObjectsWithTag("Opponent"), o => o.GetComponent<CarItem>() != null);
		
		if(wonCar != null)
		{
			CarItem ci = wonCar.GetComponent<CarItem>();
			// A car not yet owned is added through its destPrefabId and the full state saved. A
			// duplicate pays ci.price, and only money is saved.
			if(gameManager.getPlayerCarById(ci.id) == null)
			{
                gameManager.addCarById(ci.destPrefabId);
				message = "Congratulations, You won!\n You'll get a new car!";
				gameManager.persistState();
			}
			else
			{
				message = "Congratulations, You won!\nIt turned out you already\nhave the same car in your garage.\nYou will get compensation of "+ci.price +" dollars"; 
				gameManager.increaseMoney(ci.price);
				gameManager.persistMoney();
			}
		}

		return message;
	}
	
	public override void endRace()
	{
        Debug.Log("END RACE CALLED");
		if(raceMode == RaceMode.HEAD_TO_HEAD)
		{
			// In HEAD_TO_HEAD mode a loss was already handled when the opponent finished, so only
			// a win is processed here.
			if(playerPosition == 1)
			{
				// A bestPlayerTime of 0 means no record; a lower time replaces the record and is
				// posted to the leaderboard.
				if(bestPlayerTime > currentRaceTime || bestPlayerTime == 0)
				{
					bestPlayerTime = currentRaceTime;
					gameManager.storeLocalRecord(trackId, bestPlayerTime);
					gameManager.postTrackResult(leaderboardId, bestPlayerTime);
				}
				
                prizeInfo = getWonCarString();
                gameManager.storeRacePrize(trackId, 1);
				initPrize(0, scheduleRaceEnded);
				playEndRaceApplause();
			}
		} else {
			// Outside head-to-head, the time is recorded whatever the place.
			if(bestPlayerTime > currentRaceTime || bestPlayerTime == 0)
            {
            	bestPlayerTime = currentRaceTime;
	        	gameManager.storeLocalRecord(trackId, bestPlayerTime);
	        	gameManager.postTrackResult(leaderboardId, bestPlayerTime);
			}
			// With more than one opponent, places 1 to 3 pay prizes. A one-on-one race pays
			// goldPrize to the winner and takes the same amount from the loser.
			if(getRacersNumber()>2)
			{
                 Debug.Log("checking praizes...");
                 checkRacePrizes();
                 playEndRaceApplause();
            } else if(playerPosition == 1) {
                 Debug.Log("first position...");
                 gameManager.increaseMoney(goldPrize);
                 prizeInfo = "You are first!\nGold Prize! You get "+goldPrize+ " S";
                 gameManager.storeRacePrize(trackId, 1);
                 gameManager.persistState();
                 playEndRaceApplause();

				initPrize(0, scheduleRaceEnded);
            }  else {
                Debug.Log("lost");
                prizeInfo = "Ups, you lost...\n\nYou lose " + goldPrize+ " dollars";
                gameManager.decreaseMoney(goldPrize);
                gameManager.persistState();
                
                setRaceEnded();
            }
		}
		
		// Runs for every outcome and clears isCarReady on each Opponent-tagged AICar.
		disableOpponents();
	}

    protected override void checkRacePrizes()
    {
        int scoreToAdd = 0;
        prizeInfo = "Great race!";
        Debug.Log("Check race prizes called");
        if(playerPosition == 1)
        {
            scoreToAdd = goldPrize;
            prizeInfo = "You are first!\nGold Prize! You get "+goldPrize+ " S";
            gameManager.storeRacePrize(trackId, 1);
            initPrize(0, scheduleRaceEnded);
        }
        if(playerPosition == 2)
        {
            scoreToAdd = silverPrize;
            prizeInfo = "You are second!\nSilver Prize! You get "+silverPrize+ " S";
            gameManager.storeRacePrize(trackId, 2);
            initPrize(1, scheduleRaceEnded);
        }
        if(playerPosition == 3)
        {
            scoreToAdd = bronzePrize;
            prizeInfo = "You are third!\nBronze Prize! You get "+bronzePrize+ " S";
            gameManager.storeRacePrize(trackId, 3);
            initPrize(2, scheduleRaceEnded);
        } 
        
        gameManager.increaseMoney(scoreToAdd);

        gameManager.persistState();
        
        // Fourth place or lower gets "Great race!", no money, and ends at once; prize places end
        // through the scheduleRaceEnded callback.
        if (scoreToAdd == 0)
        {
            setRaceEnded();
        }
    }
}
