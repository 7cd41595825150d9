/*
 * Drives the map level through scripted input commands and checks cups, locks, location dialogs
 * and level loads, along with the prize and title rules behind them. The helpers find a map
 * location by its title among objects tagged MapObject. They turn its world position into a tap or
 * a crosshair aim, and read its cup renderer and lock child. Each test starts a level with
 * Play.start, then alternates Play.run command lists with assertions on drawn text, loaded level
 * indices and stored prizes. Most tests end by checking that the engine logged no errors.
 */
using System;
using UnityEngine;
using Xunit;

public class MapTests
{
	/// <summary>
	/// Commands that lead from a first start of the menu level to the map: accept the news, buy the
	/// first car, leave the shop, then GO and a one-second wait for the load. job12 runs only the
	/// first four, so it can store prizes before pressing GO itself.
	/// </summary>
	static readonly string[] toMap = { "click OK let's start the game!", "click SHOP", "click BUY", "press Escape", "click GO", "wait 1" };

	static EigMapLocation loc(string title)
	{
		// Searches every MapObject for an exact levelTitle match; with no match Array.Find yields
		// null and the chained call throws, failing the test.
		return Array.Find(GameObject.FindGameObjectsWithTag("MapObject"), g => g.GetComponent<EigMapLocation>().levelTitle == title).GetComponent<EigMapLocation>();
	}

	static void tap(string title)
	{
		// WorldToScreenPoint counts y from the bottom of the screen, while tap coordinates count
		// from the top, so y is flipped; both values are truncated to whole pixels.
		Vector3 p = Camera.main.WorldToScreenPoint(loc(title).transform.position);
		Play.run("tap " + (int)p.x + " " + (int)(Screen.height - p.y));
	}

	/// <summary>Moves the OUYA crosshair with the left stick until its centre is over the screen point (y up).</summary>
	static void aim(Vector3 p)
	{
		// At most 60 corrections, each reading the crosshair's drawn rectangle afresh and pushing
		// the stick in proportion to the remaining offset, so the steps shrink near the target;
		// for example, dx of 30 gives a stick value of 0.5.
		for (int i = 0; i < 60; i++)
		{
			Rect r = EngineHost.drawn.Find(d => d.text == "CROSSHAIR").rect;
			// dy turns the target's y-up screen point into the top-down coordinates of the drawn
			// rectangle before subtracting.
			float dx = p.x - r.center.x, dy = Screen.height - p.y - r.center.y;
			// Within 15 px on both axes counts as over the target.
			if (Math.Abs(dx) < 15 && Math.Abs(dy) < 15) break;
			Play.run("stick LS_X " + stick(dx), "stick LS_Y " + stick(dy));
		}
		// Both axes return to rest so the crosshair stops, whether the loop converged or ran out
		// of steps.
		Play.run("stick LS_X 0", "stick LS_Y 0");
	}

	// Two frames per step (LS_X, then LS_Y), 30 px a frame at full tilt.
	static string stick(float d) { return Mathf.Clamp(d / 60, -1, 1).ToString(System.Globalization.CultureInfo.InvariantCulture); }

	/// <summary>
	/// The cup is the location's prize_cup child; tests read whether its renderer is enabled and
	/// which material it shows.
	/// </summary>
	static Renderer cup(string title) { return loc(title).transform.Find("prize_cup").renderer; }
	/// <summary>
	/// Only looks for a spawned Locked(Clone) child, separate from isLocked, so a test can tell a
	/// logical lock from a drawn one.
	/// </summary>
	static bool lockShown(string title) { return loc(title).transform.Find("Locked(Clone)") != null; }

	/// <summary>
	/// Holds full throttle in TIME RACE for 30 seconds and returns to the map, level 2. The test
	/// expects a gold cup there, no cup at the unraced CITY RACE, and CHAMPIONS' ROAD both locked
	/// and drawing its lock. Taps then check the lock dialog's cup requirement, level 4 for CITY
	/// RACE and level 1 for the parking lot.
	/// </summary>
	[Fact]
	public void job11_mapShowsCupsAndLocksAndLoadsTheChosenTrack()
	{
		Play.start(1);
		Play.run(toMap);
		tap("TIME RACE");
		Play.run("click START THIS RACE!", "wait 1", "click START RACE!", "axis Vertical 1", "wait 30", "axis Vertical 0", "click END RACE", "wait 1", "click BACK", "wait 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.True(cup("TIME RACE").enabled);
		Assert.Equal("gold", cup("TIME RACE").material.name);
		Assert.False(cup("CITY RACE").enabled);
		Assert.True(loc("CHAMPIONS' ROAD").isLocked() && lockShown("CHAMPIONS' ROAD"));
		Assert.False(loc("TIME RACE").isLocked() || lockShown("TIME RACE"));
		tap("CHAMPIONS' ROAD");
		Assert.True(Play.shows("THIS LOCATION IS LOCKED") && Play.shows("2 GOLD CUPS\n1 SILVER CUPS\n1 BRONZE CUPS"));
		Play.run("click GO BACK", "wait 1");
		tap("CITY RACE");
		Assert.True(Play.shows("CITY RACE\n\nRace three local drivers"));
		Play.run("click START THIS RACE!", "wait 1");
		Assert.Equal(4, Application.loadedLevel);
		Play.run("click END RACE", "wait 1");
		tap("PARKING LOT");
		Play.run("click GO TO PARKING LOT", "wait 1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void job12_mapCongratulatesPansAndTakesTheCrosshairPress()
	{
		Play.start(1);
		Play.run(toMap[0], toMap[1], toMap[2], toMap[3]);
		// Gold on tracks 0 to 14 before GO must bring up the PAPER BOY title message; a gold on
		// track 15 later brings the all-cups message in its place.
		for (int i = 0; i < 15; i++) Play.gm.storeRacePrize(i, 1);
		Play.run("click GO", "wait 1");
		Assert.True(Play.shows("Now you will be called:\n\nPAPER BOY"));
		Play.run("click BACK", "wait 1", "click RETURN TO PARKING LOT", "wait 1");
		Assert.Equal(1, Application.loadedLevel);
		Play.gm.storeRacePrize(15, 1);
		Play.run("click GO", "wait 1");
		Assert.True(Play.shows("You collected all golden cups!") && !Play.shows("Now you will be called"));
		Play.run("click BACK", "wait 1");
		// Holding the left stick for a second must pan the camera by more than one unit along x.
		float x = Camera.main.transform.position.x;
		Play.run("stick LS_X 1", "wait 1");
		Assert.True(Camera.main.transform.position.x > x + 1);
		Play.run("stick LS_X 0");
		// Aims the crosshair at SHOOTING RANGE; pressing O there must open that location's dialog.
		aim(Camera.main.WorldToScreenPoint(loc("SHOOTING RANGE").transform.position));
		Play.run("ouya O");
		Assert.True(Play.shows("SHOOTING RANGE\n\nKnock down"));
		Assert.Empty(EngineHost.errors);
	}

	/// <summary>
	/// The waits add up to a timeline. At 2.5 s the camera is still and no caption shows. At 3.8 s
	/// the first caption is up and the camera has moved 1.5 to 2.5 units forward. The caption is
	/// still up at 6.0 s and gone at 6.2 s, and the second caption shows at 6.5 s. By 8 s a logo
	/// with a non-kinematic rigidbody is falling, and by 19 s the camera is at (0, 2, 5).
	/// </summary>
	[Fact]
	public void job28_introRunsThePathCaptionsAndLogoAndContinuesToTheMenu()
	{
		Play.start(0);
		Transform cam = Camera.main.transform;
		Assert.Equal(new Vector3(0, 2, -20), cam.position);
		Assert.Null(GameObject.Find("Logo"));
		Play.run("wait 2.5");
		Assert.Equal(new Vector3(0, 2, -20), cam.position);
		Assert.False(Play.shows("Even if the world were made of paper"));
		Play.run("wait 1.3");
		Assert.True(Play.shows("Even if the world were made of paper"));
		Assert.True(cam.position.x == 0 && cam.position.z > -18.5f && cam.position.z < -17.5f);
		Play.run("wait 2.2");
		Assert.True(Play.shows("Even if the world"));
		Play.run("wait 0.2");
		Assert.False(Play.shows("Even if the world"));
		Play.run("wait 0.3");
		Assert.True(Play.shows("Or cardboard or whatever..."));
		Assert.Null(GameObject.Find("Logo"));
		Play.run("wait 1.5");
		GameObject logo = GameObject.Find("Logo");
		Assert.True(logo.transform.position.y < 8 && !logo.rigidbody.isKinematic);
		Play.run("wait 11");
		Assert.True(Vector3.Distance(new Vector3(0, 2, 5), cam.position) < 0.05f);
		Assert.True(logo.transform.position.y < 1.5f);
		Play.run("ouya Y");
		Assert.Equal(1, Application.loadedLevel);
		// Each of a tap and the O, U and A buttons must skip a freshly started intro straight to
		// the menu level.
		foreach (string c in new[] { "tap 5 5", "ouya O", "ouya U", "ouya A" })
		{
			Play.start(0);
			Play.run(c);
			Assert.Equal(1, Application.loadedLevel);
		}
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void spareGoldCountsForSilverAndBronzeAndSpareSilverForBronze()
	{
		Play.start(1);
		GameManagerScript gm = Play.gm;
		// The lambda fixes the first argument at 11 and passes a gold, silver and bronze
		// requirement.
		Func<int, int, int, bool> unlocked = (g, s, b) => gm.isLocationUnlocked(11, g, s, b);
		for (int i = 0; i < 3; i++) gm.storeRacePrize(i, 1);
		// With three golds, a spare gold may stand in for a silver or bronze, so (2,1,0), (1,1,1)
		// and (0,0,3) pass, while any demand for four cups fails.
		Assert.True(unlocked(3, 0, 0) && unlocked(2, 1, 0) && unlocked(1, 1, 1) && unlocked(0, 0, 3));
		Assert.False(unlocked(4, 0, 0) || unlocked(2, 1, 1) || unlocked(0, 2, 2));
		gm.storeRacePrize(3, 2);
		gm.storeRacePrize(4, 3);
		// Now three golds, one silver and one bronze. (2,2,1) passes because the third gold covers
		// the second silver, and (0,0,5) uses all five as bronze. (2,3,0) fails because one silver
		// plus one spare gold make only two. (0,5,0) fails because a bronze never counts upward.
		Assert.True(unlocked(2, 2, 1) && unlocked(3, 1, 1) && unlocked(2, 1, 2) && unlocked(0, 0, 5));
		Assert.False(unlocked(2, 3, 0) || unlocked(3, 1, 2) || unlocked(0, 0, 6) || unlocked(0, 5, 0));
	}

	[Fact]
	public void titleFollowsFameAndChangesOnlyWhenFameCrossesALevel()
	{
		Play.start(1);
		GameManagerScript gm = Play.gm;
		Assert.Equal("GRIMMY ROOKIE", gm.getTitleForFame(0));
		Assert.Equal("GRIMMY ROOKIE", gm.getTitleForFame(2499));
		Assert.Equal("TUNED BEGINNER", gm.getTitleForFame(2500));
		Assert.Equal("HIGWAY ARISTOCRAT", gm.getTitleForFame(12000));
		Assert.Equal("MASTER OF MASTERS", gm.getTitleForFame(1e7f));
		// checkTitleChanged names a title only when fame has crossed a level since the last check,
		// then returns null until the next crossing; money alone does not move it.
		Assert.Null(gm.checkTitleChanged());
		gm.increaseMoney(1000);
		Assert.Null(gm.checkTitleChanged());
		// A silver on track 0 must lift fame to at least 2500, the TUNED BEGINNER level.
		gm.storeRacePrize(0, 2);
		Assert.Equal("TUNED BEGINNER", gm.checkTitleChanged());
		Assert.Null(gm.checkTitleChanged());
	}

	[Fact]
	public void aWonSingleRaceLocationIsClosedWithoutALockAndSaysSo()
	{
		Play.start(1);
		Play.run(toMap);
		Assert.False(loc("ONE SHOT RACE").isLocked());
		Play.run("click RETURN TO PARKING LOT", "wait 1");
		// A bronze on track 12 closes ONE SHOT RACE. It then reports locked but spawns no lock
		// child, shows a bronze cup, and its dialog says the cup is won without offering a start.
		Play.gm.storeRacePrize(12, 3);
		Play.run("click GO", "wait 1");
		Assert.True(loc("ONE SHOT RACE").isLocked() && !lockShown("ONE SHOT RACE"));
		Assert.Equal("bronze", cup("ONE SHOT RACE").material.name);
		tap("ONE SHOT RACE");
		Assert.True(Play.shows("THIS IS SINGLE RACE LOCATION\nYOU HAVE ALREADY WON THE CUP HERE") && !Play.shows("START THIS RACE!"));
	}
}
