// Stand-in for the Unity engine: immediate-mode GUI that records each control drawn and answers the host's clicks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIContent
	{
		internal string text = "";
		internal Texture image;
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
	}
	public sealed class GUILayoutOption { }
	public static class GUIUtility
	{
		/// <summary>
		/// Does nothing in this stub, so later controls are recorded unrotated; Unity rotates the
		/// GUI matrix around the pivot.
		/// </summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}

	public static class GUI
	{
		// An area (BeginArea, scroll view): its screen rect, the layout cursor and the scroll offset.
		internal class Area { public Rect r; public float cursor, scroll; }
		internal static List<DrawnControl> drawn = new List<DrawnControl>();
		internal static Stack<Area> areas = new Stack<Area>();
		internal static string typed, typedNow;
		internal static Vector2? sliderAt, sliderNow;
		internal static float sliderValue, sliderValueNow;
		internal static bool clickUsed;

		public static GUISkin skin { get; set; }
		public static Color contentColor { get; set; }
		public static int depth { get; set; }
		public static bool enabled { get; set; }

		internal static void reset() { drawn.Clear(); areas.Clear(); typed = typedNow = null; sliderAt = sliderNow = null; clickUsed = false; begin(0); }
		internal static void beginFrame()
		{
			typedNow = typed; typed = null; sliderNow = sliderAt; sliderValueNow = sliderValue; sliderAt = null; clickUsed = false;
		}
		// Unity resets the GUI state for each OnGUI call.
		internal static void begin(int d) { skin = null; contentColor = Color.white; depth = d; enabled = true; areas.Clear(); }

		internal static Rect abs(Rect r)
		{
			if (areas.Count == 0) return r;
			Area a = areas.Peek();
			return new Rect(a.r.x + r.x, a.r.y + r.y - a.scroll, r.width, r.height);
		}
		internal static Rect record(string kind, Rect r, string text)
		{
			Rect a = abs(r);
			drawn.Add(new DrawnControl { kind = kind, rect = a, text = text ?? "", enabled = enabled });
			return a;
		}
		internal static bool clicked(Rect a)
		{
			if (!Input.clickNow.HasValue || clickUsed || !enabled || !a.Contains(Input.clickNow.Value)) return false;
			clickUsed = true;
			return true;
		}
		static string nameOf(Texture t) { return t == null ? "" : t.name; }
		static string textOf(GUIContent c) { return c == null ? "" : c.image == null ? (c.text ?? "") : string.IsNullOrEmpty(c.text) ? nameOf(c.image) : nameOf(c.image) + " " + c.text; }

		public static bool Button(Rect position, string text) { return clicked(record("Button", position, text)); }
		public static bool Button(Rect position, Texture image) { return clicked(record("Button", position, nameOf(image))); }
		public static void Label(Rect position, string text) { record("Label", position, text); }
		public static void Label(Rect position, GUIContent content) { record("Label", position, textOf(content)); }
		public static void Box(Rect position, string text) { record("Box", position, text); }
		public static void DrawTexture(Rect position, Texture image) { record("Texture", position, nameOf(image)); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { record("Texture", position, nameOf(image)); }
		public static string TextField(Rect position, string text, int maxLength)
		{
			record("TextField", position, text);
			if (typedNow == null || !enabled) return text;
			string t = typedNow; typedNow = null;
			return maxLength >= 0 && t.Length > maxLength ? t.Substring(0, maxLength) : t;
		}
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Rect a = record("Slider", position, value.ToString("0.##"));
			if (!sliderNow.HasValue || !enabled || !a.Contains(sliderNow.Value)) return value;
			sliderNow = null;
			return Mathf.Clamp(sliderValueNow, Math.Min(leftValue, rightValue), Math.Max(leftValue, rightValue));
		}
		public static int Toolbar(Rect position, int selected, string[] texts) { return grid("Toolbar", abs(position), selected, texts, texts.Length, position.height); }
		// Cells laid in rows of xCount across the rect's width; each cell is recorded and may take the click.
		internal static int grid(string kind, Rect a, int selected, string[] texts, int xCount, float rowH)
		{
			xCount = Math.Max(1, xCount);
			float w = a.width / xCount; int result = selected;
			for (int i = 0; i < texts.Length; i++)
			{
				Rect c = new Rect(a.x + (i % xCount) * w, a.y + (i / xCount) * rowH, w, rowH);
				drawn.Add(new DrawnControl { kind = kind, rect = c, text = texts[i] ?? "", enabled = enabled });
				if (clicked(c)) result = i;
			}
			return result;
		}
		internal static void EndGroup() { if (areas.Count > 0) areas.Pop(); }
	}

	public static class GUILayout
	{
		const float rowHeight = 50;
		public static void BeginArea(Rect screenRect) { GUI.areas.Push(new GUI.Area { r = GUI.abs(screenRect) }); }
		public static void EndArea() { GUI.EndGroup(); }
		/// <summary>
		/// Returns the position it was given, so scrolling never changes it in this stub; Unity
		/// returns the new position after the user scrolls.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			GUI.Area p = GUI.areas.Count > 0 ? GUI.areas.Peek() : new GUI.Area { r = new Rect(0, 0, Screen.width, Screen.height) };
			GUI.areas.Push(new GUI.Area { r = new Rect(p.r.x, p.r.y + p.cursor - p.scroll, p.r.width, Math.Max(0, p.r.height - p.cursor)), scroll = scrollPosition.y });
			return scrollPosition;
		}
		public static void EndScrollView() { GUI.EndGroup(); }
		/// <summary>
		/// The options are ignored and every row is 50 high in this stub, while Unity sizes the
		/// cells from the skin and the options.
		/// </summary>
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			float h = rowHeight;
			GUI.Area a = GUI.areas.Count > 0 ? GUI.areas.Peek() : new GUI.Area { r = new Rect(0, 0, Screen.width, Screen.height) };
			Rect r = new Rect(a.r.x, a.r.y + a.cursor - a.scroll, a.r.width, 0);
			int result = GUI.grid("SelectionGrid", r, selected, texts, xCount, h);
			a.cursor += h * ((texts.Length + Math.Max(1, xCount) - 1) / Math.Max(1, xCount));
			return result;
		}
	}
}
