/*
 * Supplies the on-screen layer for each mission type and for opponent races, each subclass of
 * EIGRaceGUI. Each one fetches its engine from the same GameObject in Start and calls
 * initComponents, runs updateLogic every frame and draws the shared controls at GUI depth 1 in
 * OnGUI. The subclasses change the HUD texts and the pre-race message, and the mission types also
 * change how a run starts. The taxi mission adds a dialog loop: an offer pauses the game, the
 * answer resumes it, and each delivery or failure updates money and then offers the next job or
 * ends with a possible cup.
 */
using UnityEngine;
using System.Collections;



public class EigRaceGUIMision1 : EIGRaceGUI 
{
	protected EigMision1Engine mision1Engine;

	public string toCollectItemGUICaption = "Trash bags"; 

	void Start () 
	{
		mision1Engine = GetComponent<EigMision1Engine>();
		initComponents();
	}

	protected override string getCheckPointInfoString()
	{
		// Shows progress, for example "Trash bags 3 of 10".
		return toCollectItemGUICaption + " " + mision1Engine.numOfCollectedItems +  " of " + mision1Engine.numOfItemsToCollect;
	}

	// Update is called once per frame
	void Update () 
	{
		updateLogic();
	}

	void OnGUI()
	{
		GUI.depth = 1;
		renderCommonControls();
	}

	protected override void handleRaceStarted()
	{
		// Spawns the car and resets the clock through prepareMision before the mission engine sets
		// up its items, then starts the countdown.
		raceEngineScript.setSelectedCarId(gameManager.getCurrentCarId());
		raceEngineScript.prepareMision();
		mision1Engine.initMission();
		StartCoroutine(showStartCounter());
	}
}

public class EigRaceGUIMision2 : EIGRaceGUI 
{
	protected EigMision2Engine mision2Engine;
	/// <summary>
	/// True from accepting a fare until it is delivered or failed. It switches the checkpoint line
	/// to the countdown.
	/// </summary>
	protected bool isDelivering;
	protected IntroInfo dialog;
	int alreadyCollected;
	string missionInfo = "With such nice car you can try acting as a taxi driver.\n\n Take people to desitnations they want, but be careful - if you are too slow you will pay for that";
	//num of items to prize coresponding to gold, silver, bronze, if lower - then nothing
	int [] toPrizeNumber = new int[]{4,3,2};

	void Start () 
	{
		mision2Engine = GetComponent<EigMision2Engine>();
		initComponents();
	}

	protected override string getTimeString()
	{
		// Takes the place of the usual time display with the number of people.
		return "" + mision2Engine.getPeopleNumber() + " people around";
	}

	protected override string getCheckPointInfoString()
	{
		return isDelivering ? "Left: " + mision2Engine.getRemainingTime().ToString("0.00") : "Take a passanger";
	}
	
	// Update is called once per frame
	void Update () 
	{
		updateLogic();

		// The dialog's position is refreshed every frame while one exists.
		if(dialog != null)
		{
			dialog.updateLocation();
		}
	}

	void OnGUI()
	{
		GUI.depth = 1;
		renderCommonControls();

		// Nothing is drawn for the dialog while the base GUI is loading, and a hidden dialog is
		// not drawn either.
		if(!loading)
		{
			if(dialog != null && !dialog.isHidden())
			{
				dialog.render();
			}
		}
	}

	public void displayRaceQuestion(bool isPersonWoman, float deliveringPrize, float deliveringTime, float deliveringPenalty)
	{
		string subjectPronoun = isPersonWoman ? "She ": "He ";
		string objectPronoun = isPersonWoman ? "her": "him";

		string range = string.Empty;
		if(deliveringPrize > 300)
		{
			range = "far";
		}else if(deliveringTime > 200)
		{
			range = "not so far";
		}else
		{
			range = "near";
		}
		
		string question = subjectPronoun + "is asking you to take " + objectPronoun + " to some " + range + " place within " + deliveringTime + " seconds.\n\n";
		question += subjectPronoun + "will pay you " + deliveringPrize + " dollars\n but if you fail you will pay " 
			            + objectPronoun + " " + deliveringPenalty + ".\n\nAre you in?";

		dialog = new QuestionDialog("GO!", "NOT THIS TIME", new ActionClickHandler(onYes), new ActionClickHandler(onNo),
		                gameManager.infoBoxMultiResSkin, question);
		dialog.show();
		// The game stays frozen until onYes or onNo resumes it.
		raceEngineScript.pauseGame();
	}
	
	private void onYes()
	{
		dialog.hide();
		mision2Engine.handleRaceConfirmed();
		raceEngineScript.unpauseGame();
		isDelivering = true;
	}
	
	private void onNo()
	{
		dialog.hide();
		mision2Engine.handleRaceRefused();
		raceEngineScript.unpauseGame();
	}

	protected override string prepareRaceStartInfoMessage()
	{

		if (raceEngineScript.getPrizeInfo() != string.Empty) 
		{
			return raceEngineScript.getPrizeInfo() + "\n\n"
				+ raceTitle + "\n" + missionInfo;
		} else {
			return raceTitle + "\n\n" + missionInfo;
		}
	}

	public void handleObjectDelivered(GameObject currentDeliveringItem, float deliveringPrize)
	{
		// True only when the count is 2 or more. For example, a count of 1 ends the run with no
		// new offer.
		bool isNextDeliveringPossible = mision2Engine.getPeopleNumber() - 1 > 0;
		string winInfo = "GREAT JOB, YOU HAVE EARNED " + deliveringPrize + " DOLLARS!";
		// Counted before the prize check below, so this delivery counts toward the tier.
		alreadyCollected ++;
		if(isNextDeliveringPossible)
		{
			dialog = new QuestionDialog("DO NEXT JOB",  "END RACE", new ActionClickHandler(onNextRace), new ActionClickHandler(onRaceEnd), 
		                gameManager.infoBoxMultiResSkin, winInfo);
			dialog.show();
		}else
		{
			dialog = new IntroInfo(gameManager.infoBoxMultiResSkin, winInfo + "\n\nThere are no more people in this area, so let's return to the parking lot.");
			dialog.addRendererAction("END RACE", new ActionClickHandler(onRaceEnd), true);

			//knock the prizes init here, because stunt challenge can still have finish where prizes are checked
			if(alreadyCollected >= toPrizeNumber[2])
			{
				// Example: 4 deliveries give index 0 (gold), 3 give 1 (silver), 2 give 2 (bronze),
				// and 5 or more stay at 0. Tier index + 1 is stored, in line with the engine's 1
				// for gold, 2 for silver and 3 for bronze.
				int indexForPrize = Mathf.Max(0, toPrizeNumber[0] - alreadyCollected);
				gameManager.storeRacePrize(raceEngineScript.trackId, indexForPrize+1);
				// The dialog is not shown now; scheduleRaceEnded shows it two seconds after the
				// cup appears.
				raceEngineScript.initPrize(indexForPrize, new TimeoutHappenHandler(scheduleRaceEnded));
			}else
			{
				dialog.show();
			}
		}
		raceEngineScript.playEndRaceApplause();
		// Paid on every delivery, whatever happens with the dialog or the prize.
		gameManager.increaseMoney(deliveringPrize);
		gameManager.persistState();
		isDelivering = false;
	}

	/// <summary>
	/// Handed to the engine's initPrize, which runs it as a coroutine on the engine's component.
	/// </summary>
	protected IEnumerator scheduleRaceEnded()
	{
		yield return new WaitForSeconds(2.0f);
		dialog.show();
	}

	public void handleDeliveringFailed(float deliveringPenalty)
	{
		bool isNextDeliveringPossible = mision2Engine.getPeopleNumber() - 1 > 0;
		string loseInfo = "SAD TO SAY BUT YOU FAILED!\n\nYOU WILL PAY " + deliveringPenalty + " DOLLARS FOR THAT!";
		// The penalty is taken and saved before any dialog appears.
		gameManager.decreaseMoney(deliveringPenalty);
		gameManager.persistState();
		isDelivering = false;
		if(isNextDeliveringPossible)
		{
			dialog = new QuestionDialog("TRY NEXT JOB", "END RACE", new ActionClickHandler(onNextRace), new ActionClickHandler(onRaceEnd), 
			                gameManager.infoBoxMultiResSkin, loseInfo);
		}else
		{
			dialog = new IntroInfo(gameManager.infoBoxMultiResSkin, loseInfo + "\n\nThere are no more people in this area, so let's return to the parking lot.");
			dialog.addRendererAction("END RACE", new ActionClickHandler(onRaceEnd), true);

			//knock the prizes init here, because stunt challenge can still have finish where prizes are checked
			if(alreadyCollected >= toPrizeNumber[2])
			{
				int indexForPrize = Mathf.Max(0, toPrizeNumber[0] - alreadyCollected);
				gameManager.storeRacePrize(raceEngineScript.trackId, indexForPrize + 1);
				raceEngineScript.playEndRaceApplause();
				raceEngineScript.initPrize(indexForPrize, new TimeoutHappenHandler(scheduleRaceEnded));
				// With a prize the dialog is shown by scheduleRaceEnded, after the cup.
				return;
			}
		}
		dialog.show();
	}

	private void onNextRace()
	{
		dialog.hide();
		// The offer for the next fare comes back through displayRaceQuestion.
		mision2Engine.activatePeople();
	}

	protected override void handleRaceStarted()
	{
		raceEngineScript.setSelectedCarId(gameManager.getCurrentCarId());
		raceEngineScript.prepareMision();
		mision2Engine.initMission();
		StartCoroutine(showStartCounter());
	}
}

public class EigRaceGUIMision3 : EIGRaceGUI 
{
	protected EigMision3Engine mision3Engine;

	void Start () 
	{
		mision3Engine = GetComponent<EigMision3Engine>();
		initComponents();
	}

	protected override string getCheckPointInfoString()
	{
		return mision3Engine.getCurrentDistance().ToString("0.00") + " m";
	}

	// Update is called once per frame
	void Update () 
	{
		updateLogic();
	}
	
	void OnGUI()
	{
		GUI.depth = 1;
		renderCommonControls();
	}

	protected override void handleRaceCompleted()
	{
		//before start
		raceEngineScript.showControllerCrosshair();
		// Shows the start screen again right away, since each jump attempt ends this way.
		showRaceInitialInfo(string.Empty);
		//engine must be stopped
		raceEngineScript.setBeforeStart();
	}

	protected override string getTimeString()
	{
		// A result of exactly 0 means no jump has been recorded yet, so the clock is shown
		// instead.
		if(mision3Engine.getJumpResult() == 0f)
		{
			return "Time: " + raceEngineScript.getRaceTime().ToString("0.00");
		}else
		{
			return "Nice jump!";
		}
	}

	protected override string prepareRaceStartInfoMessage()
	{
		// Reloaded here so a record set by the jump that just ended is shown.
		mision3Engine.loadBestTime();
		if(mision3Engine.getBestJumpResult() > 0)
		{
			lastPlayerTimeString = "\nYour best jump: " + mision3Engine.getBestJumpResult().ToString("0.0000") + " meters";
			// A race time above 0 means an attempt has happened since the clock was reset, so the
			// last jump is listed above the best one.
			if(raceEngineScript.getRaceTime() > 0f)
			{
				string lastJumpString =  "\nLast Jump: " + mision3Engine.getJumpResult().ToString("0.0000") + " meters!";
				lastPlayerTimeString = lastJumpString + lastPlayerTimeString;
			}
		}else
		{
			lastPlayerTimeString = string.Empty;
		}
		                                
		string prizesInfo = "Gold Prize for " + mision3Engine.goldPrizeDistance + " meters, " + 
								"Silver for " + mision3Engine.silverPrizeDistance + " meters, " +
									"Bronze for " + mision3Engine.bronzePrizeDistance + " meters\n";

		string raceInfo = raceTitle + "\n" + prizesInfo 
							+ "\nThere is no jump record, let's set one!\n\n";

		// With a stored best jump, the no-record text is replaced by results and the engine's
		// prize text.
		if(mision3Engine.getBestJumpResult() > 0)
		{
			raceInfo = "\n" + raceTitle + "\n" + prizesInfo + lastPlayerTimeString + "\n" + mision3Engine.getPrizeInfo() ;
		}
		
		return raceInfo;
	}

	protected override void setRaceInitialInfoExtraLabels()
	{
		raceStartInfo.setStartButtonLabel("START!");
	}
}

public class EigRaceGUIMision4 : EIGRaceGUI 
{
	protected EigMision4Engine mision4Engine;
	
	public string guiCaption = "Killed zombies:"; 
	
	void Start () 
	{
		mision4Engine = GetComponent<EigMision4Engine>();
		initComponents();
	}
	
	protected override string getCheckPointInfoString()
	{
		// Shows progress, for example "Killed zombies: 3/10".
		return guiCaption + " " + mision4Engine.numOfCollectedItems +  "/" + mision4Engine.numOfItemsToCollect;
	}
	
	// Update is called once per frame
	void Update () 
	{
		updateLogic();
	}
	
	void OnGUI()
	{
		GUI.depth = 1;
		renderCommonControls();
	}
	
	protected override void handleRaceCompleted()
	{
		//before start
		raceEngineScript.showControllerCrosshair();
		// As in the jump mission, each run returns straight to the start screen.
		showRaceInitialInfo(string.Empty);
		//engine must be stopped
		raceEngineScript.setBeforeStart();
	}
	
	protected override string getTimeString()
	{
		return "Time: " + raceEngineScript.getRaceTime().ToString("0.00");
	}

	protected override void setRaceInitialInfoExtraLabels()
	{
		raceStartInfo.setStartButtonLabel("START!");
	}

	protected override void handleRaceStarted()
	{
		raceEngineScript.setSelectedCarId(gameManager.getCurrentCarId());
		raceEngineScript.prepareMision();
		mision4Engine.initMission();
		StartCoroutine(showStartCounter());
	}
}
	
public class EigRaceGUIOpponentsRace : EIGRaceGUI 
{
	protected OpponentsRaceEngine opponentsRaceEngine;

	public string toCollectItemGUICaption = "Position"; 
	
	void Start () 
	{
		opponentsRaceEngine = GetComponent<OpponentsRaceEngine>();
		initComponents();
	}
	
	protected override string getCheckPointInfoString()
	{
		// Shows standing, for example "Position 2/4".
		return toCollectItemGUICaption + " " + opponentsRaceEngine.getCurrentPosition() +  "/" + opponentsRaceEngine.getRacersNumber();
	}
	
	protected override string prepareRaceStartInfoMessage()
	{
		string raceInfo = string.Empty;

		// The message depends on raceMode. A mode other than these three leaves it empty apart
		// from any prize text.
		if(opponentsRaceEngine.raceMode == RaceMode.HEAD_TO_HEAD)
		{
			raceInfo = raceTitle + "\n\n" + "You are going to take part in head to head race.\nRules are simple - winner takes the loser's car.\nAre you sure you want to proceed?";
		}else if(opponentsRaceEngine.raceMode == RaceMode.NORMAL)
		{
			raceInfo = raceTitle + "\n\n" + "Show who is the best driver in this area.\n\nPrizes are:\n1st place: " + opponentsRaceEngine.goldPrize + 
									" dollars\n2nd place: " + opponentsRaceEngine.silverPrize +  
										" dollars\n3rd place: " + opponentsRaceEngine.bronzePrize + " dollars";
		}else if(opponentsRaceEngine.raceMode == RaceMode.HEAD_TO_HEAD_FOR_MONEY)
		{
			raceInfo = raceTitle + "\n\n" + "You will race against one fast driver.\nThe winner takes loser's money, so watch out!\n\nYou can win or lose " +
							 opponentsRaceEngine.goldPrize + " dollars\n\nAre you in?";
		}
		
		if (raceEngineScript.getPrizeInfo() != string.Empty) {
			// Any prize from the last race is placed above the rules.
			raceInfo = raceEngineScript.getPrizeInfo() + "\n" + raceInfo;
		}
		return raceInfo;
	}
	
	// Update is called once per frame
	void Update () 
	{
		updateLogic();
	}
	
	void OnGUI()
	{
		GUI.depth = 1;
		renderCommonControls();
	}
}
