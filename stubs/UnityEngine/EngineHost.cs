// Stand-in for the Unity engine's host side: the only members beyond Unity's own, used by the
// example and the tests to drive the engine stand-in (levels, frames, input, what was drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>One control drawn by an OnGUI pass: kind (Button, Label, Box, Texture, TextField,
	/// Slider, Toolbar, SelectionGrid), its screen rectangle (GUI coordinates, y down), text or
	/// texture name, and whether GUI.enabled held.</summary>
	public class DrawnControl
	{
		public string kind;
		public Rect rect;
		public string text;
		public bool enabled;
		public override string ToString() { return kind + " \"" + text + "\" at (" + rect.x + "," + rect.y + " " + rect.width + "x" + rect.height + ")" + (enabled ? "" : " disabled"); }
	}

	public static class EngineHost
	{
		public const float fixedDeltaTime = 0.02f;   // one frame = one fixed step

		// Empties the world (prefabs too), time, input, GUI records, levels, URLs, quit flag and PlayerPrefs.
		public static void reset()
		{
			World.reset(); Time.reset(); Input.reset(); GUI.reset(); Physics.reset();
			Application._loaded = 0; Application.pending = -1; Application.quit = false; Application.urls.Clear();
			PlayerPrefs.data.Clear(); PlayerPrefs.path = null;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Random.rng = new System.Random(1);
		}
		public static void registerLevel(int index, Action builder) { World.levels[index] = builder; }
		// A new object kept out of the scene, like a prefab asset: not found, gets no messages, survives level loads.
		public static GameObject makePrefab(string name) { GameObject g = new GameObject(name); g.isPrefab = true; return g; }
		public static void loadLevel(int index) { World.loadLevel(index); }
		public static void runFrame() { World.runFrame(); }
		// Frames until that much unscaled time passed.
		public static void runSeconds(float seconds) { float end = Time._real + seconds - fixedDeltaTime * 0.5f; while (Time._real < end) World.runFrame(); }
		public static string playerPrefsPath { get { return PlayerPrefs.path; } set { PlayerPrefs.path = value; PlayerPrefs.load(); } }
		public static void setKey(KeyCode key, bool down) { Input.setKey(Input.keyName(key), down); }
		public static void setKey(string name, bool down) { Input.setKey(name, down); }
		public static void setAxis(string name, float value) { Input.setAxis(name, value); }
		public static void setButton(string name, bool down) { Input.setButton(name, down); }
		public static void setAcceleration(Vector3 a) { Input.setAcceleration(a); }
		public static void setTouches(params Touch[] touches) { Input.setTouches(touches); }
		// GUI coordinates: next frame the mouse goes down there and a GUI.Button in it returns true; up the frame after.
		public static void click(float x, float y) { Input.click(x, y); }
		public static void setMouse(float x, float y, bool down) { Input.setMouse(x, y, down); }
		public static void typeText(string text) { GUI.typed = text; }
		public static void setSlider(float x, float y, float value) { GUI.sliderAt = new Vector2(x, y); GUI.sliderValue = value; }
		public static List<DrawnControl> drawn { get { return GUI.drawn; } }
		public static List<string> openedUrls { get { return Application.urls; } }
		public static bool quitRequested { get { return Application.quit; } }
		// Exceptions thrown by scripts' messages and coroutines (also written to Console.Error).
		public static List<string> errors { get { return World.errors; } }
	}
}
