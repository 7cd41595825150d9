/*
 * Builds the prefabs, registers the levels, loads the intro and then plays one command per input
 * line, printing the drawn texts after most of them. Each command turns into EngineHost or
 * OuyaExampleCommon input followed by a number of frames or game seconds. report runs after every
 * line and prints only what is new since the last time, using its two counters. shown and
 * fingersAt carry state from one command to a later one: show fills shown for click #N, and touch
 * keeps fingersAt so fingers stay down between commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>The engine's host: builds the levels, loads the intro, runs frames and plays the typed
/// commands, one a line, until EOF or quit.</summary>
public static class Program
{
	/// <summary>
	/// The numbered list from the last show; click #N reads entry N-1 of it. It stays empty until
	/// show runs, so click #N before that finds nothing.
	/// </summary>
	static List<DrawnControl> shown = new List<DrawnControl>();
	/// <summary>
	/// How many entries of EngineHost.openedUrls and EngineHost.errors report has already printed.
	/// </summary>
	static int urlsSeen, errorsSeen;
	/// <summary>
	/// The fingers held down, in screen coordinates with y measured from the bottom; the index is
	/// the finger id.
	/// </summary>
	static Vector2[] fingersAt = new Vector2[0];

	public static int Main(string[] args)
	{
		// A command-line flag wins over the environment variable, which wins over the default.
		string prefs = setting(args, "--prefs", "GAME_PREFS", "game.prefs");
		string server = setting(args, "--server", "GAME_SERVER", "http://127.0.0.1:8765/");
		EngineHost.playerPrefsPath = prefs;
		// This must run before the --touch check, which reads Prefabs.gameManager.
		Prefabs.build(server);
		// --touch: a touch device (GameManagerScript.touchSupportEnabled, multitouch): on-screen driving controls.
		if (Array.IndexOf(args, "--touch") >= 0) { Prefabs.gameManager.GetComponent<GameManagerScript>().touchSupportEnabled = true; Input.multiTouchEnabled = true; }
		MenuLevels.registerAll();
		EngineHost.loadLevel(0);
		// Lets the intro start before the first command is read.
		frames(5);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped, so a command script can hold
			// comments.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (line == "quit") break;
			// A bad command prints only its message and the loop goes on, for example a missing
			// argument or a number that does not parse.
			try { command(line); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			report();
			if (EngineHost.quitRequested) break;
		}
		return 0;
	}

	static string setting(string[] args, string flag, string env, string def)
	{
		int i = Array.IndexOf(args, flag);
		// A flag given as the last argument, with no value after it, falls through to the
		// environment variable.
		if (i >= 0 && i + 1 < args.Length) return args[i + 1];
		return Environment.GetEnvironmentVariable(env) ?? def;
	}

	static void frames(int n) { for (int i = 0; i < n; i++) EngineHost.runFrame(); }
	static float num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	static string clean(string s) { return s.Replace("\n", " ").Trim(); }

	public static void command(string line)
	{
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// rest is the line after the first word with its inner spaces kept, so "click CITY RACE"
		// gives "CITY RACE". Only cmd is lowercased.
		string cmd = w[0].ToLowerInvariant(), rest = line.Substring(w[0].Length).Trim();
		switch (cmd)
		{
			// show, urls and unknown commands return early and skip the state line.
			case "show": show(); return;
			case "click": click(rest); break;
			case "tap": EngineHost.click(num(w[1]), num(w[2])); EngineHost.runSeconds(0.5f); break;
			// The key is down for exactly one frame. The half second after it lets the effect play
			// out.
			case "press": EngineHost.setKey(rest, true); frames(1); EngineHost.setKey(rest, false); EngineHost.runSeconds(0.5f); break;
			case "hold": EngineHost.setKey(rest, true); frames(1); break;
			case "release": EngineHost.setKey(rest, false); frames(1); break;
			case "axis": EngineHost.setAxis(w[1], num(w[2])); frames(1); break;
			case "button": EngineHost.setButton(w[1], w[2] == "down"); frames(1); break;
			case "ouya":
				// hold and release leave the button in that state. A plain "ouya a" holds it for
				// three frames and then lets go.
				if (w[1] == "hold" || w[1] == "release") { OuyaExampleCommon.setButton(ouya("BUTTON_", w[2]), w[1] == "hold"); frames(1); break; }
				OuyaExampleCommon.setButton(ouya("BUTTON_", w[1]), true); frames(3);
				OuyaExampleCommon.setButton(ouya("BUTTON_", w[1]), false); EngineHost.runSeconds(0.5f); break;
			case "stick": OuyaExampleCommon.setAxis(ouya("AXIS_", w[1]), num(w[2])); frames(1); break;
			case "accel": EngineHost.setAcceleration(new Vector3(num(w[1]), num(w[2]), num(w[3]))); frames(1); break;
			case "touch": touch(w); break;
			case "type": EngineHost.typeText(rest); frames(1); break;
			// Drags the first drawn slider at its centre. With no slider drawn, only the frame
			// runs.
			case "slider": { DrawnControl s = EngineHost.drawn.Find(d => d.kind == "Slider"); if (s != null) EngineHost.setSlider(s.rect.center.x, s.rect.center.y, num(w[1])); frames(1); break; }
			case "wait": EngineHost.runSeconds(num(w[1])); break;
			case "urls": foreach (string u in EngineHost.openedUrls) Console.WriteLine(u); return;
			default: Console.WriteLine("unknown command: " + cmd); return;
		}
		Console.WriteLine(state());
	}

	static OuyaSDK.KeyEnum ouya(string prefix, string name)
	{
		string n = name.ToUpperInvariant();
		// "a" becomes "BUTTON_A", while "button_a" keeps its prefix. An unknown name makes
		// Enum.Parse throw.
		return (OuyaSDK.KeyEnum)Enum.Parse(typeof(OuyaSDK.KeyEnum), n.StartsWith(prefix) ? n : prefix + n);
	}

	/// <summary>touch X Y [X2 Y2] (GUI coordinates): fingers go down there, or move there when already
	/// down, and stay; touch up lifts them.</summary>
	static void touch(string[] w)
	{
		// "touch up" gives zero fingers. A trailing odd coordinate is dropped: "touch 10 20 30"
		// gives one finger at (10, Screen.height - 20).
		Vector2[] at = new Vector2[w.Length > 1 && w[1] == "up" ? 0 : (w.Length - 1) / 2];
		for (int i = 0; i < at.Length; i++) at[i] = new Vector2(num(w[2 * i + 1]), Screen.height - num(w[2 * i + 2]));
		// Fingers past the new count are sent as Ended at their old spot. For example, two fingers
		// down followed by "touch 5 5" ends finger 1.
		Touch[] now = new Touch[Math.Max(at.Length, fingersAt.Length)];
		for (int i = 0; i < now.Length; i++)
			now[i] = i >= at.Length ? new Touch(i, fingersAt[i], TouchPhase.Ended)
				: new Touch(i, at[i], i >= fingersAt.Length ? TouchPhase.Began : at[i] == fingersAt[i] ? TouchPhase.Stationary : TouchPhase.Moved);
		EngineHost.setTouches(now);
		frames(1);
		fingersAt = at;
		// The second frame reports every finger as Stationary, so Began or Moved is seen for one
		// frame only.
		now = new Touch[at.Length];
		for (int i = 0; i < at.Length; i++) now[i] = new Touch(i, at[i], TouchPhase.Stationary);
		EngineHost.setTouches(now);
		frames(1);
	}

	static bool clickable(DrawnControl d)
	{
		return d.enabled && (d.kind == "Button" || d.kind == "Toolbar" || d.kind == "SelectionGrid" || d.kind == "Texture");
	}

	/// <summary>click TEXT: the first enabled button, toolbar or grid cell, or image, whose text equals
	/// TEXT, else contains it (then any drawn text); click #N: the Nth control of the last show.</summary>
	static void click(string text)
	{
		DrawnControl hit = null;
		if (text.StartsWith("#"))
		{
			int n = int.Parse(text.Substring(1));
			// N outside 1..shown.Count leaves hit null.
			if (n >= 1 && n <= shown.Count) hit = shown[n - 1];
		}
		else
		{
			string t = text.ToLowerInvariant();
			// Controls whose centre lies on the screen come first: one still sliding in or out is taken only when none on it matches.
			Predicate<DrawnControl> onScreen = d => d.rect.center.x >= 0 && d.rect.center.x <= Screen.width && d.rect.center.y >= 0 && d.rect.center.y <= Screen.height;
			List<DrawnControl> all = EngineHost.drawn.FindAll(onScreen);
			all.AddRange(EngineHost.drawn.FindAll(d => !onScreen(d)));
			// There are three passes: clickable text equal to the argument, clickable text
			// containing it, then any text containing it. The match ignores case and treats
			// newlines as spaces.
			hit = all.Find(d => clickable(d) && clean(d.text).ToLowerInvariant() == t)
				?? all.Find(d => clickable(d) && clean(d.text).ToLowerInvariant().Contains(t))
				?? all.Find(d => d.text.Length > 0 && clean(d.text).ToLowerInvariant().Contains(t));
		}
		if (hit == null) { Console.WriteLine("nothing to click: " + text); return; }
		EngineHost.click(hit.rect.x + hit.rect.width / 2, hit.rect.y + hit.rect.height / 2);
		EngineHost.runSeconds(0.5f);
	}

	/// <summary>The level and the distinct texts drawn in the last frame, on one line.</summary>
	static string state()
	{
		List<string> texts = new List<string>();
		foreach (DrawnControl d in EngineHost.drawn)
		{
			string t = clean(d.text);
			// Duplicate texts are dropped and the first-seen order is kept.
			if (t.Length > 0 && !texts.Contains(t)) texts.Add(t);
		}
		return "level " + Application.loadedLevel + ": " + string.Join(" | ", texts);
	}

	/// <summary>The drawn controls, numbered, and on a map the locations a player could tap.</summary>
	static void show()
	{
		Console.WriteLine("level " + Application.loadedLevel);
		shown = new List<DrawnControl>(EngineHost.drawn);
		for (int i = 0; i < shown.Count; i++) Console.WriteLine("#" + (i + 1) + " " + shown[i].ToString().Replace("\n", "\\n"));
		Camera cam = Camera.main;
		if (cam == null) return;
		Console.WriteLine("camera at " + cam.transform.position);
		foreach (GameObject g in GameObject.FindGameObjectsWithTag("MapObject"))
		{
			Vector3 p = cam.WorldToScreenPoint(g.transform.position);
			// A point with z at or below 0 lies behind the camera and is skipped.
			if (p.z <= 0) continue;
			EigMapLocation loc = g.GetComponent<EigMapLocation>();
			Transform cup = g.transform.Find("prize_cup");
			string title = loc != null ? clean(loc.levelTitle ?? "") + (loc.isLocked() ? " (locked)" : "") : g.name;
			if (cup != null && cup.renderer != null && cup.renderer.enabled) title += " (" + cup.renderer.material.name + " cup)";
			// y is flipped to GUI coordinates, so the printed point can be given to tap as it is.
			Console.WriteLine("location \"" + title + "\" at (" + (int)p.x + "," + (int)(Screen.height - p.y) + ")");
		}
	}

	/// <summary>What happened besides the screen: URLs opened, quit, script errors.</summary>
	static void report()
	{
		List<string> urls = EngineHost.openedUrls;
		for (; urlsSeen < urls.Count; urlsSeen++) Console.WriteLine("opened URL " + urls[urlsSeen]);
		List<string> errs = EngineHost.errors, lines = new List<string>();
		// Only the first line of each new error is printed, and repeats within one batch are
		// printed once.
		for (; errorsSeen < errs.Count; errorsSeen++) if (!lines.Contains(errs[errorsSeen].Split('\n')[0])) lines.Add(errs[errorsSeen].Split('\n')[0]);
		foreach (string e in lines) Console.WriteLine("script error: " + e);
		if (EngineHost.quitRequested) Console.WriteLine("quit requested");
	}
}
