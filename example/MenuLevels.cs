using UnityEngine;

/// <summary>Level 0 (intro) and level 1 (main menu), built from what their scripts look up.</summary>
public static class MenuLevels
{
	/// <summary>Registers levels 0 and 1, then the map and the tracks.</summary>
	public static void registerAll()
	{
		EngineHost.registerLevel(0, intro);
		EngineHost.registerLevel(1, menu);
		Tracks.register();
	}

	/// <summary>The intro: the camera (IntroGUIScript with PathScript) runs along its waypoints while
	/// captions fade; IntroCarScript drops the "Logo" onto the ground.</summary>
	public static void intro()
	{
		GameObject path = Make.obj("IntroPath", null, Vector3.zero);
		Vector3[] points = { new Vector3(0, 2, -20), new Vector3(0, 2, -10), new Vector3(5, 3, 0), new Vector3(0, 2, 5) };
		for (int i = 0; i < points.Length; i++) Make.obj("Waypoint" + i, path.transform, points[i]);
		GameObject cam = camera("Main Camera", points[0], Vector3.zero);
		IntroGUIScript gui = cam.AddComponent<IntroGUIScript>();
		gui.skin = Make.skin(cam, "intro");
		gui.multiCounterSkin = Make.skin(cam, "intro counter");
		PathScript p = cam.AddComponent<PathScript>();
		p.waypointContainer = path;
		p.moveSpeed = 2;
		Make.box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100), false);
		GameObject car = Make.obj("IntroCar", null, new Vector3(0, 0, 8));
		car.AddComponent<MeshRenderer>();
		car.AddComponent<IntroCarScript>();
		GameObject logo = Make.box("Logo", null, new Vector3(0, 8, 8), new Vector3(6, 2, 1), false);
		logo.AddComponent<MeshRenderer>();
		logo.AddComponent<Rigidbody>().isKinematic = true;
	}

	/// <summary>The main menu: GameManagerInstantiate (makes the kept "GameManager"), MenuScript with its
	/// skins and image buttons (textures named after what they do), the showroom spot in front of the
	/// camera, and the OUYA crosshair.</summary>
	public static void menu()
	{
		GameObject inst = Make.obj("GameManagerInstantiate", null, Vector3.zero);
		inst.AddComponent<GameManagerInstantiate>().prefabGameManager = Prefabs.gameManager.transform;
		GameObject target = Make.obj("CameraTarget", null, Vector3.zero);
		Make.box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40), false);
		camera("Main Camera", new Vector3(0, 3, -8), target.transform.position);

		GameObject go = Make.obj("Menu", null, Vector3.zero);
		go.AddComponent<AudioSource>().clip = Make.clip("horn");
		MenuScript m = go.AddComponent<MenuScript>();
		m.optionsMultiResSkin = Make.skin(go, "options");
		m.pagingSkin = Make.skin(go, "paging");
		m.carsSkin = Make.skin(go, "cars");
		m.carsSmallerLabelsSkin = Make.skin(go, "cars smaller labels");
		m.carsRightAlignLabelsSkin = Make.skin(go, "cars right align");
		m.shopSkin = Make.skin(go, "shop");
		m.introInfoSkin = Make.skin(go, "info");
		m.carsBigLabelSkin = new GUISkin();
		m.newsBoxSkin = new GUISkin();
		m.newsToShow = "NEWS\n\nBuy a car in the SHOP, tune it and arm it,\nthen tap GO and win cups on the map!";
		m.carsTXT = Make.tex("CARS");
		m.tuningTXT = Make.tex("TUNING");
		m.shopTXT = Make.tex("SHOP");
		m.goTXT = Make.tex("GO");
		m.optionsTXT = Make.tex("OPTIONS");
		m.iLikeTXT = Make.tex("I LIKE");
		m.addonTXT = Make.tex("ADDON");
		m.titleTXT = Make.tex("TITLE");
		m.titleTXT.width = 512;
		m.titleTXT.height = 128;
		m.carsStatsTXT = Make.tex("cars owned");
		m.goldPrizeTXT = Make.tex("gold cups");
		m.silverPrizeTXT = Make.tex("silver cups");
		m.bronzePrizeTXT = Make.tex("bronze cups");
		m.tablicaPrefab = EngineHost.makePrefab("Tablica");
		m.tablicaPrefab.AddComponent<MeshRenderer>();
		m.cameraTargetPosition = target.transform;

		GameObject cross = Make.obj("Crosshair", null, Vector3.zero);
		ControllerCrosshair c = cross.AddComponent<ControllerCrosshair>();
		c.crosshairTexture = Make.tex("CROSSHAIR");
		c.controllerHandlers = new GameObject[] { go };
	}

	static GameObject camera(string name, Vector3 position, Vector3 lookAt)
	{
		GameObject cam = Make.obj(name, null, position);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.LookAt(lookAt);
		return cam;
	}
}
