// Stand-in for the Unity engine: the world (objects, messages, frame loop, coroutines, Instantiate, Destroy, levels).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		class Inv { public MonoBehaviour b; public string m; public float next, rate; }
		static List<Inv> invokes = new List<Inv>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		internal static bool inBuilder;
		internal static Dictionary<int, Action> levels = new Dictionary<int, Action>();
		internal static List<string> errors = new List<string>();
		static HashSet<string> shown = new HashSet<string>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static void reset()
		{
			foreach (GameObject g in objects) { g.dead = true; foreach (Component c in g.comps) c.dead = true; }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); pendingAwake.Clear();
			inBuilder = false; levels.Clear(); errors.Clear(); shown.Clear();
		}

		internal static void register(GameObject g) { objects.Add(g); }
		internal static bool isLive(GameObject g) { return g != null && !g.dead && g.activeInHierarchy && !g.isPrefabPart; }
		internal static List<GameObject> liveObjects() { return objects.FindAll(isLive); }

		internal static GameObject find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			int slash = name.Length > 1 ? name.IndexOf('/', 1) : -1;
			foreach (GameObject g in liveObjects())
			{
				if (slash < 0) { if (g.name == name.TrimStart('/')) return g; continue; }
				if (name[0] == '/' && g.transform._parent != null) continue;
				if (g.name != name.Substring(name[0] == '/' ? 1 : 0, slash - (name[0] == '/' ? 1 : 0))) continue;
				Transform t = g.transform.Find(name.Substring(slash + 1));
				if (t != null && isLive(t.go)) return t.go;
			}
			return null;
		}

		internal static List<Object> findObjects(Type type)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject g in liveObjects())
			{
				if (type.IsInstanceOfType(g)) l.Add(g);
				foreach (Component c in g.comps) if (type.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}

		internal static Component addComponent(GameObject go, Type t)
		{
			if (t == typeof(Transform)) return go.transform;
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && go.GetComponent(r.m_Type0) == null) addComponent(go, r.m_Type0);
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = go;
			go.comps.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) { behaviours.Add(b); awake(b); }
			return c;
		}

		static void awake(MonoBehaviour b) { if (inBuilder) pendingAwake.Add(b); else tryAwake(b); }
		/// <summary>
		/// Only Awake is sent when a behaviour wakes, here and when an object is activated; Unity
		/// follows it with OnEnable, and deactivation in Unity also sends OnDisable, where this
		/// stub only stops coroutines.
		/// </summary>
		static void tryAwake(MonoBehaviour b)
		{
			if (b.awoken || b.dead || !isLive(b.go)) return;
			b.awoken = true;
			call(b, "Awake", null, false);
		}

		internal static void setActive(GameObject g, bool v)
		{
			g.activeSelfFlag = v;
			foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>(true))
				if (v) { if (!inBuilder) tryAwake(b); }
				else stopCoroutines(b);
		}

		internal static void dontDestroy(Object target)
		{
			GameObject g = target as GameObject ?? (target is Component ? ((Component)target).go : null);
			if (g != null) g.transform.root.go.keepOnLoad = true;
		}

		// Messages: the most derived declaration with that name, of any visibility, with no or one parameter.
		static MethodInfo method(Type t, string name)
		{
			var key = (t, name);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type x = t; m == null && x != null && x != typeof(MonoBehaviour); x = x.BaseType)
				foreach (MethodInfo mi in x.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1) { m = mi; break; }
			methods[key] = m;
			return m;
		}

		internal static bool has(MonoBehaviour b, string name) { return method(b.GetType(), name) != null; }

		internal static bool call(MonoBehaviour b, string name, object arg, bool hasArg)
		{
			MethodInfo m = method(b.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { hasArg ? arg : (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
			try
			{
				object r = m.Invoke(b, args);
				if (r is IEnumerator) startCoroutine(b, (IEnumerator)r);
			}
			catch (TargetInvocationException e) { report(b.GetType().Name + "." + name, e.InnerException ?? e); }
			catch (ArgumentException e) { report(b.GetType().Name + "." + name, e); }
			return true;
		}

		static void report(string where, Exception e)
		{
			string line = "Exception in " + where + ": " + e.GetType().Name + ": " + e.Message;
			errors.Add(line + "\n" + e.StackTrace);
			Console.Error.WriteLine(shown.Add(line) ? line + "\n" + e.StackTrace : line);
		}

		internal static void message(GameObject g, string name, object arg)
		{
			foreach (Component c in g.comps.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.dead && b.awoken) call(b, name, arg, true);
			}
		}

		internal static void sendMessage(GameObject g, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool any = false;
			foreach (Component c in g.comps.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.dead) any |= call(b, name, value, hasValue);
			}
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// Coroutines
		internal static Coroutine startCoroutine(MonoBehaviour b, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = b };
			if (routine == null) { c.done = true; return c; }
			c.stack.Push(routine);
			coroutines.Add(c);
			advance(c);
			return c;
		}
		internal static void stopCoroutines(MonoBehaviour b) { foreach (Coroutine c in coroutines) if (c.owner == (object)b) c.done = true; }

		static void advance(Coroutine c)
		{
			c.frame = Time._frame;
			c.wait = null;
			while (c.stack.Count > 0)
			{
				IEnumerator e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { report(c.owner.GetType().Name + " coroutine", ex); c.done = true; return; }
				if (!more) { c.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.wait = y;
				if (y is WaitForSeconds) c.waitUntil = Time._time + ((WaitForSeconds)y).seconds;
				return;
			}
			c.done = true;
		}

		static bool ready(Coroutine c)
		{
			object w = c.wait;
			if (w is WaitForSeconds) return Time._time >= c.waitUntil;
			if (w is WWW) { ((WWW)w).waitDone(); return ((WWW)w).isDone; }
			if (w is Coroutine) return ((Coroutine)w).done;
			return true;
		}

		static void stepCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && (c.owner.dead || !isLive(c.owner.go))) c.done = true;
				if (c.done || c.frame == Time._frame || !ready(c)) continue;
				advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// Invoke / InvokeRepeating, on scaled time
		internal static void invoke(MonoBehaviour b, string m, float time, float rate) { invokes.Add(new Inv { b = b, m = m, next = Time._time + time, rate = rate }); }
		internal static void cancelInvoke(MonoBehaviour b) { invokes.RemoveAll(i => i.b == (object)b); }
		static void stepInvokes()
		{
			foreach (Inv i in invokes.ToArray())
			{
				if (i.b.dead) { invokes.Remove(i); continue; }
				for (int n = 0; n < 100 && Time._time >= i.next && isLive(i.b.go) && invokes.Contains(i); n++)
				{
					if (i.rate <= 0) invokes.Remove(i); else i.next += i.rate;
					call(i.b, i.m, null, false);
				}
			}
		}

		// Destroy: at the end of the frame, or after t seconds of scaled time.
		internal static void destroy(Object obj, float t) { if ((object)obj != null && !obj.dead) destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time._time + t)); }
		internal static void destroyNow(Object obj)
		{
			if ((object)obj == null || obj.dead) return;
			GameObject g = obj as GameObject;
			Component comp = obj as Component;
			if (g != null)
			{
				List<GameObject> tree = new List<GameObject>();
				foreach (Transform t in g.GetComponentsInChildren<Transform>(true)) tree.Add(t.go);
				foreach (GameObject x in tree)
					foreach (Component c in x.comps.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.dead) call((MonoBehaviour)c, "OnDestroy", null, false);
				if (g.transform._parent != null) g.transform._parent.children.Remove(g.transform);
				foreach (GameObject x in tree)
				{
					x.dead = true;
					foreach (Component c in x.comps) { c.dead = true; if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c); }
				}
				objects.RemoveAll(o => o.dead);
			}
			else if (comp != null)
			{
				// Destroying a Transform is silently ignored here; Unity also refuses it but logs
				// an error.
				if (comp is Transform) return;
				MonoBehaviour b = comp as MonoBehaviour;
				if (b != null && b.awoken) call(b, "OnDestroy", null, false);
				comp.dead = true;
				comp.go.comps.Remove(comp);
				if (b != null) behaviours.Remove(b);
			}
			else obj.dead = true;
		}

		// Instantiate: a new tree of objects and fresh component instances, then the serialized fields copied.
		internal static Object instantiate(Object orig, Vector3? pos, Quaternion? rot)
		{
			if ((object)orig == null || orig.dead) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject src = orig as GameObject ?? (orig is Component ? ((Component)orig).go : null);
			if (src == null)
			{
				Object o = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(orig, null);
				o.id = ++Object.nextId;
				o.name = orig.name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = cloneTree(src, map, pairs);
			foreach (var p in pairs) copyFields(p.Key, p.Value, map);
			root.name = src.name + "(Clone)";
			root.transform.lp = pos ?? src.transform.position;
			root.transform.lr = rot ?? src.transform.rotation;
			foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>(true)) awake(b);
			return map[orig];
		}

		static GameObject cloneTree(GameObject s, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject d = new GameObject(s.name);
			map[s] = d; map[s.transform] = d.transform;
			d.tag = s.tag; d.layer = s.layer; d.activeSelfFlag = s.activeSelfFlag;
			d.transform.lp = s.transform.lp; d.transform.lr = s.transform.lr; d.transform.ls = s.transform.ls;
			foreach (Component c in s.comps)
			{
				if (c is Transform || c.dead) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = d; d.comps.Add(n);
				if (n is MonoBehaviour) behaviours.Add((MonoBehaviour)n);
				map[c] = n; pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform ch in s.transform.children)
			{
				GameObject dc = cloneTree(ch.go, map, pairs);
				dc.transform._parent = d.transform; d.transform.children.Add(dc.transform);
			}
			return d;
		}

		static readonly Assembly engine = typeof(Object).Assembly;
		static void copyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool builtin = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (skip(f)) continue;
					// Private fields of script classes are never copied, even those Unity copies
					// because they are marked SerializeField.
					if (!builtin && (!f.IsPublic || !serializable(f.FieldType))) continue;
					f.SetValue(dst, copyValue(f.GetValue(src), map, 0));
				}
			}
		}

		static bool skip(FieldInfo f) { return f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral; }
		static bool serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && serializable(t.GetGenericArguments()[0]);
			if (t.Assembly == engine) return t.IsValueType;
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace != "System" && (t.Namespace == null || !t.Namespace.StartsWith("System."));
		}

		static object copyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if ((object)o != null) { Object r; return map.TryGetValue(o, out r) ? r : o; }
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(copyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) l.Add(copyValue(x, map, depth));
				return l;
			}
			if (depth > 7 || !serializable(t)) return v;
			object c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (!skip(f) && f.IsPublic && serializable(f.FieldType))
					f.SetValue(c, copyValue(f.GetValue(v), map, depth + 1));
			return c;
		}

		// Levels
		internal static void loadLevel(int n)
		{
			Application.pending = -1;
			foreach (GameObject g in objects.ToArray())
				if (!g.dead && g.transform._parent == null && !g.isPrefab && !g.keepOnLoad) destroyNow(g);
			destroyQueue.RemoveAll(p => p.Key.dead);
			Application._loaded = n;
			Time._levelStart = Time._time;
			Action b;
			if (levels.TryGetValue(n, out b))
			{
				inBuilder = true;
				try { b(); }
				finally { inBuilder = false; }
			}
			List<MonoBehaviour> pend = pendingAwake;
			pendingAwake = new List<MonoBehaviour>();
			foreach (MonoBehaviour m in pend) tryAwake(m);
		}

		static bool canRun(MonoBehaviour b) { return !b.dead && b._enabled && b.awoken && isLive(b.go); }
		static void started(MonoBehaviour b) { if (!b.started && canRun(b)) { b.started = true; call(b, "Start", null, false); } }
		static void each(string msg)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (canRun(b)) { started(b); if (canRun(b)) call(b, msg, null, false); }
		}

		internal static void runFrame()
		{
			Input.beginFrame();
			GUI.beginFrame();
			Time._frame++;
			Time._real += EngineHost.fixedDeltaTime;
			Time._delta = EngineHost.fixedDeltaTime * Time._scale;
			Time._time += Time._delta;
			foreach (MonoBehaviour b in behaviours.ToArray()) started(b);
			// Each frame lasts exactly fixedDeltaTime, so FixedUpdate runs once per frame unless
			// time is paused; Unity may run it zero or several times in a frame.
			if (Time._scale > 0)
			{
				each("FixedUpdate");
				Physics.step(Time._delta);
			}
			each("Update");
			stepCoroutines();
			stepInvokes();
			GUI.drawn.Clear();
			foreach (MonoBehaviour b in behaviours.Where(x => canRun(x) && has(x, "OnGUI")).OrderBy(x => x.guiDepth).ToArray())
			{
				if (!canRun(b)) continue;
				GUI.begin(b.guiDepth);
				call(b, "OnGUI", null, false);
				b.guiDepth = GUI.depth;
			}
			GUI.begin(0);
			List<KeyValuePair<Object, float>> due = destroyQueue.FindAll(p => p.Value <= Time._time);
			destroyQueue.RemoveAll(p => p.Value <= Time._time);
			foreach (var p in due) destroyNow(p.Key);
			if (Application.pending >= 0) loadLevel(Application.pending);
		}
	}
}
