// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, assets and attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal static int nextId;
		internal int id = ++nextId;
		internal string _name = "";
		internal bool dead;
		public string name { get { return getName(); } set { setName(value); } }
		internal virtual string getName() { return _name; }
		internal virtual void setName(string v) { _name = v; }

		internal static bool alive(Object o) { return (object)o != null && !o.dead; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null, bn = (object)b == null;
			if (an && bn) return true;
			if (bn) return !alive(a);
			if (an) return !alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && dead); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original) { return World.instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return World.instantiate(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)World.instantiate(original, null, null); }
		public static void Destroy(Object obj) { World.destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { World.destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target) { World.dontDestroy(target); }
		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
		// An array of the type asked for, as Unity's, so that callers may cast it (e.g. to GameObject[]).
		public static Object[] FindObjectsOfType(Type type) { List<Object> l = World.findObjects(type); Array a = Array.CreateInstance(type, l.Count); ((ICollection)l).CopyTo(a, 0); return (Object[])a; }
		public static Object FindObjectOfType(Type type) { List<Object> l = World.findObjects(type); return l.Count > 0 ? l[0] : null; }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal Transform _transform;
		internal bool activeSelfFlag = true, isPrefab, keepOnLoad;
		string _tag = "Untagged";
		public int layer;

		public GameObject(string name, params Type[] components)
		{
			_name = name;
			_transform = new Transform();
			_transform.go = this;
			comps.Add(_transform);
			World.register(this);
			foreach (Type t in components) AddComponent(t);
		}
		public Transform transform { get { return _transform; } }
		public string tag { get { return _tag; } set { _tag = value ?? "Untagged"; } }
		public bool active { get { return activeInHierarchy; } set { World.setActive(this, value); } }
		internal bool activeInHierarchy { get { return activeSelfFlag && (_transform._parent == null || _transform._parent.go.activeInHierarchy); } }
		internal bool isPrefabPart { get { return _transform.root.go.isPrefab; } }

		public T AddComponent<T>() where T : Component { return (T)World.addComponent(this, typeof(T)); }
		public Component AddComponent(Type type) { return World.addComponent(this, type); }
		internal Component GetComponent(Type type) { foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
		public T GetComponent<T>() { foreach (Component c in comps) if (c is T) return (T)(object)c; return default(T); }
		public T[] GetComponents<T>() { List<T> l = new List<T>(); foreach (Component c in comps) if (c is T) l.Add((T)(object)c); return l.ToArray(); }
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T t = GetComponent<T>();
			if (t != null) return t;
			foreach (Transform c in _transform.children) { t = c.go.GetComponentInChildren<T>(); if (t != null) return t; }
			return default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		internal T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> l = new List<T>(); collect(l, includeInactive); return l.ToArray(); }
		void collect<T>(List<T> l, bool inactive)
		{
			if (!inactive && !activeInHierarchy) return;
			foreach (Component c in comps) if (c is T) l.Add((T)(object)c);
			foreach (Transform c in _transform.children) c.go.collect(l, inactive);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		internal AudioSource audio { get { return GetComponent<AudioSource>(); } }
		internal Animation animation { get { return GetComponent<Animation>(); } }

		public void SendMessage(string methodName, object value) { World.sendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { World.sendMessage(this, methodName, value, true, options); }

		public static GameObject Find(string name) { return World.find(name); }
		public static GameObject FindWithTag(string tag) { foreach (GameObject g in World.liveObjects()) if (g.tag == tag) return g; return null; }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return World.liveObjects().FindAll(g => g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		internal GameObject go;
		internal override string getName() { return go != null ? go.name : _name; }
		internal override void setName(string v) { if (go != null) go.name = v; else _name = v; }
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go._transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return go.audio; } }
		public Animation animation { get { return go.animation; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		internal T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;
		[NonSerialized] internal int guiDepth;
		public Coroutine StartCoroutine(IEnumerator routine) { return World.startCoroutine(this, routine); }
		public void StopAllCoroutines() { World.stopCoroutines(this); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { World.invoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { World.cancelInvoke(this); }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float waitUntil;
		internal int frame;
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	// Assets: plain holders with a name.
	public class Texture : Object
	{
		internal int _w, _h;
		public virtual int width { get { return _w; } set { _w = value; } }
		public virtual int height { get { return _h; } set { _h = value; } }
	}
	public class Texture2D : Texture
	{
		internal Color32[] pixels;
		public Texture2D(int width, int height) { _w = width; _h = height; }
		/// <summary>
		/// This stub ignores the format and mipmap arguments, whereas Unity creates the texture in
		/// that format, with mipmaps when asked.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
		public Color32[] GetPixels32() { return pixels ?? new Color32[_w * _h]; }
		/// <summary>
		/// This stub has an empty body, so pixels stay only in the array, while Unity's Apply
		/// uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }
	}
	public class Material : Object { }
	public class AudioClip : Object { }
	public class GUISkin : Object { }
}
