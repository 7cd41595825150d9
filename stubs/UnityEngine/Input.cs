// Stand-in for the Unity engine: Input, holding what the host set (keys, axes, buttons, mouse, touches, tilt).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// Held now; went down / up since the previous frame (host events), and those of the current frame.
		static HashSet<string> held = new HashSet<string>(), downEv = new HashSet<string>(), upEv = new HashSet<string>(), downNow = new HashSet<string>(), upNow = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Vector2 mouseGui;
		internal static Vector2? clickAt, clickNow;
		static bool releaseNext;
		static Touch[] touches = new Touch[0];
		static Vector3 accel;
		public static bool multiTouchEnabled { get; set; }

		internal static void reset()
		{
			held.Clear(); downEv.Clear(); upEv.Clear(); downNow.Clear(); upNow.Clear(); axes.Clear();
			mouseGui = Vector2.zero; clickAt = clickNow = null; releaseNext = false; touches = new Touch[0]; accel = Vector3.zero; multiTouchEnabled = false;
		}

		internal static string keyName(KeyCode k)
		{
			switch (k)
			{
				case KeyCode.Space: return "space";
				case KeyCode.Escape: return "escape";
				case KeyCode.Return: return "return";
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.Menu: return "menu";
				case KeyCode.Mouse0: return "mouse 0";
			}
			if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return ((char)('0' + (k - KeyCode.Alpha0))).ToString();
			return k.ToString().ToLowerInvariant();
		}
		static string norm(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			KeyCode k;
			if (n.Length > 1 && Enum.TryParse(name.Trim(), true, out k) && !char.IsDigit(n[0])) return keyName(k);
			return n == "enter" ? "return" : n == "esc" ? "escape" : n;
		}

		internal static void set(string id, bool down)
		{
			if (down && held.Add(id)) downEv.Add(id);
			else if (!down && held.Remove(id)) upEv.Add(id);
		}
		internal static void setKey(string name, bool down) { set("k:" + norm(name), down); }
		internal static void setButton(string name, bool down) { set("b:" + name, down); }
		internal static void setAxis(string name, float v) { axes[name] = v; }
		internal static void setAcceleration(Vector3 a) { accel = a; }
		internal static void setTouches(Touch[] t) { touches = t ?? new Touch[0]; }
		internal static void setMouse(float x, float y, bool down) { mouseGui = new Vector2(x, y); set("m:0", down); }
		internal static void click(float x, float y) { clickAt = new Vector2(x, y); }

		// At the start of a frame: what went down or up since the last one becomes this frame's.
		internal static void beginFrame()
		{
			if (releaseNext) { set("m:0", false); releaseNext = false; }
			clickNow = clickAt; clickAt = null;
			if (clickNow.HasValue) { mouseGui = clickNow.Value; set("m:0", true); releaseNext = true; }
			downNow = new HashSet<string>(downEv); upNow = new HashSet<string>(upEv);
			downEv.Clear(); upEv.Clear();
		}

		public static bool GetKey(KeyCode key) { return held.Contains("k:" + keyName(key)); }
		public static bool GetKey(string name) { return held.Contains("k:" + norm(name)); }
		public static bool GetKeyDown(KeyCode key) { return downNow.Contains("k:" + keyName(key)); }
		public static bool GetButton(string buttonName) { return held.Contains("b:" + buttonName); }
		/// <summary>
		/// An axis that was never set gives 0 in this stub; Unity throws an ArgumentException for
		/// an axis that is not set up in its input manager.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
		/// <summary>
		/// Returns the same stored value as GetAxis in this stub; in Unity GetAxis is smoothed for
		/// keys while GetAxisRaw is not.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static bool GetMouseButton(int button) { return held.Contains("m:" + button); }
		public static bool GetMouseButtonDown(int button) { return downNow.Contains("m:" + button); }
		public static bool GetMouseButtonUp(int button) { return upNow.Contains("m:" + button); }
		public static Vector3 mousePosition { get { return new Vector3(mouseGui.x, Screen.height - mouseGui.y, 0); } }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 acceleration { get { return accel; } }
		public static void ResetInputAxes() { axes.Clear(); held.Clear(); downEv.Clear(); upEv.Clear(); downNow.Clear(); upNow.Clear(); }
	}
}
