using UnityEngine;

/// <summary>The mission tracks (map locations 4..9), each a Tracks.skeleton road with what its engine looks up along it.</summary>
public static class Missions
{
	/// <summary>Collect (EigMision1Engine): bags over the road; driving into all of them ends the mission.</summary>
	public static void collect(int trackId)
	{
		Track t = Tracks.skeleton(trackId, typeof(EigRaceEngine), typeof(EigRaceGUIMision1), 200);
		EigMision1Engine m = t.engine.gameObject.AddComponent<EigMision1Engine>();
		// EigMision1Collectable finds the engine four levels up: engine/Collectables/item/model/collider.
		Transform all = Make.obj("Collectables", t.engine.transform, Vector3.zero).transform;
		m.collectablesArray = new GameObject[5];
		for (int i = 0; i < m.collectablesArray.Length; i++)
		{
			GameObject item = Make.obj("Item" + i, all, Vector3.zero);
			item.transform.position = new Vector3(0, 1, 30 + 30 * i);
			Make.box("Collider", model("Bag", item.transform, Vector3.zero).transform, Vector3.zero, new Vector3(4, 3, 4), true).AddComponent<EigMision1Collectable>().gameObject.layer = 2;
			m.collectablesArray[i] = item;
		}
		m.numOfItemsToCollect = m.collectablesArray.Length;
		m.guiMap = map(t, m);
	}

	/// <summary>Taxi (EigMision2Engine): four passengers on the road and two destinations, each shared by the
	/// passenger before it and the one after it (that ride goes back, in reverse).</summary>
	public static void taxi(int trackId)
	{
		Track t = Tracks.skeleton(trackId, typeof(EigRaceEngine), typeof(EigRaceGUIMision2), 360);
		EigMision2Engine m = t.engine.gameObject.AddComponent<EigMision2Engine>();
		GameObject[] places = new GameObject[2];
		for (int k = 0; k < places.Length; k++)
		{
			places[k] = Make.obj("Destination" + k, t.root.transform, new Vector3(0, 0, 70 + 120 * k));
			DestinationColliderScript dc = Make.box("Collider", places[k].transform, new Vector3(0, 1, 0), new Vector3(10, 4, 20), true).AddComponent<DestinationColliderScript>();
			dc.gameObject.layer = 2;
			dc.deliveringPrize = 100 + 50 * k;
			dc.deliveringPenlaty = 20 + 10 * k;
			dc.deliveringTime = 30;
			model("tablica1", places[k].transform, new Vector3(5, 2, 0));
			model("redArrowPointer", places[k].transform, new Vector3(0, 5, 0));
		}
		m.taxiDeliveringItems = new GameObject[4];
		for (int i = 0; i < m.taxiDeliveringItems.Length; i++)
		{
			GameObject p = Make.obj("Passenger" + i, t.root.transform, new Vector3(0, 0, 40 + 60 * i));
			TaxiDeliveredItem person = p.AddComponent<TaxiDeliveredItem>();
			person.woman = i % 2 == 0;
			model("ItemToDeliver", p.transform, new Vector3(4, 1, 0)).AddComponent<PersonWatchScript>();
			// The stop place lies on the road; DeliverableItemColliderScript finds the passenger two levels up.
			Make.box("Collider", Make.obj("Stop", p.transform, Vector3.zero).transform, new Vector3(0, 1, 0), new Vector3(10, 4, 20), true).AddComponent<DeliverableItemColliderScript>().gameObject.layer = 2;
			person.possibleDeliveringPlaces = new GameObject[] { places[i / 2] };
			m.taxiDeliveringItems[i] = p;
		}
		m.guiMap = map(t, m);
	}

	/// <summary>Long jump (EigMision3Engine): a high in-run along +x ending at the take-off (the start point of the distance),
	/// the car tilted at its top; below lies the landing. From 140 m a car at full throttle flies about 100 m.</summary>
	public static void longJump(int trackId)
	{
		Track t = Tracks.skeleton(trackId, typeof(EigMision3Engine), typeof(EigRaceGUIMision3), 100);
		EigMision3Engine m = (EigMision3Engine)t.engine;
		m.currentCamera = GameObject.Find("Camera");
		float h = 140, z = -100;
		Make.box("InRun", t.root.transform, new Vector3(-60, h - 1, z), new Vector3(12, 2, 120), false).transform.rotation = Quaternion.Euler(0, 90, 0);
		t.spawn.position = new Vector3(-115, h + 1.5f, z);
		t.spawn.rotation = Quaternion.Euler(0, 90, 0);
		m.distanceStartPoint = Make.obj("DistanceStart", t.root.transform, new Vector3(0, h, z));
		Mision3JumpCollider c = Make.box("Landing", t.root.transform, new Vector3(150, -1, z), new Vector3(300, 2, 30), false).AddComponent<Mision3JumpCollider>();
		c.raceEngineGameobject = t.engine.gameObject;
		c.startPoint = m.distanceStartPoint;
	}

	/// <summary>Zombies (EigMision4Engine): zombies on the road that come at the player; ram or shoot them.</summary>
	public static void zombies(int trackId)
	{
		Track t = Tracks.skeleton(trackId, typeof(EigMision4Engine), typeof(EigRaceGUIMision4), 500);
		EigMision4Engine m = (EigMision4Engine)t.engine;
		CollectableContainer c = t.engine.gameObject.AddComponent<CollectableContainer>();
		// EigZombieAI1 finds the engine two levels up: engine/Zombies/zombie.
		Transform all = Make.obj("Zombies", t.engine.transform, Vector3.zero).transform;
		c.collectablesArray = new GameObject[6];
		for (int i = 0; i < c.collectablesArray.Length; i++)
		{
			GameObject z = creature("Zombie" + i, all, new Vector3(i % 2 == 0 ? -0.3f : 0.3f, 1, 50 + 35 * i), false);
			z.AddComponent<EigZombieAI1>().initialEnergy = 1;
			z.AddComponent<Animation>();
			z.AddComponent<ZombieAnimationController>();
			c.collectablesArray[i] = z;
		}
		m.numOfItemsToCollect = c.collectablesArray.Length;
		m.guiMap = map(t, c);
	}

	/// <summary>Shoot targets (ShootTargetMissionEngine): boards standing on the road, then marked parked cars.</summary>
	public static void shootTargets(int trackId)
	{
		Track t = Tracks.skeleton(trackId, typeof(EigRaceEngine), typeof(EigRaceGUIMision1), 300);
		ShootTargetMissionEngine m = t.engine.gameObject.AddComponent<ShootTargetMissionEngine>();
		((EigRaceGUIMision1)t.gui).toCollectItemGUICaption = "Targets";
		m.collectablesArray = new GameObject[5];
		for (int i = 0; i < 3; i++)
		{
			GameObject b = Make.box("Board" + i, t.root.transform, new Vector3(0, 1.5f, 60 + 40 * i), new Vector3(3, 3, 0.2f), false);
			b.AddComponent<MeshRenderer>();
			Rigidbody rb = b.AddComponent<Rigidbody>();
			rb.mass = 10;
			rb.drag = 1;
			b.AddComponent<AudioSource>();
			b.AddComponent<HitedObject>().shootAudio = Make.clip("boardHit");
			b.AddComponent<ShootTargetBoard>();
			m.collectablesArray[i] = b;
		}
		// An empty route instead of the road's "Waypoints": the marked cars stay parked.
		GameObject route = Make.obj("NoRoute", t.root.transform, Vector3.zero);
		for (int i = 3; i < m.collectablesArray.Length; i++)
		{
			// A marked car parked facing the player, the next one in the right lane (the first one's wreck would
			// shield it): no route, so it stays and shoots back.
			GameObject car = (GameObject)Object.Instantiate(Prefabs.aiCars[i % Prefabs.aiCars.Length], new Vector3(4 * (i - 3), 0.5f, 100 + 40 * i), Quaternion.Euler(0, 180, 0));
			car.name = "MarkedCar" + i;
			car.transform.parent = t.root.transform;
			car.AddComponent<CollectableEnemy>();
			car.GetComponent<AICar>().currentWaypoints = route;
			m.collectablesArray[i] = car;
		}
		m.numOfItemsToCollect = m.collectablesArray.Length;
		m.guiMap = map(t, m);
	}

	/// <summary>Monsters and ghosts: a time race with monsters on the road and a ghost beside it, all coming for the player.</summary>
	public static void monsters(int trackId)
	{
		Track t = Tracks.skeleton(trackId, typeof(EigRaceEngine), typeof(EIGRaceGUI), 0);
		for (int i = 0; i < 4; i++)
		{
			creature("Monster" + i, t.root.transform, new Vector3(i % 2 == 0 ? -0.4f : 0.4f, 1, 60 + 60 * i), false).AddComponent<EigSimpleMonsterAI>().initialEnergy = 1;
		}
		GameObject g = creature("Ghost", t.root.transform, new Vector3(3, 1.5f, 260), true);
		// It floats: its height is held while it lives; its death frees the body, which then sinks through the road.
		g.rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
		// Seen from the start line, so it glides (a tenth of the way a second) instead of reaching the car at once.
		EigSimpleGhostAI ghost = g.AddComponent<EigSimpleGhostAI>();
		ghost.initialEnergy = 1;
		ghost.zombieSpeed = 0.1f;
	}

	/// <summary>A placeholder model: an object with a renderer.</summary>
	static GameObject model(string name, Transform parent, Vector3 localPos)
	{
		GameObject g = Make.obj(name, parent, localPos);
		g.AddComponent<MeshRenderer>();
		return g;
	}

	/// <summary>A zombie, monster or ghost body: rigidbody, collider, model, death sound, and the Collectable child
	/// its map mark and its death need. The AI pushes it toward the camera (its default speed 5 on 1 kg); the drag caps the pace.</summary>
	static GameObject creature(string name, Transform parent, Vector3 pos, bool trigger)
	{
		GameObject g = Make.box(name, parent, Vector3.zero, new Vector3(1, 2, 1), trigger);
		g.transform.position = pos;
		Rigidbody r = g.AddComponent<Rigidbody>();
		r.mass = 1;
		r.drag = 2;
		r.constraints = RigidbodyConstraints.FreezeRotation;
		model("Model", g.transform, Vector3.zero);
		Make.obj("MapMark", g.transform, Vector3.zero).AddComponent<Collectable>();
		g.AddComponent<AudioSource>().clip = Make.clip(name + "Death");
		return g;
	}

	/// <summary>The CollectableMap over the road, showing the container's items.</summary>
	static CollectableMap map(Track t, CollectableContainer c)
	{
		GameObject g = Make.obj("CollectableMap", t.root.transform, Vector3.zero);
		CollectableMap m = g.AddComponent<CollectableMap>();
		m.minPositionPoint = Make.obj("MapMin", g.transform, new Vector3(-t.length / 2, 0, -10)).transform;
		m.maxPositionPoint = Make.obj("MapMax", g.transform, new Vector3(t.length / 2, 0, t.length + 10)).transform;
		m.collectableEngine = c;
		m.multiSkin = Make.skin(g, "mapSkin");
		m.carPointTexture = Make.tex("mapCar");
		return m;
	}
}
