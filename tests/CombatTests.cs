/*
 * Drives the game end to end through Play.run command strings (clicks, taps, key and axis input,
 * waits), then checks scene objects, on-screen text, saved PlayerPrefs and the money kept by
 * Play.gm. Each test starts with newGame, reaches a race with race(levelId), and ends by asserting
 * that EngineHost.errors stayed empty, so any exception a script throws during the run fails the
 * test. The helpers share state only through the running game: player, opponents and mines look
 * the scene up again on every read, so they always reflect the current race after a restart or
 * level change.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using Xunit;

public class CombatTests
{
	/// <summary>A new game with the buggy bought and, if asked, the machine gun mounted in tuning and one mine.</summary>
	static void newGame(bool gun, bool mine = false)
	{
		Play.newGame(gun);
		if (!mine) return;
		// The second BUY of the weapons list: the mines.
		Play.run("click SHOP", "click WEAPONS");
		// Index 1 picks the second drawn BUY label, so this relies on the weapons list drawing the
		// mines' button second; the tap goes to its centre, truncated to whole pixels.
		Rect r = EngineHost.drawn.FindAll(d => d.text == "BUY")[1].rect;
		Play.run("tap " + (int)r.center.x + " " + (int)r.center.y, "press Escape");
	}

	/// <summary>The map location's race, started: START RACE! and the countdown to GO.</summary>
	static OpponentsRaceEngine race(int levelId)
	{
		Play.toLocation(levelId);
		Play.run("click START RACE!", "wait 3");
		// The race engine is found by object name, so this only works after the countdown has
		// built the race scene.
		return GameObject.Find("__RaceEngine").GetComponent<OpponentsRaceEngine>();
	}

	static GenericCar player { get { return GameObject.FindWithTag("Player").GetComponent<GenericCar>(); } }
	static AICar[] opponents { get { return (AICar[])GameObject.FindObjectsOfType(typeof(AICar)); } }
	static int mines { get { return GameObject.FindObjectsOfType(typeof(MineExplosionScript)).Length; } }

	/// <summary>Throttle held, steering as a player does towards the lane at x for that long.</summary>
	static void drive(float x, float seconds)
	{
		Play.run("axis Vertical 1");
		// Steps of 0.1 s added as floats, so 12 seconds gives about 120 steering updates, each
		// followed by a 0.1 s wait.
		for (float t = 0; t < seconds; t += 0.1f)
		{
			Transform c = player.transform;
			// The lane offset times 0.1, capped at ±0.3, is the wanted heading; the gap to the
			// car's current forward.x is multiplied by 4 and capped at ±1. Example: car at x 0
			// facing straight, target 6: 0.6 caps to 0.3, (0.3 − 0) × 4 = 1.2, capped to 1, full
			// right; once forward.x reaches 0.3 the steering falls to 0.
			float s = Mathf.Clamp((Mathf.Clamp((x - c.position.x) * 0.1f, -0.3f, 0.3f) - c.forward.x) * 4, -1, 1);
			Play.run("axis Horizontal " + s.ToString(CultureInfo.InvariantCulture), "wait 0.1");
		}
		Play.run("axis Horizontal 0");
	}

	/// <summary>The race again from its start, as RESTART RACE prepares it, with a frame to clear the old cars.</summary>
	static void again(OpponentsRaceEngine e)
	{
		// Same order as the restart: reset to the pre-start state, then prepare the race; the 0.1
		// s wait lets a frame end so queued destroys of the old cars run.
		e.setBeforeStart();
		e.prepareRace();
		Play.run("wait 0.1");
	}

	static void driveToFinish(OpponentsRaceEngine e)
	{
		// At most 600 rounds of 0.2 s, about 120 s of game time, before giving up; the throttle is
		// released afterwards either way.
		for (int i = 0; i < 600 && !e.isRaceFinished(); i++) drive(0, 0.2f);
		Play.run("axis Vertical 0", "wait 0.2");
	}

	[Fact]
	public void job15_opponentsDriveTheRouteThePlaceIsShownAndPaidTheMapShownAndHeadToHeadTakesTheCar()
	{
		newGame(false);
		OpponentsRaceEngine e = race(1);
		AICar[] ai = opponents;
		Assert.Equal(3, ai.Length);
		// Every opponent has a non-zero car id, is within 0.1 of lane x = 6 and is ready to race.
		Assert.All(ai, a => Assert.True(a.GetComponent<CarItem>().id != 0 && Mathf.Abs(a.transform.position.x - 6) < 0.1f && a.isCarReady));
		Play.run("wait 2");
		Assert.True(Play.shows("Position 4/4"));
		Assert.All(ai, a => Assert.True(a.transform.position.z > 15));
		drive(0, 12);
		Assert.True(Play.shows("Position 1/4"));
		driveToFinish(e);
		Assert.True(Play.shows("You are first!\nGold Prize! You get 200 S"));
		// 500 is the money left after buying the buggy, 300, plus the 200 gold prize.
		Assert.Equal(500, PlayerPrefs.GetFloat("MONEY"));
		Assert.Equal(1, PlayerPrefs.GetInt("TRACK_PRIZE1"));
		Assert.All(ai, a => Assert.False(a.isCarReady));

		// With the map: the active checkpoint is a 2x2 white point on it, beside the player's car.
		Play.run("click END RACE", "wait 1");
		race(2);
		Assert.True(Play.shows("MAP CAR") && EngineHost.drawn.Exists(d => d.kind == "Box" && d.rect.x == 1024 && d.rect.width == 256));
		Texture2D map = (Texture2D)typeof(CollectableMap).GetField("tempTexture", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameObject.FindObjectOfType(typeof(CollectableMap)));
		// Exactly four fully opaque pixels, the 2x2 checkpoint point, are on the map texture.
		Assert.Equal(4, Array.FindAll(map.GetPixels32(), c => c.a == 255).Length);

		Play.run("press U", "click END RACE", "wait 1");
		e = race(10);
		Assert.Single(opponents);
		int won = opponents[0].GetComponent<CarItem>().id;
		driveToFinish(e);
		Assert.True(Play.shows("Congratulations, You won!\n You'll get a new car!"));
		Assert.Equal(2, Play.gm.getPlayerCarsNumber());
		Assert.NotNull(Play.gm.getPlayerCarById(won));
		// The owned-car record keeps the player's own car entry first, then adds the id of the car
		// just won.
		Assert.StartsWith("0/-1/-1/-1;" + won, PlayerPrefs.GetString("OWNED_CARS"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void job22_theMountedGunHitsWrecksACarPushesAPropAndRestartClearsTheWreck()
	{
		newGame(true);
		OpponentsRaceEngine e = race(1);
		Play.run("button Jump down");
		AICar wreck = null;
		// Fires with Jump held while steering into the opponents' lane x = 6, for at most 100 ×
		// 0.2 s, until one opponent is wrecked.
		for (int i = 0; i < 100 && wreck == null; i++)
		{
			drive(6, 0.2f);
			wreck = Array.Find(opponents, a => a.isDestroyed());
		}
		Play.run("button Jump up", "wait 0.5");
		Assert.NotNull(wreck);
		Assert.Equal("Untagged", wreck.tag);
		Assert.NotNull(wreck.transform.Find("Smoke(Clone)"));
		Assert.NotNull(wreck.transform.Find("Explosion(Clone)"));
		Assert.False(wreck.transform.Find("TopGun").GetComponentInChildren<ParticleEmitter>().emit);
		Play.run("press U", "click RESTART RACE", "wait 1");
		// Compared with == rather than Assert.Null, so the engine's null check for destroyed
		// objects is what decides this.
		Assert.True(wreck == null);
		Assert.Equal(3, opponents.Length);
		Assert.All(opponents, a => Assert.True(a.getCurrentEnergy() == 100 && a.transform.position.z <= 8));

		// The shooting range: OUYA O fires at the first board, which is knocked over.
		Play.run("press U", "click END RACE", "wait 1");
		race(8);
		Transform board = GameObject.Find("Board0").transform;
		Play.run("ouya hold O", "wait 1", "ouya release O");
		// Either the board is still moving forward or it has already passed z = 61.
		Assert.True(board.rigidbody.velocity.z > 1 || board.position.z > 61);
		// An x angle near 270 means the board has tipped about 90 degrees.
		Assert.True(Mathf.Abs(board.eulerAngles.x - 270) < 45);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void job23_aDroppedMineLowersTheStockAndDamagesAndShovesTheCarThatTouchesIt()
	{
		newGame(true, true);
		Assert.Equal("1;0;0;0;0", PlayerPrefs.GetString("C_AND_G_MINES"));
		race(1);
		Assert.True(Play.shows("MINE"));
		drive(0, 7);
		drive(6, 3);
		Play.run("ouya A");
		Assert.Equal(1, mines);
		Vector3 mine = ((MineExplosionScript)GameObject.FindObjectOfType(typeof(MineExplosionScript))).transform.position;
		// The mine must lie more than 2 units behind the player and within 1 of lane x = 6.
		Assert.True(mine.z < player.transform.position.z - 2 && Mathf.Abs(mine.x - 6) < 1);
		Assert.Equal("0;0;0;0;0", PlayerPrefs.GetString("C_AND_G_MINES"));
		Assert.False(Play.shows("MINE"));
		// No mine without stock.
		Play.run("ouya A");
		Assert.Equal(1, mines);
		MineExplosionScript m = (MineExplosionScript)GameObject.FindObjectOfType(typeof(MineExplosionScript));
		// Waits in 0.05 s steps, up to 10 s, until the mine's renderer turns off, then takes the
		// opponent within 4 units of where the mine was.
		for (int i = 0; i < 200 && m.renderer.enabled; i++) Play.run("wait 0.05");
		AICar hit = Array.Find(opponents, a => (a.transform.position - mine).magnitude < 4);
		Play.run("wait 0.05");
		Assert.InRange(hit.getCurrentEnergy(), 40, 70);
		Assert.True(hit.rigidbody.velocity.y > 3);
		Play.run("wait 2");
		Assert.True(m == null);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void job24_opponentsShootThePlayerInRangeAndDropMinesOnTheirSchedule()
	{
		newGame(false);
		race(1);
		Play.run("wait 6");
		float hitEnergy = player.getCurrentEnergy();
		Assert.InRange(hitEnergy, 150, 198);
		Assert.Equal(0, mines);
		// Out of their range now.
		Play.run("wait 20");
		// Unchanged energy after 20 more seconds shows no further hits once the opponents are out
		// of range.
		Assert.Equal(hitEnergy, player.getCurrentEnergy());
		Assert.True(mines >= 3);
		Array.ForEach((MineExplosionScript[])GameObject.FindObjectsOfType(typeof(MineExplosionScript)), m => Assert.InRange(m.transform.position.x, 3, 9));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void placePrizesForThreeOrMoreRacersAndForTwo()
	{
		newGame(false);
		OpponentsRaceEngine e = race(1);
		string[] infos = { "You are first!\nGold Prize! You get 200 S", "You are second!\nSilver Prize! You get 100 S", "You are third!\nBronze Prize! You get 50 S", "Great race!" };
		int[] prizes = { 200, 100, 50, 0 };
		for (int place = 0; place < 4; place++)
		{
			again(e);
			Assert.Equal(4, e.getRacersNumber());
			// Letting the first `place` opponents finish before endRace puts the player at
			// position place + 1.
			for (int i = 0; i < place; i++) e.onOpponentFinished(opponents[i].gameObject, e.finish);
			float money = Play.gm.getCurrentMoney();
			e.endRace();
			Assert.Equal(infos[place], e.getPrizeInfo());
			Assert.Equal(money + prizes[place], Play.gm.getCurrentMoney());
		}
		// One opponent: the winner gets the gold prize, the loser pays it.
		e.opponentsCarSpawnPoints = new[] { e.opponentsCarSpawnPoints[0] };
		again(e);
		Assert.Equal(2, e.getRacersNumber());
		e.endRace();
		Assert.Equal("You are first!\nGold Prize! You get 200 S", e.getPrizeInfo());
		// 850 is the 650 left after the four prize rounds (300 + 200 + 100 + 50 + 0) plus the 200
		// gold prize.
		Assert.Equal(850, Play.gm.getCurrentMoney());
		again(e);
		e.onOpponentFinished(opponents[0].gameObject, e.finish);
		e.endRace();
		Assert.Equal("Ups, you lost...\n\nYou lose 200 dollars", e.getPrizeInfo());
		// The loser pays the gold prize: 850 − 200 = 650.
		Assert.Equal(650, PlayerPrefs.GetFloat("MONEY"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void headToHeadWinnerTakesTheCarOrItsPriceAndTheLoserLosesHis()
	{
		newGame(false);
		OpponentsRaceEngine e = race(10);
		// Only aiCars[1] may race, so the car won here has id 1.
		e.allowedOpponentsCars = new[] { Prefabs.aiCars[1] };
		again(e);
		e.endRace();
		Assert.Equal("Congratulations, You won!\n You'll get a new car!", e.getPrizeInfo());
		Assert.NotNull(Play.gm.getPlayerCarById(1));
		Play.gm.setCurrentCarId(0);
		again(e);
		e.endRace();
		Assert.StartsWith("Congratulations, You won!\nIt turned out you already\nhave the same car", e.getPrizeInfo());
		// The second win of a car already owned pays money rather than a second copy, so the car
		// count stays at 2.
		Assert.Equal(300 + 1500, PlayerPrefs.GetFloat("MONEY"));
		Assert.Equal(2, Play.gm.getPlayerCarsNumber());
		again(e);
		e.onOpponentFinished(opponents[0].gameObject, e.finish);
		Play.run("wait 0.1");
		// Losing the car pauses the game, which shows as a time scale of 0.
		Assert.True(Play.shows("SORRY, YOU WEREN'T FAST ENOUGH...\nYOU LOST YOUR CAR!") && Time.timeScale == 0);
		Assert.Null(Play.gm.getPlayerCarById(0));
		Assert.Equal("1/-1/-1/-1", PlayerPrefs.GetString("OWNED_CARS"));
		Play.run("click GO BACK", "wait 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void oneLargeHitPassesEveryEnergyThresholdAndAWreckedPlayerEndsTheRace()
	{
		newGame(true);
		race(1);
		GenericCar car = player;
		Transform body = car.transform.Find("Body");
		RaycastHit hit = new RaycastHit { point = body.position };
		// Sends Hit to the body with the hit point, the direction and a damage of 100000, far more
		// than any energy value, so every threshold is passed in one message.
		body.gameObject.SendMessage("Hit", new ArrayList { hit, Vector3.forward, 100000f });
		Assert.True(car.isDestroyed());
		Assert.Equal(0, car.getCurrentEnergy());
		Assert.NotNull(car.transform.Find("Smoke(Clone)"));
		Assert.NotNull(car.transform.Find("Explosion(Clone)"));
		Play.run("button Jump down", "wait 0.1");
		Assert.True(car.rigidbody.velocity.z > 1);
		Assert.False(car.transform.Find("TopGun").GetComponentInChildren<ParticleEmitter>().emit);
		Play.run("button Jump up", "wait 2");
		Assert.True(Play.shows("UPS, YOUR CAR HAS BEEN DESTOROYED!\nIT WILL BE REPAIRED AND YOU CAN TRY ONCE MORE."));
		Play.run("click GO BACK", "wait 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(1, Play.gm.getPlayerCarsNumber());
		Assert.Empty(EngineHost.errors);
	}
}
