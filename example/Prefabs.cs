/*
 * Assembles, on the first build call, a GameManager object whose GameManagerScript holds the shop
 * catalogue (four cars, two engines, two wheel sets, two weapons, mines). The same script also
 * gets the mine, prize, lock and crosshair objects, two particle emitters, the sound clips, three
 * level music holders and five skins. It then makes three AI opponent cars that reuse the first
 * three cars' shop values and share one auto-aim gun. build is the only public entry, and make
 * does the assembly top to bottom through small helpers that each return a finished object. The
 * static gameManager field doubles as the built flag, and serverUrl is written on every build
 * call.
 */
using UnityEngine;

/// <summary>The GameManager prefab with everything its inspector holds (cars, parts, weapons, mines,
/// prize cup, lock, crosshair, emitters, sounds, skins), and the AI car prefabs for opponents.
/// Blank placeholder art only.</summary>
public static class Prefabs
{
	// Child name that GenericCar.GUN_MOUNT_POINT_ELEMENT_NAME (protected) looks for.
	const string GUN_MOUNT = "GunMountPoint";
	/// <summary>Gun rays hit the default layer (props, monsters) and layer 8 (cars).</summary>
	public const int HIT_LAYERS = (1 << 0) | (1 << CAR_LAYER);
	public const int CAR_LAYER = 8;

	/// <summary>
	/// Null until make has filled in the manager; build treats a value equal to null as not built,
	/// so anything that makes it so causes the next build to run make again.
	/// </summary>
	public static GameObject gameManager;
	/// <summary>
	/// Three opponents, where aiCars[i] copies the shop values of carsPrefabs[i] for i = 0 to 2;
	/// the fourth car, MONSTER TRUCK, gets no AI version.
	/// </summary>
	public static GameObject[] aiCars;

	/// <summary>Builds the prefabs once per EngineHost.reset (the reset kills them, so a later call
	/// rebuilds); serverUrl is the data server's address.</summary>
	public static void build(string serverUrl)
	{
		if (gameManager == null) make();
		// Runs on every call, not only after make, so a later build with another address updates
		// the existing manager.
		gameManager.GetComponent<GameManagerScript>().serverUrl = serverUrl;
	}

	static void make()
	{
		GameObject gm = EngineHost.makePrefab("GameManager");
		gm.AddComponent<AudioSource>();
		GameManagerScript s = gm.AddComponent<GameManagerScript>();
		// Arguments are id, name, price, top speed, maximum wheel angle, resistance and the AI
		// flag; BUGGY, for example, has id 0, costs 400, tops out at 40 with wheel angle 30 and
		// resistance 200.
		s.carsPrefabs = new GameObject[] {
			car(0, "BUGGY", 400, 40, 30, 200, false),
			car(1, "PICKUP", 1500, 50, 28, 300, false),
			car(2, "RACER", 4000, 65, 32, 250, false),
			car(3, "MONSTER TRUCK", 9000, 55, 25, 500, false) };
		// Part ids go by tens per kind (engines 10s, wheels 20s, weapons 30s, mines 40) and do not
		// collide with the car ids 0 to 3; item() also copies each id into destPrefabId.
		s.partsPrefabs = new GameObject[] {
			engine(10, "TURBO ENGINE", 300, 10), engine(11, "ROCKET ENGINE", 1200, 25),
			wheels(20, "GRIP WHEELS", 200, 5), wheels(21, "RACING WHEELS", 800, 10),
			weapon(30, "MACHINE GUN", 200, 3, 1000, false), weapon(31, "AUTO AIM TURRET", 1500, 2, 1500, true),
			mineItem(40, "MINES", 100) };
		s.explosionEmitter = emitter("Explosion");
		s.smokeEmitter = emitter("Smoke");
		// The explosion emitter has to exist before the mine, which keeps a reference to it, so
		// these lines keep this order.
		s.minePrefab = mine(s.explosionEmitter);
		s.prizePrefab = prize();
		s.lockedLocationPrefab = EngineHost.makePrefab("Locked");
		model(s.lockedLocationPrefab, "lock");
		GameObject crosshair = EngineHost.makePrefab("Crosshair");
		crosshair.AddComponent<ControllerCrosshair>().crosshairTexture = Make.tex("CROSSHAIR");
		s.gameControllerCrosshairPrefab = crosshair;
		s.defaultWheelMaterial = Make.material("default wheel");
		s.menuMusic = Make.clip("menu music");
		s.start3SFX = Make.clip("3");
		s.start2SFX = Make.clip("2");
		s.start1SFX = Make.clip("1");
		s.startGoSFX = Make.clip("go");
		s.checkpointSFX = Make.clip("checkpoint");
		s.raceEndApplauseSFX = Make.clip("applause");
		s.collectableCollectSFX = Make.clip("collect");
		s.audioRicochetClip = Make.clip("ricochet");
		s.explosionClip = Make.clip("explosion");
		s.levelMusics = new LevelMusic[3];
		for (int i = 0; i < 3; i++)
		{
			s.levelMusics[i] = Make.obj("Music" + i, gm.transform, Vector3.zero).AddComponent<LevelMusic>();
			s.levelMusics[i].clip = Make.clip("race music " + i);
			s.levelMusics[i].levelId = 3 + i;
		}
		s.raceGUIMultiResSkin = Make.skin(gm, "race");
		s.raceCounterMultiResSkin = Make.skin(gm, "counter");
		s.loadingMultiRes = Make.skin(gm, "loading");
		s.infoBoxMultiResSkin = Make.skin(gm, "info");
		s.optionsMultiResSkin = Make.skin(gm, "options");
		s.cameraImage = Make.tex("CAMERA");
		s.controlsImage = Make.tex("CONTROLS HELP");
		gameManager = gm;

		// One AI gun prefab is shared by all three AI cars; gun() leaves fire rate and force
		// unset, so they are set here (rate 1, force 200), while player weapons get theirs from
		// weapon().
		GameObject aiGun = gun(EngineHost.makePrefab("AIGun"), true);
		AutoAimGun ag = aiGun.GetComponent<AutoAimGun>();
		ag.fireRate = 1; ag.shootForce = 200;
		aiCars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// The AI car gets the same id, name and numbers as the player car at index i, with
			// only the AI flag set, which makes it "AI BUGGY" and so on, tagged Opponent and
			// driven by AICar.
			CarItem ci = s.carsPrefabs[i].GetComponent<CarItem>();
			aiCars[i] = car(ci.id, ci.itemName, ci.price, ci.topSpeed, ci.wheelsMaxAngle, ci.resistance, true);
			aiCars[i].GetComponent<AICar>().gun = aiGun;
		}
	}

	/// <summary>
	/// Adds a renderer with a material named by the string and returns it, so callers can keep it
	/// (the mine's light list) or switch it off (the prize cup).
	/// </summary>
	static MeshRenderer model(GameObject g, string materialName)
	{
		MeshRenderer r = g.AddComponent<MeshRenderer>();
		r.material = Make.material(materialName);
		return r;
	}

	/// <summary>A car: CarItem with its shop data, EigCar (or AICar, tagged Opponent), Rigidbody, one
	/// solid "Body" collider child with HitedCarCollider (race triggers look at a collider's parent's
	/// tag), four wheels with kolo/kolo_model, and the gun mount point.</summary>
	static GameObject car(int id, string name, float price, float speed, float turn, float resistance, bool ai)
	{
		GameObject c = EngineHost.makePrefab(ai ? "AI " + name : name);
		// Player and AI cars differ only in tag, prefab name and driving component; both go on
		// CAR_LAYER, as does the Body child below, so gun rays masked with HIT_LAYERS reach them.
		c.tag = ai ? "Opponent" : "Player";
		c.layer = CAR_LAYER;
		CarItem item = c.AddComponent<CarItem>();
		item.id = id;
		item.destPrefabId = id;
		item.price = price;
		item.itemName = name;
		item.description = name + ": top speed " + speed + " mph";
		item.topSpeed = speed;
		item.wheelsMaxAngle = turn;
		item.resistance = resistance;
		// The cast gives the conditional operator one type, since AICar and EigCar are both used
		// through GenericCar from here on.
		GenericCar g = ai ? (GenericCar)c.AddComponent<AICar>() : c.AddComponent<EigCar>();
		g.topSpeed = speed;
		g.maximumTurn = turn;
		c.AddComponent<Rigidbody>().mass = 1000;
		c.AddComponent<AudioSource>().clip = Make.clip("engine");
		model(c, "car body");
		// A 2 x 1.5 x 4 box centred 0.75 up, so it spans from the car's origin to 1.5 m above it
		// and 2 m either way along z.
		GameObject body = Make.box("Body", c.transform, new Vector3(0, 0.75f, 0), new Vector3(2, 1.5f, 4), false);
		body.layer = CAR_LAYER;
		body.AddComponent<HitedCarCollider>();
		// Wheels sit at x = -1 and 1, 0.4 up, and 1.3 m ahead (front) or behind (rear); each array
		// lists left, then right.
		g.frontWheels = new Transform[] { wheel(c, -1, 1.3f), wheel(c, 1, 1.3f) };
		g.rearWheels = new Transform[] { wheel(c, -1, -1.3f), wheel(c, 1, -1.3f) };
		Make.obj(GUN_MOUNT, c.transform, new Vector3(0, 1f, 0.5f));
		return c;
	}

	/// <summary>
	/// Builds Wheel, then kolo under it, then kolo_model with the renderer under that; the outer
	/// Wheel transform is what the car's wheel arrays hold.
	/// </summary>
	static Transform wheel(GameObject car, float side, float z)
	{
		GameObject w = Make.obj("Wheel", car.transform, new Vector3(side, 0.4f, z));
		GameObject kolo = Make.obj("kolo", w.transform, Vector3.zero);
		model(Make.obj("kolo_model", kolo.transform, Vector3.zero), "wheel");
		return w.transform;
	}

	/// <summary>
	/// The name serves as prefab name, material name, shop name and description, and the id as
	/// destPrefabId too; each caller then sets the fields of its own kind on the returned
	/// component.
	/// </summary>
	static T item<T>(int id, string name, float price) where T : PartItem
	{
		GameObject g = EngineHost.makePrefab(name);
		model(g, name);
		T it = g.AddComponent<T>();
		it.id = id;
		it.destPrefabId = id;
		it.price = price;
		it.itemName = name;
		it.description = name;
		return it;
	}

	static GameObject engine(int id, string name, float price, float speed)
	{
		EngineItem e = item<EngineItem>(id, name, price);
		e.additionalSpeed = speed;
		return e.gameObject;
	}

	static GameObject wheels(int id, string name, float price, float angle)
	{
		WheelItem w = item<WheelItem>(id, name, price);
		w.angleModifier = angle;
		w.materialsArray = new Material[] { Make.material(name) };
		return w.gameObject;
	}

	static GameObject weapon(int id, string name, float price, float rate, float force, bool autoAim)
	{
		WeaponItem w = item<WeaponItem>(id, name, price);
		w.fireRate = rate;
		w.shootForce = force;
		// Auto-aim weapons get aim speed 2; -1 is written for the plain gun.
		w.autoAimSpeed = autoAim ? 2 : -1;
		gun(Make.obj("Gun", w.transform, Vector3.zero), autoAim);
		return w.gameObject;
	}

	/// <summary>A Gun (firing along -right of its reference) or an AutoAimGun (a tower turning to the
	/// target, a barrel, firing along -forward of its reference), its muzzle 3 m ahead, particles and
	/// a sound.</summary>
	static GameObject gun(GameObject g, bool autoAim)
	{
		Gun gn;
		// A plain gun hangs its reference, muzzle and particles directly on g, while an auto-aim
		// gun hangs them under g, then Tower, then Barrel, so they follow both turns.
		Transform barrel = g.transform;
		if (autoAim)
		{
			AutoAimGun a = g.AddComponent<AutoAimGun>();
			a.towerHorizontalRotation = Make.obj("Tower", g.transform, Vector3.zero);
			a.barrelVerticalMove = Make.obj("Barrel", a.towerHorizontalRotation.transform, Vector3.zero);
			barrel = a.barrelVerticalMove.transform;
			gn = a;
		}
		else gn = g.AddComponent<Gun>();
		model(g, "gun");
		g.AddComponent<AudioSource>();
		gn.shootSound = Make.clip("shot");
		gn.fireType = FireType.RAYCAST;
		gn.hitLayer = HIT_LAYERS;
		gn.weaponTransformReference = Make.obj("Reference", barrel, Vector3.zero).transform;
		// Yaw 90 turns the reference's right axis to (0, 0, -1), and yaw 180 turns its forward
		// axis to (0, 0, -1). In both cases the firing direction named above is the barrel's +z,
		// where the muzzle sits 3 m out.
		gn.weaponTransformReference.localRotation = Quaternion.Euler(0, autoAim ? 180 : 90, 0);
		gn.shootOrigin = Make.obj("Muzzle", barrel, new Vector3(0, 0, 3)).transform;
		GameObject p = Make.obj("Particles", barrel, new Vector3(0, 0, 3));
		p.AddComponent<ParticleEmitter>().emit = false;
		gn.shotParticles = p.AddComponent<GunParticles>();
		return g;
	}

	static GameObject mineItem(int id, string name, float price)
	{
		MineItem m = item<MineItem>(id, name, price);
		m.mineId = 0;
		m.shootForce = 300;
		return m.gameObject;
	}

	/// <summary>The dropped mine: a trigger sphere, blinking lights, the explosion and its sound.</summary>
	static GameObject mine(GameObject explosion)
	{
		GameObject g = EngineHost.makePrefab("Mine");
		SphereCollider c = g.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.center = new Vector3(0, 0.5f, 0);
		c.radius = 1;
		g.AddComponent<AudioSource>().clip = Make.clip("mine explosion");
		MeshRenderer body = model(g, "mine");
		MineAnimator anim = g.AddComponent<MineAnimator>();
		// Index 0 is the lit light and 1 the unlit one, both 0.3 m up; mineRenderers below reuses
		// both entries after the body.
		anim.minesRenderers = new MeshRenderer[] { model(Make.obj("LightOn", g.transform, Vector3.up * 0.3f), "light on"), model(Make.obj("LightOff", g.transform, Vector3.up * 0.3f), "light off") };
		MineExplosionScript m = g.AddComponent<MineExplosionScript>();
		m.explosionPrefab = explosion;
		m.explosionForce = 300;
		m.mineStrength = 30;
		m.mineObject = g;
		m.animator = anim;
		m.mineRenderers = new Renderer[] { body, anim.minesRenderers[0], anim.minesRenderers[1] };
		return g;
	}

	static GameObject emitter(string name)
	{
		GameObject g = EngineHost.makePrefab(name);
		g.AddComponent<ParticleEmitter>();
		return g;
	}

	/// <summary>The prize shown after a race: a holder with the "prize_cup" child, hidden until a cup
	/// material is set.</summary>
	static GameObject prize()
	{
		GameObject g = EngineHost.makePrefab("Prize");
		GameObject cup = Make.obj("prize_cup", g.transform, Vector3.zero);
		model(cup, "cup").enabled = false;
		EigMapPrizeCup p = cup.AddComponent<EigMapPrizeCup>();
		p.goldPrizeMaterial = Make.material("gold");
		p.silverPrizeMaterial = Make.material("silver");
		p.bronzePrizeMaterial = Make.material("bronze");
		return g;
	}
}
