/*
 * Builds the jump challenge's on-screen counter and the intro message shown before each attempt,
 * reading counts and the last result from JumpVehiclesRaceEngine on the same object.
 */
using UnityEngine;
using System;

public class JumpVehiclesRaceGUI : EIGRaceGUI
{
	JumpVehiclesRaceEngine raceJumpEngine;

	void Start ()
	{
		raceJumpEngine = GetComponent<JumpVehiclesRaceEngine>();
		initComponents();
	}

	void Update ()
	{
		updateLogic();
	}

	public void handleRaceNewLength()
	{
		raceJumpEngine.setBeforeStart();
		handleRaceStarted();
	}

	/// <summary>
	/// Together with getTimeString, this puts a label and the number of cars to clear in place of
	/// the base GUI's time and checkpoint texts.
	/// </summary>
	protected override string getCheckPointInfoString()
	{
        return string.Empty + raceJumpEngine.getCurrentCarsNumber();
	}

	protected override string getTimeString()
	{
		return "Cars to jump over:";
	}


	protected override string prepareRaceStartInfoMessage()
	{
		int initialCars = raceJumpEngine.getInitialCarsNumber();
		int prevCars = raceJumpEngine.getPrevCarsNumber();
        int currentCars = raceJumpEngine.getCurrentCarsNumber();
		
		string message = raceTitle + "\n\n";
		// prevCars below initialCars means no jump has succeeded yet. On first load (success true,
		// 5 initial, prev 4) only the start text and prize list appear. After a failed first
		// attempt only the retry line appears.
		if(raceJumpEngine.prevJumpSuccess() && prevCars >= initialCars)
		{
            if (raceJumpEngine.getPrizeInfo() == String.Empty)
            {
			    message += "Great jump! Congratulations!\n\n";
            } else {
                message += raceJumpEngine.getPrizeInfo() + "\n\n";
            }
		}
        else if (!raceJumpEngine.prevJumpSuccess())
        {
            message += "That wasn't a good jump actually,\n but maybe you would try once more?\n\n";
        }

        if (prevCars >= initialCars)
		{
			message += "You already jumped over " + prevCars + " cars.\n"
			+"Now you need to jump over "+ currentCars + " cars.\n\n"
			+ "Would you like to coninue?";
		}
		else if (raceJumpEngine.prevJumpSuccess()) 
		{
			message += "Let's start with " + currentCars + " cars to jump over.\n"
				+"Are you ready to do it?";
            message += "\n\nGold Prize for " + raceJumpEngine.goldPrizeNumber +
                        " cars\nSilver Prize for " + raceJumpEngine.silverPrizeNumber +
                        " cars, Bronze for " + raceJumpEngine.bronzePrizeNumber +" cars\n";
		}
		return message;
	}
}
