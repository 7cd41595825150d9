using System;
using UnityEngine;

/// <summary>A track level as its builders need it: the root, the engine and its GUI on "__RaceEngine",
/// the player's spawn point and the road length.</summary>
public class Track
{
	public GameObject root;
	public EigRaceEngine engine;
	public EIGRaceGUI gui;
	public Transform spawn;
	public float length;
}

/// <summary>Level 2 (the map of locations) and the tracks 3 + n, one per map location n.</summary>
public static class Tracks
{
	/// <summary>One map location: what its EigMapLocation holds and the builder of its track.</summary>
	public class Location
	{
		public int levelId;
		public string title, description;
		public int requiredGold, requiredSilver, requiredBronze;
		public bool singleRace, dragWheel;
		public Action<int> build;
		public Location(int id, string title, string description, Action<int> build)
		{
			levelId = id;
			this.title = title;
			this.description = description;
			this.build = build;
		}
	}

	public const float DEFAULT_LENGTH = 400;
	/// <summary>Height of the jump's in-run deck: with plain physics the car flies only by falling off it.</summary>
	public const float JUMP_DECK_HEIGHT = 40;

	public static readonly Location[] locations = {
		new Location(0, "TIME RACE", "Drive through all checkpoints to the finish as fast as you can.", timeRace),
		new Location(1, "CITY RACE", "Race three local drivers along the avenue. The first three places pay.", id => opponents(id, RaceMode.NORMAL, false)),
		new Location(2, "RACE WITH MAP", "Race the local drivers; the map shows the next checkpoint.", id => opponents(id, RaceMode.NORMAL, true)),
		new Location(3, "JUMP OVER CARS", "Fly off the deck over a row of parked cars. The row grows after each landing.", jumpOverCars),
		new Location(4, "TRASH COLLECTOR", "Collect all the trash bags along the road.", Missions.collect),
		new Location(5, "TAXI DRIVER", "Take the passengers to their destinations in time.", Missions.taxi),
		new Location(6, "LONG JUMP", "Jump as far as you can.", Missions.longJump),
		new Location(7, "ZOMBIE HUNT", "Kill the zombies by ramming or shooting them.", Missions.zombies),
		new Location(8, "SHOOTING RANGE", "Knock down the boards and destroy the marked cars.", Missions.shootTargets),
		new Location(9, "HAUNTED ROAD", "Reach the finish while monsters and ghosts hunt you.", Missions.monsters),
		new Location(10, "HEAD TO HEAD", "One fast driver, one race: the winner takes the loser's car.", id => opponents(id, RaceMode.HEAD_TO_HEAD, false)),
		new Location(11, "CHAMPIONS' ROAD", "A time race for drivers with a few cups.", timeRace) { requiredGold = 2, requiredSilver = 1, requiredBronze = 1, dragWheel = true },
		new Location(12, "ONE SHOT RACE", "A time race you can win only once.", timeRace) { singleRace = true },
		// With these three time races the map holds the 16 gold cups that GameManagerScript.hasAllGolden wants.
		new Location(13, "HARBOUR RUN", "A time race along the docks.", timeRace),
		new Location(14, "DESERT RUN", "A time race across the dunes.", timeRace),
		new Location(15, "NIGHT RUN", "A time race through the sleeping town.", timeRace),
		new Location(-1, "PARKING LOT", "Back to your garage.", null) };

	public static Location find(int levelId)
	{
		return Array.Find(locations, l => l.levelId == levelId);
	}

	public static void register()
	{
		EngineHost.registerLevel(2, map);
		foreach (Location l in locations)
		{
			if (l.build != null) EngineHost.registerLevel(3 + l.levelId, () => l.build(l.levelId));
		}
	}

	/// <summary>The map: EigMapMenu on the main camera looking straight down at a grid of locations
	/// (five a row), each tagged "MapObject" with a collider and its "prize_cup"; the OUYA crosshair
	/// reports to the camera.</summary>
	public static void map()
	{
		GameObject cam = Make.obj("Main Camera", null, new Vector3(38, 40, -11));
		cam.tag = "MainCamera";
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		cam.AddComponent<Camera>();
		// Made before the locations so its Start (which counts the cups) runs before theirs.
		EigMapMenu menu = cam.AddComponent<EigMapMenu>();
		menu.buttonSkinMs = Make.skin(cam, "map buttons");
		menu.multiSkin = Make.skin(cam, "map dialogs");
		menu.titleTXT = Make.tex("CHOOSE YOUR LEVEL", 512, 128);
		menu.upButtonTexture = Make.tex("UP");
		menu.downButtonTexture = Make.tex("DOWN");
		menu.leftButtonTexture = Make.tex("LEFT");
		menu.rightButtonTexture = Make.tex("RIGHT");
		Material gold = Make.material("gold"), silver = Make.material("silver"), bronze = Make.material("bronze");
		for (int i = 0; i < locations.Length; i++)
		{
			Location l = locations[i];
			GameObject g = Make.box("Location " + l.title, null, new Vector3(10 + 14 * (i % 5), 0, -1 - 8 * (i / 5)), new Vector3(6, 2, 6), false);
			g.tag = "MapObject";
			g.AddComponent<MeshRenderer>().material = Make.material(l.title);
			EigMapLocation m = g.AddComponent<EigMapLocation>();
			m.levelId = l.levelId;
			m.levelTitle = l.title;
			m.levelDescription = l.description;
			m.requiredGold = l.requiredGold;
			m.requiredSilver = l.requiredSilver;
			m.requiredBronze = l.requiredBronze;
			m.singleRaceLocation = l.singleRace;
			if (l.levelId < 0) m.okButtonLabel = "GO TO PARKING LOT";
			GameObject cup = Make.obj("prize_cup", g.transform, new Vector3(0, 2, 0));
			cup.AddComponent<MeshRenderer>().enabled = false;
			EigMapPrizeCup p = cup.AddComponent<EigMapPrizeCup>();
			p.goldPrizeMaterial = gold;
			p.silverPrizeMaterial = silver;
			p.bronzePrizeMaterial = bronze;
		}
		ControllerCrosshair c = Make.obj("ControllerCrosshair", null, Vector3.zero).AddComponent<ControllerCrosshair>();
		c.crosshairTexture = Make.tex("CROSSHAIR");
		c.controllerHandlers = new GameObject[] { cam };
	}

	/// <summary>The common track: a solid road along +z (tagged "Ground" for the AI cars), the spawn
	/// point at z=0, "Camera" (SmoothFollow, MainCamera), "__RaceEngine" with the engine, its GUI and a
	/// SteeringWheel (a SteeringWheelDrag where the location says dragWheel), three checkpoints and the
	/// finish at the end (engine/point/trigger, as EigCheckpoint and EigFinish look two levels up; all
	/// inactive until a race activates them), a death zone under the road, and the "Waypoints" route for
	/// AI cars in the right lane (x=6), clear of the player's. length 0 or less means DEFAULT_LENGTH.</summary>
	public static Track skeleton(int trackId, Type engineType, Type guiType, float length)
	{
		Track t = new Track();
		t.length = length > 0 ? length : DEFAULT_LENGTH;
		length = t.length;
		t.root = Make.obj("Track", null, Vector3.zero);
		Transform r = t.root.transform;
		Make.box("Road", r, new Vector3(0, -0.5f, length / 2), new Vector3(20, 1, length + 100), false).tag = "Ground";
		t.spawn = Make.obj("SpawnPoint", r, new Vector3(0, 0.5f, 0)).transform;

		GameObject cam = Make.obj("Camera", r, new Vector3(0, 5, -10));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<SmoothFollow>();

		GameObject e = Make.obj("__RaceEngine", r, Vector3.zero);
		t.engine = (EigRaceEngine)e.AddComponent(engineType);
		t.gui = (EIGRaceGUI)e.AddComponent(guiType);
		Location loc = find(trackId);
		SteeringWheel sw = (SteeringWheel)e.AddComponent(loc?.dragWheel == true ? typeof(SteeringWheelDrag) : typeof(SteeringWheel));
		sw.steeringWheelTexture = Make.tex("STEERING WHEEL");
		sw.pedalFrontTxt = Make.tex("GAS");
		sw.pedalBackTxt = Make.tex("BRAKE");
		sw.handBreakTxt = Make.tex("SHOOT");
		sw.minesTxt = Make.tex("MINE");
		sw.leftTxt = Make.tex("LEFT");
		sw.rightTxt = Make.tex("RIGHT");
		t.engine.steeringWheel = sw;
		t.engine.trackId = trackId;
		t.engine.playersCarSpawnPoint = t.spawn.gameObject;
		if (loc != null)
		{
			t.gui.raceTitle = loc.title;
			t.gui.singleRaceLocation = loc.singleRace;
		}

		Material on = Make.material("checkpoint active"), off = Make.material("checkpoint inactive");
		t.engine.checkpointsArray = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject p = Make.obj("Checkpoint" + (i + 1), e.transform, new Vector3(0, 0, length * (i + 1) / 4));
			EigCheckpoint c = Make.box("Trigger", p.transform, new Vector3(0, 3, 0), new Vector3(20, 6, 4), true).AddComponent<EigCheckpoint>();
			c.gameObject.layer = 2;
			c.activeStateMaterial = on;
			c.notActiveStateMaterial = off;
			c.topSign = Make.obj("Sign", p.transform, new Vector3(0, 7, 0));
			c.topSign.AddComponent<MeshRenderer>();
			c.deactivateCheckpoint();
			t.engine.checkpointsArray[i] = p;
		}
		t.engine.finish = Make.obj("Finish", e.transform, new Vector3(0, 0, length));
		// Trigger zones sit on layer 2 (Ignore Raycast), so shots pass them.
		Make.box("Trigger", t.engine.finish.transform, new Vector3(0, 3, 0), new Vector3(20, 6, 4), true).AddComponent<EigFinish>().deactivateFinish();
		t.engine.finish.transform.Find("Trigger").gameObject.layer = 2;
		Make.box("DeathZone", e.transform, new Vector3(0, -40, length / 2), new Vector3(1000, 10, length + 1000), true).AddComponent<EigDeathZone>().gameObject.layer = 2;

		Transform w = Make.obj("Waypoints", r, Vector3.zero).transform;
		for (int z = 20; z <= length + 40; z += 20)
		{
			GameObject p = Make.obj("Waypoint" + z, w, new Vector3(6, 0.5f, z));
			p.AddComponent<Waypoint>().radius = 2;
			p.AddComponent<WaypointPoints>().alternativeWaypoints = new GameObject[] { p };
		}
		return t;
	}

	/// <summary>Time race (EigRaceEngine + EIGRaceGUI): gold, silver and bronze for 80, 90 and 100 s.</summary>
	public static void timeRace(int trackId)
	{
		skeleton(trackId, typeof(EigRaceEngine), typeof(EIGRaceGUI), DEFAULT_LENGTH);
	}

	/// <summary>A race against AI cars from Prefabs.aiCars in the right lane: three, or one beside the
	/// player in head-to-head; with the map, a CollectableMap of the checkpoints.</summary>
	public static void opponents(int trackId, RaceMode mode, bool withMap)
	{
		Track t = skeleton(trackId, withMap ? typeof(OpponentsWithMapEngine) : typeof(OpponentsRaceEngine), typeof(EigRaceGUIOpponentsRace), 500);
		OpponentsRaceEngine e = (OpponentsRaceEngine)t.engine;
		e.raceMode = mode;
		e.allowedOpponentsCars = Prefabs.aiCars;
		Vector3[] spots = mode == RaceMode.HEAD_TO_HEAD ? new[] { new Vector3(6, 0.5f, 0) }
			: new[] { new Vector3(6, 0.5f, 8), new Vector3(6, 0.5f, 0), new Vector3(6, 0.5f, -8) };
		e.opponentsCarSpawnPoints = new GameObject[spots.Length];
		for (int i = 0; i < spots.Length; i++) e.opponentsCarSpawnPoints[i] = Make.obj("OpponentSpawnPoint" + i, t.root.transform, spots[i]);
		if (!withMap) return;
		GameObject g = Make.obj("CheckpointMap", t.root.transform, Vector3.zero);
		CollectableContainer c = g.AddComponent<CollectableContainer>();
		c.collectablesArray = e.checkpointsArray;
		CollectableMap m = g.AddComponent<CollectableMap>();
		m.collectableEngine = c;
		m.minPositionPoint = Make.obj("MapMin", g.transform, new Vector3(-t.length / 2, 0, -10)).transform;
		m.maxPositionPoint = Make.obj("MapMax", g.transform, new Vector3(t.length / 2, 0, t.length + 10)).transform;
		m.multiSkin = Make.skin(g, "map");
		m.carPointTexture = Make.tex("MAP CAR");
		((OpponentsWithMapEngine)e).checkpointMap = m;
	}

	/// <summary>Jump over cars: the engine lays the row of parked cars along world +x and stretches
	/// "FailJumpCollider" along x, so this track is turned to run along +x. The car starts on a deck
	/// JUMP_DECK_HEIGHT high, drives off its edge and falls over the row; the landing trigger (moved by
	/// the engine to just past the row) reports success, the fail trigger over the row a failure.</summary>
	public static void jumpOverCars(int trackId)
	{
		Track t = skeleton(trackId, typeof(JumpVehiclesRaceEngine), typeof(JumpVehiclesRaceGUI), 300);
		JumpVehiclesRaceEngine e = (JumpVehiclesRaceEngine)t.engine;
		t.root.transform.rotation = Quaternion.Euler(0, 90, 0);
		float h = JUMP_DECK_HEIGHT, edge = 100;
		Make.box("Ramp", t.root.transform, new Vector3(0, h - 0.5f, edge / 2 - 10), new Vector3(20, 1, edge + 20), false).transform.localRotation = Quaternion.identity;
		t.spawn.localPosition = new Vector3(0, h + 0.5f, 0);
		// Not turned: the engine reads and sets these in world axes.
		Transform j = Make.obj("JumpArea", null, Vector3.zero).transform;
		Vector3 first = new Vector3(edge + 3, 0, 0), step = new Vector3(4.5f, 0, 0);
		Quaternion along = Quaternion.Euler(0, 90, 0);
		e.obstacleSpawnPoint = Make.obj("ObstacleSpawnPoint", j, first);
		e.obstacleSpawnPoint.transform.rotation = along;
		e.obstacleSecondSpawnPoint = Make.obj("ObstacleSecondSpawnPoint", j, first + step);
		e.firstJumper = Make.obj("FirstJumper", j, first - step);
		e.movedJumper = Make.obj("LandingJumper", j, first + 5 * step);
		e.allowedOpponentsCars = new GameObject[] { parkedCar() };
		MisionJumpCarsCollider land = Make.box("LandingZone", e.movedJumper.transform, new Vector3(75, 2, 0), new Vector3(150, 4, 20), true).AddComponent<MisionJumpCarsCollider>();
		land.raceEngineGameobject = e.gameObject;
		land.gameObject.layer = 2;
		land.startPoint = e.firstJumper;
		GameObject fail = Make.box("FailJumpCollider", j, first, new Vector3(1, 3, 8), true);
		fail.layer = 2;
		fail.GetComponent<BoxCollider>().center = new Vector3(0, 1.5f, 0);
		MisionJumpFailedCarsCollider f = fail.AddComponent<MisionJumpFailedCarsCollider>();
		f.raceEngineGameobject = e.gameObject;
		f.startPoint = e.firstJumper;
	}

	static GameObject parked;

	/// <summary>A parked car of the jump row: tagged "Opponent" (the engine clears the old row by that
	/// tag), a solid body, no drive.</summary>
	static GameObject parkedCar()
	{
		if (parked != null) return parked;
		parked = EngineHost.makePrefab("ParkedCar");
		parked.tag = "Opponent";
		parked.AddComponent<MeshRenderer>().material = Make.material("parked car");
		Make.box("Body", parked.transform, new Vector3(0, 0.75f, 0), new Vector3(2, 1.5f, 4), false);
		return parked;
	}
}
