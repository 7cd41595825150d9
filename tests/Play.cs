using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, on a new PlayerPrefs file, and plays typed commands.</summary>
static class Play
{
	public static string prefs;

	/// <summary>A new game at the given level; keepPrefs starts again on the last game's file.</summary>
	public static void start(int level, bool keepPrefs = false)
	{
		string file = keepPrefs ? prefs : Path.GetTempFileName();
		EngineHost.reset();
		if (!keepPrefs) File.Delete(file);
		prefs = file;
		EngineHost.playerPrefsPath = file;
		Prefabs.build("http://127.0.0.1:8765/");
		MenuLevels.registerAll();
		EngineHost.loadLevel(level);
		EngineHost.runSeconds(0.2f);
	}

	public static void run(params string[] commands)
	{
		foreach (string c in commands) Program.command(c);
	}

	public static GameManagerScript gm { get { return GameObject.Find("GameManager").GetComponent<GameManagerScript>(); } }

	public static bool shows(string text)
	{
		return EngineHost.drawn.Exists(d => d.text != null && d.text.Contains(text));
	}

	/// <summary>A new game with the cheapest car bought and, if asked, the machine gun mounted in tuning;
	/// back on the main view.</summary>
	public static void newGame(bool gun = false)
	{
		start(1);
		run("click OK let's start the game!", "click SHOP", "click BUY");
		if (gun) run("click WEAPONS", "click BUY", "click RETURN TO GAME", "click TUNING", "tap 1061 427", "click MACHINE GUN", "click RETURN");
		else run("click RETURN TO GAME");
	}

	/// <summary>From the menu or the map: GO, past a congratulation, taps the location and confirms:
	/// the track's start info.</summary>
	public static void toLocation(int levelId)
	{
		run("axis Vertical 0");
		if (Application.loadedLevel == 1) run("click GO", "wait 1");
		if (shows("Now you will be called")) run("click BACK", "wait 1");
		GameObject g = Array.Find(GameObject.FindGameObjectsWithTag("MapObject"), o => o.GetComponent<EigMapLocation>().levelId == levelId);
		Vector3 p = Camera.main.WorldToScreenPoint(g.transform.position);
		run("tap " + (int)p.x + " " + (int)(Screen.height - p.y), "click START THIS RACE!", "wait 1");
	}
}
