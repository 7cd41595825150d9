/*
 * Plays the mission levels reached from the map, by scripted input or by calling the mission
 * engines directly, and checks counts, records, prizes and money paid. Each test starts with open,
 * which resets the game with the cheapest car, optionally seeds saved values and enters a location
 * by id. The race objects are then found again through the engine and car properties. Results come
 * from drawn text and from TRACK_PRIZE and TRACK_BESTTIME keys suffixed with the location id,
 * where 1 goes with a gold message, 2 silver and 3 bronze.
 */
using System;
using System.Collections;
using UnityEngine;
using Xunit;

public class MissionTests
{
	/// <summary>
	/// Looked up on every access, since each start or reload of a level replaces these objects.
	/// </summary>
	static GameObject engine { get { return GameObject.Find("__RaceEngine"); } }
	static GameObject car { get { return GameObject.FindWithTag("Player"); } }

	/// <summary>A new game with the cheapest car (and the machine gun), on the map location's start info.</summary>
	static void open(int levelId, bool gun = false, Action saved = null)
	{
		Play.newGame(gun);
		// Runs after the new game's reset and before the location loads, so seeded PlayerPrefs are
		// already there when the level reads them.
		if (saved != null) saved();
		Play.toLocation(levelId);
	}

	/// <summary>Throttle for gas seconds, then brake (or throttle, when reversing) for brake seconds, then let go.</summary>
	static void drive(float gas, float brake, int dir = 1)
	{
		// With dir -1 the car reverses for gas seconds and the opposite axis brakes; the last
		// second lets it settle. For example, drive(3, 1) holds throttle 3 s, brakes 1 s, then
		// waits 1 s.
		Play.run("axis Vertical " + dir, "wait " + gas, "axis Vertical " + -dir, "wait " + brake, "axis Vertical 0", "wait 1");
	}

	[Fact]
	public void job16_jumpOverCarsGrowsTheRowAfterALandingAndAFailKeepsIt()
	{
		open(3);
		Assert.True(Play.shows("Let's start with 5 cars to jump over."));
		Play.run("click START RACE!", "wait 3.5", "axis Vertical 1", "wait 12");
		Assert.True(Play.shows("You already jumped over 5 cars.\nNow you need to jump over 6 cars."));
		// The record key stores the number of cars jumped, here 5.
		Assert.Equal(5, PlayerPrefs.GetFloat("TRACK_BESTTIME3"));
		// Too slow off the deck: the car comes down on the row.
		Play.run("axis Vertical 0", "click START RACE!", "wait 3.5", "axis Vertical 1", "wait 3.7", "axis Vertical 0", "wait 12");
		Assert.True(Play.shows("That wasn't a good jump actually"));
		// The failed jump keeps the row at 6 cars instead of growing it.
		Assert.Equal(6, GameObject.FindGameObjectsWithTag("Opponent").Length);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void jumpCountsGivePrizesOnlyAtTheirCountAndTheRecordKeepsTheBest()
	{
		// A record of 8 cars saved by an earlier game.
		open(3, false, () => PlayerPrefs.SetFloat("TRACK_BESTTIME3", 8));
		JumpVehiclesRaceEngine e = engine.GetComponent<JumpVehiclesRaceEngine>();
		int[] prizes = new int[11];
		for (int cars = 5; cars <= 10; cars++)
		{
			Play.run("click START RACE!", "wait 3.5");
			if (cars == 6)
			{
				// A failed jump at 6 restarts the round with the row unchanged, so the count check
				// still sees 6.
				e.setJumpFailed();
				Play.run("wait 1", "click START RACE!", "wait 3.5");
			}
			Assert.Equal(cars, e.getCurrentCarsNumber());
			e.setJumpSuccess();
			Play.run("wait 3.5");
			prizes[cars] = PlayerPrefs.GetInt("TRACK_PRIZE3");
			Assert.Equal(Math.Max(8, cars), PlayerPrefs.GetFloat("TRACK_BESTTIME3"));
		}
		// 5 and 6 cars give nothing, 7 to 9 bronze and 10 silver. Money rises only by 50 and 100,
		// so each prize pays once, at the count that first reaches it.
		Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0, 3, 3, 3, 2 }, prizes);
		Assert.Equal(300 + 50 + 100, Play.gm.getCurrentMoney());
		Assert.True(Play.shows("Silver Prize! You get 100 S"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void job17_collectingAllBagsEndsTheMissionAndTheTimeGivesTheCup()
	{
		open(4);
		Play.run("click START RACE!", "wait 3.5", "axis Vertical 1", "wait 7");
		Assert.True(Play.shows("Trash bags 2 of 5"));
		Play.run("wait 7");
		Assert.True(Play.shows("Gold Prize! You get 200 S"));
		Assert.Equal(1, PlayerPrefs.GetInt("TRACK_PRIZE4"));
		// The time earns gold: 200 on top of the 300 left after buying the car.
		Assert.Equal(500, Play.gm.getCurrentMoney());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void collectAllCountsOnlyTheItemsKept()
	{
		open(4);
		EigMision1Engine m = engine.GetComponent<EigMision1Engine>();
		m.numOfItemsToCollect = -1;
		m.initialItemsNumber = 3;
		Play.run("click START RACE!", "wait 3.5");
		// Starting the race resets the goal from initialItemsNumber, overwriting the -1.
		Assert.Equal(3, m.numOfItemsToCollect);
		m.collectItem();
		m.collectItem();
		Assert.False(engine.GetComponent<EigRaceEngine>().isRaceFinished() || Play.shows("Prize"));
		// Only the third collected item finishes the race and brings the gold message.
		m.collectItem();
		Play.run("wait 3");
		Assert.True(Play.shows("Gold Prize! You get 200 S"));
	}

	[Fact]
	public void job18_taxiPaysEachRideInTimeAndCostsALateOneAndDeliveriesGiveTheCup()
	{
		open(5);
		Play.run("click START RACE!", "wait 3.5");
		// Passengers at 40, 100, 160, 220; the first two go to 70, the last two to 190.
		drive(3, 1);
		Assert.True(Play.shows("She is asking you to take her to some near place within 30 seconds."));
		Play.run("click GO!");
		// The destination sign is visible only while a passenger is on board.
		Func<bool> signShown = () => GameObject.Find("Destination0").transform.Find("tablica1").renderer.enabled;
		Assert.True(signShown());
		drive(3, 1.3f);
		Assert.True(Play.shows("GREAT JOB, YOU HAVE EARNED 100 DOLLARS!"));
		Assert.False(signShown());
		Play.run("click DO NEXT JOB");
		drive(3, 1.3f);
		Assert.True(Play.shows("He is asking you to take him to some near place within 30 seconds."));
		Play.run("click GO!");
		drive(5.4f, 0.55f, -1);
		Assert.True(Play.shows("GREAT JOB, YOU HAVE EARNED 100 DOLLARS!"));
		Play.run("click DO NEXT JOB");
		drive(6.2f, 1.7f);
		// Waiting 31 s passes the 30-second limit, so the ride costs 30 and the second
		// destination's sign goes out.
		Play.run("click GO!", "wait 31");
		Assert.True(Play.shows("YOU WILL PAY 30 DOLLARS FOR THAT!"));
		Assert.False(GameObject.Find("Destination1").transform.Find("tablica1").renderer.enabled);
		Play.run("click TRY NEXT JOB");
		drive(4.7f, 1.7f);
		Play.run("click GO!");
		drive(5.4f, 0.55f, -1);
		Play.run("wait 2");
		Assert.True(Play.shows("GREAT JOB, YOU HAVE EARNED 150 DOLLARS!\n\nThere are no more people in this area"));
		// 300 after the car, plus 100 and 100, minus 30 for the late ride, plus 150; three
		// deliveries give silver.
		Assert.Equal(300 + 100 + 100 - 30 + 150, Play.gm.getCurrentMoney());
		Assert.Equal(2, PlayerPrefs.GetInt("TRACK_PRIZE5"));
		Play.run("click END RACE", "wait 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void aPassengerOnBoardIsNotOfferedAgainAtTheStop()
	{
		open(5);
		Play.run("click START RACE!", "wait 3.5");
		drive(3, 1);
		Play.run("click GO!");
		// Out of the stop backwards, then slowly back in to a stop.
		drive(1.5f, 1, -1);
		drive(2, 1);
		Assert.False(Play.shows("asking you"));
		drive(2.5f, 1.3f);
		Assert.True(Play.shows("GREAT JOB, YOU HAVE EARNED 100 DOLLARS!"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void taxiDeliveriesGiveBronzeSilverGoldAndTheLastDialogAlwaysShows()
	{
		open(5);
		Play.run("click START RACE!", "wait 3.5");
		EigMision2Engine m = engine.GetComponent<EigMision2Engine>();
		EigRaceGUIMision2 gui = engine.GetComponent<EigRaceGUIMision2>();
		// Destroying items 1 to 3 leaves item 0 alone, so each delivery of it ends the area.
		for (int i = 1; i < 4; i++) UnityEngine.Object.Destroy(m.taxiDeliveringItems[i]);
		Play.run("wait 0.1");
		int[] prizes = new int[6];
		for (int n = 1; n <= 5; n++)
		{
			gui.handleObjectDelivered(m.taxiDeliveringItems[0], 10);
			Play.run("wait 3");
			Assert.True(Play.shows("There are no more people in this area"));
			prizes[n] = PlayerPrefs.GetInt("TRACK_PRIZE5");
		}
		// Stored prize after n deliveries: none for 1, bronze for 2, silver for 3, gold for 4 and
		// 5; a later failed delivery keeps gold.
		Assert.Equal(new[] { 0, 0, 3, 2, 1, 1 }, prizes);
		gui.handleDeliveringFailed(10);
		Play.run("wait 3");
		Assert.Equal(1, PlayerPrefs.GetInt("TRACK_PRIZE5"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void job19_longJumpMeasuresFromTheStartPointAndTheDistanceGivesTheCup()
	{
		open(6);
		Play.run("click START!", "wait 3.5", "axis Vertical 1", "wait 19");
		float d = PlayerPrefs.GetFloat("TRACK_BESTTIME6");
		// The record key holds the jump distance, which full throttle must put between 100 and
		// 120; the message prints it with four decimals, so the expected text is built from the
		// stored value.
		Assert.InRange(d, 100, 120);
		Assert.True(Play.shows("Last Jump: " + d.ToString("0.0000") + " meters!") && Play.shows("Gold Prize! You get 200 S"));
		Assert.Equal(1, PlayerPrefs.GetInt("TRACK_PRIZE6"));
		Assert.Equal(500, Play.gm.getCurrentMoney());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void jumpDistancesGiveGoldSilverBronzeAndTheBestStays()
	{
		open(6);
		EigMision3Engine e = engine.GetComponent<EigMision3Engine>();
		float[] jumps = { 70, 85, 95, 100, 90 };
		int[] prizes = new int[jumps.Length];
		for (int i = 0; i < jumps.Length; i++)
		{
			Play.run("click START!", "wait 3.5");
			e.setJumpResult(jumps[i]);
			Play.run("wait 4");
			prizes[i] = PlayerPrefs.GetInt("TRACK_PRIZE6");
		}
		// 70 gives nothing, 85 bronze (50), 95 silver (100), 100 gold (200); the later 90 pays
		// another 100, yet the stored prize stays gold and the record stays 100.
		Assert.Equal(new[] { 0, 3, 2, 1, 1 }, prizes);
		Assert.Equal(100, PlayerPrefs.GetFloat("TRACK_BESTTIME6"));
		Assert.Equal(300 + 50 + 100 + 200 + 100, Play.gm.getCurrentMoney());
		Assert.Empty(EngineHost.errors);
	}

	/// <summary>The points the mission map draws: each active item is a 2x2 white block of its texture.</summary>
	static int mapPoints()
	{
		// Reads the private tempTexture by reflection and counts its non-transparent pixels;
		// dividing by 4 gives the item count while no blocks overlap, so six items make 24 pixels.
		CollectableMap m = (CollectableMap)UnityEngine.Object.FindObjectOfType(typeof(CollectableMap));
		Texture2D t = (Texture2D)typeof(CollectableMap).GetField("tempTexture", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m);
		return Array.FindAll(t.GetPixels32(), c => c.a > 0).Length / 4;
	}

	[Fact]
	public void job20_zombiesComeAndDieRammedOrShotTheMapShowsTheRestAndAllEndTheHunt()
	{
		open(7, true);
		EigZombieAI1[] zombies = engine.GetComponentsInChildren<EigZombieAI1>();
		Play.run("click START!", "wait 3.5");
		Assert.Equal(6, mapPoints());
		float z0 = zombies[0].transform.position.z;
		Play.run("wait 1");
		// Zombies move toward lower z once the race starts.
		Assert.True(zombies[0].transform.position.z < z0 - 1);
		// The first one rammed, then the gun.
		Play.run("axis Vertical 1");
		// Polls for up to 5 s for the first kill by ramming; the rammed zombie is left at energy
		// 1.
		for (int i = 0; i < 50 && !Play.shows("Killed zombies: 1/6"); i++) Play.run("wait 0.1");
		Assert.Equal(1, zombies[0].getCurrentEnergy());
		Assert.Equal(5, mapPoints());
		Play.run("button Jump down");
		// Holds Jump for the gun and polls for up to 20 s for a prize message; afterwards all
		// zombies must be destroyed and the map empty.
		for (int i = 0; i < 100 && !Play.shows("Prize!"); i++) Play.run("wait 0.2");
		Play.run("button Jump up", "axis Vertical 0");
		Assert.True(Play.shows("Gold Prize! You get 200 S"));
		Assert.Equal(1, PlayerPrefs.GetInt("TRACK_PRIZE7"));
		Assert.Contains(zombies, z => z != zombies[0] && z.getCurrentEnergy() <= 0);
		Assert.All(zombies, z => Assert.True(z.isDestroyed()));
		Assert.Equal(0, mapPoints());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void eachKillCountsOnceAndZombiesDieAgainAfterARestart()
	{
		open(7, true);
		EigMision4Engine e = engine.GetComponent<EigMision4Engine>();
		EigZombieAI1 z = engine.GetComponentInChildren<EigZombieAI1>();
		// The Hit argument list carries a hit, a direction and a force of 100.
		ArrayList shot = new ArrayList { new RaycastHit(), Vector3.forward, 100f };
		Play.run("click START!", "wait 3.5");
		z.SendMessage("Hit", shot);
		z.SendMessage("Hit", shot);
		Assert.True(z.isDestroyed());
		// The second hit lands on a destroyed zombie and does not count again.
		Assert.Equal(1, e.numOfCollectedItems);
		Play.run("wait 0.5");
		// initMission revives the zombie and resets the count, so one hit kills it and counts once
		// more.
		e.initMission();
		Assert.False(z.isDestroyed());
		Assert.Equal(0, e.numOfCollectedItems);
		z.SendMessage("Hit", shot);
		Assert.True(z.isDestroyed());
		Assert.Equal(1, e.numOfCollectedItems);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void job21_shootingRangeCountsKnockedBoardsAndDestroyedMarkedCars()
	{
		open(8, true);
		Play.run("click START RACE!", "wait 3.5", "button Jump down");
		drive(9, 1.7f);
		Play.run("wait 10");
		Assert.True(Play.shows("Targets 4 of 5"));
		// Each of the first three boards must end pitched to about -90 degrees, within 15;
		// DeltaAngle maps eulerAngles into -180 to 180.
		for (int i = 0; i < 3; i++) Assert.InRange(Mathf.DeltaAngle(0, GameObject.Find("Board" + i).transform.eulerAngles.x), -105, -75);
		// Into the right lane, past the first car's wreck, facing the second one.
		Play.run("axis Vertical 1", "wait 1.5", "axis Horizontal 1", "wait 0.6", "axis Horizontal -1", "wait 0.6", "axis Horizontal 0");
		drive(1, 1.5f);
		Play.run("wait 4");
		Assert.True(Play.shows("Gold Prize! You get 200 S"));
		Assert.Equal(1, PlayerPrefs.GetInt("TRACK_PRIZE8"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void job25_monstersAndAGhostChaseTheCarTheGhostThrowsItAndBothDieRammedOrShot()
	{
		open(9, true);
		GameObject monster = GameObject.Find("Monster0"), ghost = GameObject.Find("Ghost");
		Play.run("click START RACE!", "wait 3.5");
		Vector3 m0 = monster.transform.position, g0 = ghost.transform.position;
		// Full throttle to the finish (at most 30 s); the car's greatest height on the way.
		Func<float> driveToFinish = () =>
		{
			float y = 0;
			Play.run("axis Vertical 1");
			// Polls every 0.5 s, at most 60 times, and keeps the highest y the car reaches.
			for (int i = 0; i < 60 && !engine.GetComponent<EigRaceEngine>().isRaceFinished(); i++)
			{
				Play.run("wait 0.5");
				y = Math.Max(y, car.transform.position.y);
			}
			return y;
		};
		float top = driveToFinish();
		// Both came toward the start line (from z 60 and 260) during the countdown; the ghost glides.
		Assert.True(m0.z < 59 && g0.z < 255 && g0.z > 100);
		Assert.True(top > 10, "thrown up to " + top);
		EigSimpleMonsterAI rammed = monster.GetComponent<EigSimpleMonsterAI>();
		// The rammed monster ends destroyed at energy 1 and untagged, and the ghost must have
		// thrown the car above 10.
		Assert.True(rammed.isDestroyed() && rammed.getCurrentEnergy() == 1 && monster.tag == "Untagged");
		Assert.True(Play.shows("Gold Prize! You get 200 S"));
		// Again from the map, stopping short and shooting: the first monster and then the ghost die by the gun.
		Play.run("axis Vertical 0", "click END RACE", "wait 1");
		Play.toLocation(9);
		EigSimpleMonsterAI shotMonster = GameObject.Find("Monster0").GetComponent<EigSimpleMonsterAI>();
		ghost = GameObject.Find("Ghost");
		Play.run("click START RACE!", "wait 3.5", "button Jump down");
		drive(2, 0.8f);
		Play.run("wait 15");
		// Stopping short and shooting must kill the monster by the gun and leave the ghost
		// destroyed and untagged.
		Assert.True(shotMonster.isDestroyed() && shotMonster.getCurrentEnergy() <= 0);
		Assert.True(ghost.GetComponent<EigSimpleGhostAI>().isDestroyed() && ghost.tag == "Untagged");
		// The shot ghost has left the road: driving on, nothing throws the car and the race ends.
		Play.run("button Jump up");
		top = driveToFinish();
		// With the ghost gone from the road, the car must stay below 5 all the way to the finish.
		Assert.True(top < 5, "thrown up to " + top);
		Assert.True(Play.shows("Prize! You get"));
		Assert.Empty(EngineHost.errors);
	}
}
