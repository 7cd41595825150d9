// Stand-in for the Unity engine: camera, renderers, sound, screen, time, application, PlayerPrefs, WWW, Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		internal float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
		internal float aspect { get { return (float)Screen.width / Screen.height; } }
		public static Camera main { get { foreach (GameObject g in World.liveObjects()) { Camera c = g.GetComponent<Camera>(); if (c != null && c._enabled && g.tag == "MainCamera") return c; } return null; } }
		public static Camera mainCamera { get { return main; } }
		// Screen points have their origin at the bottom left, like Input.mousePosition.
		public Ray ScreenPointToRay(Vector3 p)
		{
			float th = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3((p.x / Screen.width * 2 - 1) * th * aspect, (p.y / Screen.height * 2 - 1) * th, 1);
			Vector3 d = transform.TransformDirection(local);
			return new Ray(transform.position + d * nearClipPlane, d);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float th = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
			return new Vector3((l.x / z / (th * aspect) + 1) * 0.5f * Screen.width, (l.y / z / th + 1) * 0.5f * Screen.height, l.z);
		}
	}

	public class Renderer : Component
	{
		internal bool _enabled = true;
		public Material material;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		// Seen by the main camera: its object's position lies within the view, between the clip planes.
		public bool isVisible
		{
			get
			{
				Camera c = Camera.main;
				if (!_enabled || !World.isLive(go) || c == null) return false;
				Vector3 p = c.WorldToScreenPoint(transform.position);
				return p.z > c.nearClipPlane && p.z < c.farClipPlane && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
			}
		}
	}
	public class MeshRenderer : Renderer { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		[NonSerialized] internal bool playing;
		public bool isPlaying { get { return playing && clip != null; } }
		/// <summary>
		/// Play and Stop only set a flag, and neither they nor PlayOneShot make any sound;
		/// isPlaying stays true until Stop is called, unlike Unity, where it turns false when a
		/// non-looping clip ends.
		/// </summary>
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class Animation : Behaviour
	{
		public bool playAutomatically = true, animateOnlyIfVisible = true;
		/// <summary>
		/// This stub always returns true and plays nothing, whereas Unity returns false when there
		/// is no default clip to play.
		/// </summary>
		public bool Play() { return true; }
		public void Stop() { }
	}

	public class ParticleEmitter : Component { public bool emit = true; }
	public class GUITexture : Behaviour { }

	public static class Screen
	{
		/// <summary>
		/// In this stub the screen is fixed at 1280 by 720 pixels and 160 dpi, whereas Unity
		/// reports the real screen or window size and the device's dpi.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 160; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class Time
	{
		internal static float _time, _delta = EngineHost.fixedDeltaTime, _levelStart, _real;
		internal static int _frame;
		internal static float _scale = 1;
		public static float time { get { return _time; } }
		public static float deltaTime { get { return _delta; } }
		public static float fixedDeltaTime { get { return EngineHost.fixedDeltaTime; } }
		public static float timeSinceLevelLoad { get { return _time - _levelStart; } }
		public static float timeScale { get { return _scale; } set { _scale = Math.Max(0, value); } }
		internal static void reset() { _time = _levelStart = _real = 0; _frame = 0; _scale = 1; _delta = EngineHost.fixedDeltaTime; }
	}

	public static class Application
	{
		internal static int _loaded, pending = -1;
		internal static bool quit;
		internal static List<string> urls = new List<string>();
		public static int loadedLevel { get { return _loaded; } }
		public static void LoadLevel(int index) { pending = index; }
		/// <summary>
		/// This stub only records the url and opens nothing, unlike Unity, which opens the url in
		/// the browser.
		/// </summary>
		public static void OpenURL(string url) { urls.Add(url); }
		public static void Quit() { quit = true; }
	}

	public static class Debug
	{
		static bool on { get { return Environment.GetEnvironmentVariable("UNITY_STUB_LOG") == "1"; } }
		/// <summary>
		/// This stub writes to standard error only when the UNITY_STUB_LOG environment variable is
		/// "1", unlike Unity, which always logs to its console.
		/// </summary>
		public static void Log(object message) { if (on) Console.Error.WriteLine(message); }
		internal static void LogError(object message) { if (on) Console.Error.WriteLine("Error: " + message); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	// Kept in memory and, when EngineHost.playerPrefsPath is set, in that file: one line per key, "type<TAB>key<TAB>value".
	public static class PlayerPrefs
	{
		internal static Dictionary<string, KeyValuePair<char, string>> data = new Dictionary<string, KeyValuePair<char, string>>();
		internal static string path;
		static string esc(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string unesc(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i]; b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		internal static void load()
		{
			if (path == null) return;
			data.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] p = line.Split('\t');
				if (p.Length == 3 && p[0].Length == 1) data[unesc(p[1])] = new KeyValuePair<char, string>(p[0][0], unesc(p[2]));
			}
		}
		internal static void Save()
		{
			if (path == null) return;
			List<string> lines = new List<string>();
			foreach (var kv in data) lines.Add(kv.Value.Key + "\t" + esc(kv.Key) + "\t" + esc(kv.Value.Value));
			File.WriteAllLines(path, lines);
		}
		/// <summary>
		/// In this stub every set writes the whole file at once, while Unity writes to disk only on
		/// Save or when the application quits.
		/// </summary>
		static void set(string key, char type, string v) { data[key] = new KeyValuePair<char, string>(type, v); Save(); }
		static string get(string key, char type) { KeyValuePair<char, string> v; return data.TryGetValue(key, out v) && v.Key == type ? v.Value : null; }
		public static void SetInt(string key, int value) { set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { set(key, 's', value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string s = get(key, 'i'); return s == null ? defaultValue : int.Parse(s, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		internal static float GetFloat(string key, float defaultValue) { string s = get(key, 'f'); return s == null ? defaultValue : float.Parse(s, CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return get(key, 's') ?? defaultValue; }
	}

	public sealed class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	// Posts the form (or gets the url) over HTTP in the background.
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		readonly Task task;
		volatile bool done;
		string _text = "", _error;
		public WWW(string url, WWWForm form)
		{
			task = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage r = form == null ? await client.GetAsync(url).ConfigureAwait(false)
						: await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
					string body = await r.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (r.IsSuccessStatusCode) _text = body; else _error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { _error = e.InnerException != null ? e.InnerException.Message : e.Message; }
				done = true;
			});
		}
		internal bool isDone { get { return done; } }
		public string text { get { return done ? _text : ""; } }
		public string error { get { return done ? _error : null; } }
		internal void waitDone() { try { task.Wait(TimeSpan.FromSeconds(20)); } catch (Exception) { } }
	}
}
