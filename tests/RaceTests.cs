/*
 * Xunit tests that play the racing game through scripted input and then check the race engine, the
 * drawn labels, the money and the stored PlayerPrefs. Play.run takes steps such as clicks, waits,
 * axis and stick values, key presses and touches, and the checks read what EngineHost recorded as
 * drawn. The helpers start a new game, move to a track and return its engine, drive to the finish,
 * or switch the touch steering method through the options panels. timedRace skips driving: the
 * test sets the finish time directly and lets the engine's own endRace pay the prize. Every test
 * ends by asserting that EngineHost.errors is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>A time race whose finish time a test sets: the game's own endRace decides the rest.</summary>
	class TimedRace : EigRaceEngine
	{
		/// <summary>
		/// endRace judges whatever currentRaceTime holds, so each call finishes the race again on
		/// the same engine, as the tests below do with several times.
		/// </summary>
		public void finishIn(float seconds) { currentRaceTime = seconds; endRace(); }
	}

	/// <summary>A new game on track 0's level, with a TimedRace (track 0) beside the level's own engine.</summary>
	static TimedRace timedRace()
	{
		Play.start(1);
		EngineHost.loadLevel(3);
		TimedRace r = new GameObject("TimedRace").AddComponent<TimedRace>();
		// The short wait lets frames run before the test uses r.
		Play.run("wait 0.1");
		return r;
	}

	/// <summary>
	/// This is looked up on every access, so it returns the engine of whichever level is loaded
	/// now.
	/// </summary>
	static EigRaceEngine engine { get { return GameObject.Find("__RaceEngine").GetComponent<EigRaceEngine>(); } }
	static Transform car { get { return GameObject.FindWithTag("Player").transform; } }
	/// <summary>
	/// DeltaAngle maps the heading into -180..180, so a left turn reads negative: an angle of 355
	/// gives -5.
	/// </summary>
	static float yaw { get { return Mathf.DeltaAngle(0, car.eulerAngles.y); } }
	/// <summary>
	/// Matches the exact text of anything recorded as drawn.
	/// </summary>
	static bool label(string text) { return EngineHost.drawn.Exists(d => d.text == text); }

	/// <summary>A new game with a bought car, back in the main view; touch: a touch device.</summary>
	static void newGame(bool touch = false)
	{
		Play.newGame();
		Play.gm.touchSupportEnabled = touch;
		Input.multiTouchEnabled = touch;
	}

	/// <summary>The map location's start info.</summary>
	static EigRaceEngine toTrack(int levelId)
	{
		Play.toLocation(levelId);
		return engine;
	}

	/// <summary>Holds the throttle until the race is over and its result shown.</summary>
	static void driveToFinish(EigRaceEngine e)
	{
		Play.run("axis Vertical 1");
		// The cap of 300 waits of 0.2 s stops after 60 game seconds, so a stuck car ends the loop
		// and the later asserts fail instead of the test hanging.
		for (int i = 0; i < 300 && !e.isRaceFinished(); i++) Play.run("wait 0.2");
		Play.run("axis Vertical 0", "wait 0.2");
	}

	/// <summary>Through the touch Options button to CONTROLS, picks the steering method, and back to the race;
	/// each panel is let finish its slide before the next tap.</summary>
	static void controls(string method)
	{
		Play.run("click Options", "wait 0.1", "click CONTROLS", "wait 0.1", "click " + method, "click BACK", "wait 0.1", "click BACK", "wait 0.5");
	}

	[Fact]
	public void job13_timeRaceCountsDownPassesCheckpointsInOrderAndGivesTheCup()
	{
		newGame();
		EigRaceEngine e = toTrack(0);
		Assert.True(Play.shows("Gold Prize for 80 seconds, Silver for 90 seconds, Bronze for 100 seconds") && Play.shows("There is no record time yet"));
		Play.run("click START RACE!");
		Assert.True(label("3"));
		Play.run("wait 1");
		Assert.True(label("2"));
		Play.run("wait 1");
		Assert.True(label("1") && !e.isRaceStarted());
		Play.run("wait 1");
		Assert.True(label("GO!") && e.isRaceStarted());
		// Which one is active while driving: checkpoint index, 3 for the finish, -1 for none.
		List<int> order = new List<int>();
		Play.run("axis Vertical 1");
		for (int i = 0; i < 300 && !e.isRaceFinished(); i++)
		{
			// FindIndex gives -1 when no checkpoint is active, and then the finish is tried.
			int a = Array.FindIndex(e.checkpointsArray, c => c.GetComponentInChildren<EigCheckpoint>().isObjectActive());
			if (a < 0 && e.finish.GetComponentInChildren<EigFinish>().isObjectActive()) a = 3;
			// Only changes are added, so the list has each stage once however many samples it
			// lasted.
			if (order.Count == 0 || order[order.Count - 1] != a) order.Add(a);
			Play.run("wait 0.2");
		}
		Play.run("axis Vertical 0", "wait 0.2");
		// The checkpoints are active one at a time in order, then the finish, then nothing once it
		// is crossed.
		Assert.Equal(new[] { 0, 1, 2, 3, -1 }, order);
		float t = e.getRaceTime();
		// The upper bound is track 0's gold limit shown above, so the result must be gold.
		Assert.InRange(t, 10, 80);
		Assert.True(Play.shows("Gold Prize! You get 200 S\n\nYour time: " + t.ToString("0.00") + " seconds\nYour best time: " + t.ToString("0.00")));
		Assert.True(Play.shows("START RACE!"));
		Assert.Equal(1, PlayerPrefs.GetInt("TRACK_PRIZE0"));
		Assert.Equal(t, PlayerPrefs.GetFloat("TRACK_BESTTIME0"));
		// The same total must be held by the game manager and saved under MONEY.
		Assert.Equal(500, Play.gm.getCurrentMoney());
		Assert.Equal(500, PlayerPrefs.GetFloat("MONEY"));
		GameObject prize = GameObject.Find("Prize");
		Assert.Equal("Camera", prize.transform.parent.name);
		Assert.Equal("gold", prize.transform.Find("prize_cup").renderer.material.name);
		Play.run("click END RACE", "wait 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void job14_raceOptionsPauseResumeReturnToRoadRestartControlsEndAndCamera()
	{
		newGame();
		EigRaceEngine e = toTrack(0);
		SmoothFollow cam = GameObject.Find("Camera").GetComponent<SmoothFollow>();
		Play.run("click START RACE!", "wait 3.5", "axis Vertical 1", "wait 8", "axis Vertical 0", "press U");
		float t = e.getRaceTime();
		Play.run("wait 1");
		// While the options are open, time is stopped and the race clock is frozen at the value
		// read before the wait.
		Assert.True(Play.shows("RETURN TO ROAD") && Time.timeScale == 0 && e.getRaceTime() == t);
		Play.run("click BACK", "wait 1");
		Assert.True(!Play.shows("RETURN TO ROAD") && e.getRaceTime() > t);
		// OUYA U held: the options come in once and stay.
		Play.run("ouya hold U", "wait 1", "ouya release U");
		// A BACK label at a non-negative x means the panel is on screen after the whole hold.
		Assert.True(EngineHost.drawn.Exists(d => d.text == "BACK" && d.rect.x >= 0));
		Play.run("click BACK", "wait 1");
		// A crash: the car lies on its side further on.
		car.position = new Vector3(5, 0.5f, car.position.z + 20);
		car.rotation = Quaternion.Euler(0, 40, 90);
		// The car was placed on its side, off centre and further along. RETURN TO ROAD must set it
		// upright on the road's centre line, facing +z.
		Play.run("press U", "click RETURN TO ROAD");
		Assert.InRange(car.position.z, 94, 100);
		Assert.InRange(car.position.x, -1, 1);
		Assert.True(car.up.y > 0.99f && car.forward.z > 0.99f);
		Play.run("ouya U", "click CONTROLS", "click STEERING WHEEL", "slider 8", "click BACK");
		Assert.Equal(SteeringMethod.STEERING_WHEEL, Play.gm.getSteeringMethod());
		Assert.Equal((int)SteeringMethod.STEERING_WHEEL, PlayerPrefs.GetInt("CURRENT_CONTROL_ID"));
		// The slider value 8 is stored as 0.8, compared to 3 decimal places.
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("SENSITIVITY" + (int)SteeringMethod.STEERING_WHEEL), 3);
		Assert.True(Play.shows("RESTART RACE"));
		// Pressing menu closes the options and resumes time, and pressing it again opens them.
		Play.run("press menu");
		Assert.True(!Play.shows("RESTART RACE") && Time.timeScale == 1);
		Play.run("press menu", "click RESTART RACE");
		// A restart resets the clock and the car's position and starts the countdown again.
		Assert.True(label("3") && e.getRaceTime() == 0 && car.position.z < 1);
		Play.run("wait 3");
		// The camera distance goes from 5 to 10 with Y, and ouya Y switches to the inside camera.
		// After that, RB gives 6.
		Assert.Equal(5f, cam.distance);
		Play.run("press Y");
		Assert.Equal(10f, cam.distance);
		Play.run("ouya Y");
		Assert.True(cam.insideCamera);
		Play.run("ouya RB");
		Assert.Equal(6f, cam.distance);
		Play.run("press U", "click END RACE", "wait 1");
		// Ending mid-race expects level 1, while the finished race in job13 led to level 2.
		Assert.Equal(1, Application.loadedLevel);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void job26_keyboardPadTouchModesDragWheelAndCrosshairDrive()
	{
		newGame();
		EigRaceEngine e = toTrack(0);
		Play.run("click START RACE!", "wait 3.5", "axis Vertical 1", "wait 2", "axis Horizontal 1", "wait 0.5", "axis Horizontal 0");
		Assert.True(car.position.z > 10 && yaw > 5);
		Play.run("axis Vertical 0", "hold space", "wait 1");
		Assert.True(e.getPlayerSpeed() < 1);
		Play.run("release space", "ouya hold R1", "wait 1", "ouya release R1");
		Assert.True(e.getPlayerSpeed() > 3);
		Play.run("ouya hold L1", "wait 2", "ouya release L1");
		// A negative local forward velocity means L1 drove the car backwards.
		Assert.True(car.InverseTransformDirection(car.GetComponent<Rigidbody>().velocity).z < -1);
		Play.run("stick L2_Y -1", "wait 2");
		Assert.True(car.InverseTransformDirection(car.GetComponent<Rigidbody>().velocity).z > 3);
		float y = yaw;
		Play.run("stick L1_X -1", "wait 0.5", "stick L1_X 0", "stick L2_Y 0");
		// The left stick pushed left must turn the car left by more than 5 degrees.
		Assert.True(yaw < y - 5);
		// The crosshair shows with the options; the left stick moves it up onto BACK, O presses it.
		Play.run("press U", "stick LS_Y -1", "stick LS_Y -1", "stick LS_Y 0", "ouya O");
		Assert.True(!Play.shows("RETURN TO ROAD") && Time.timeScale == 1);

		// A touch device: gas pedal at (1180,650), arrows at (160,640) and (420,640), the wheel around (256,612).
		newGame(true);
		// Buys the machine gun and fits it in tuning before the race.
		Play.run("click SHOP", "click WEAPONS", "click BUY", "press Escape", "click TUNING", "click CHANGE", "click MACHINE GUN", "press Escape");
		Play.gm.storeRacePrize(0, 1); Play.gm.storeRacePrize(1, 1); Play.gm.storeRacePrize(2, 2); Play.gm.storeRacePrize(3, 3);
		e = toTrack(11);
		Assert.IsType<SteeringWheelDrag>(e.steeringWheel);
		Play.run("click START RACE!", "wait 3.5");
		// The shoot button is hit-tested where it is drawn, clear of the gas pedal.
		Rect shoot = EngineHost.drawn.Find(d => d.text == "SHOOT").rect;
		Play.run("touch " + (int)shoot.center.x + " " + (int)shoot.center.y, "wait 0.5");
		// Holding SHOOT alone must fire and leave the car standing, since the gas pedal is not
		// touched.
		Assert.True(e.steeringWheel.isShooting() && e.getPlayerSpeed() < 0.1f);
		Play.run("touch up", "touch 1180 650 160 640", "wait 1");
		Assert.True(car.position.z > 2 && yaw < -5, "ARROWS");
		// Each entry is a method name and then two steps that should steer right while the gas is
		// held or the tilt drives.
		string[][] modes = { new[] { "STEERING WHEEL", "touch 1180 650 256 500", "touch 1180 650 356 512" },
			new[] { "G-SENSOR", "accel 0.3 0 0", "touch 1180 650" }, new[] { "TILT!", "accel 0.3 0 -0.3", "touch up" } };
		foreach (string[] m in modes)
		{
			// Every mode starts from released input and a car put back on the road, so the yaw
			// check is not helped by the turn before it.
			Play.run("touch up", "accel 0 0 0", "click Options", "wait 0.1", "click RETURN TO ROAD", "wait 0.5");
			controls(m[0]);
			Play.run(m[1], m[2], "wait 1.5");
			Assert.True(yaw > 5 && car.position.z > 2, m[0]);
		}
		// The dragged wheel turns back to the middle once let go.
		Play.run("accel 0 0 0", "touch up");
		controls("STEERING WHEEL");
		Play.run("touch 256 500", "touch 356 512");
		// Dragging from (256,500) to (356,512) must turn the wheel past 0.5.
		Assert.True(e.steeringWheel.getWheelAngle() > 0.5f);
		Play.run("touch up", "wait 1");
		Assert.InRange(e.steeringWheel.getWheelAngle(), -0.05f, 0.05f);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void job27_singleRaceResultAndNewTitleGoToNobodySignedInWithoutError()
	{
		newGame();
		EigRaceEngine e = toTrack(12);
		Play.run("click START RACE!", "wait 3.5");
		driveToFinish(e);
		Assert.True(Play.shows("Gold Prize! You get 200 S") && Play.shows("GO BACK") && !Play.shows("START RACE!"));
		Play.run("click GO BACK", "wait 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.True(Play.shows("Now you will be called:"));
		// With nobody signed in, connecting reports false, and no error is logged.
		Assert.False(Play.gm.connectToOpenFeint());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void prizeTiersEndAtTheirLimitsInclusive()
	{
		TimedRace r = timedRace();
		// Each limit is tried exactly and 0.01 past it. Prize codes are 1 gold, 2 silver, 3 bronze
		// and 0 none, so 90 pays silver's 100 but 90.01 pays bronze's 50.
		float[] times = { 80, 80.01f, 90, 90.01f, 100, 100.01f };
		float[] pay = { 200, 100, 100, 50, 50, 0 };
		string[] info = { "Gold Prize! You get 200 S", "Silver Prize! You get 100 S", "Silver Prize! You get 100 S", "Bronze Prize! You get 50 S", "Bronze Prize! You get 50 S", "" };
		for (int i = 0; i < times.Length; i++)
		{
			float money = Play.gm.getCurrentMoney();
			// A new track id per time makes each result the first on its track, so an earlier
			// better cup cannot hide the one expected here.
			r.trackId = 20 + i;
			r.finishIn(times[i]);
			Assert.Equal(money + pay[i], Play.gm.getCurrentMoney());
			Assert.Equal(info[i], r.getPrizeInfo());
			Assert.Equal(new[] { 1, 2, 2, 3, 3, 0 }[i], PlayerPrefs.GetInt("TRACK_PRIZE" + (20 + i)));
		}
		Assert.True(r.isRaceFinished());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void aWorseTimeKeepsTheBestTimeAndALowerCupKeepsTheBetterOne()
	{
		TimedRace r = timedRace();
		// 95 earns bronze (3), and 75 then sets the best time and gold.
		r.finishIn(95);
		Assert.Equal(3, PlayerPrefs.GetInt("TRACK_PRIZE0"));
		r.finishIn(75);
		Assert.Equal(75f, PlayerPrefs.GetFloat("TRACK_BESTTIME0"));
		Assert.Equal(1, PlayerPrefs.GetInt("TRACK_PRIZE0"));
		// The slower 85, a silver time, must change neither the best time nor the gold cup.
		r.finishIn(85);
		Assert.Equal(75f, PlayerPrefs.GetFloat("TRACK_BESTTIME0"));
		Assert.Equal(75f, r.getBestPlayerTime());
		Assert.Equal(1, PlayerPrefs.GetInt("TRACK_PRIZE0"));
		Assert.Empty(EngineHost.errors);
	}
}
