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
}
