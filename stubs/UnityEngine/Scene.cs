// Stand-in for the Unity engine (UnityEngine): the scene and the player loop (Awake, OnEnable, Start, FixedUpdate,
// Update, coroutines, LateUpdate, messages, Instantiate, Destroy). Not Unity: a plain replacement so the game's scripts run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the player loop one fixed step per Step call: Start for new behaviours, then
	/// FixedUpdate, physics, Update, coroutines and LateUpdate, then deferred destruction; unlike
	/// Unity, FixedUpdate runs exactly once for each Update.
	/// </summary>
	internal static class Scene
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Routine> coroutines = new List<Routine>();
		internal static bool building;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal class Routine
		{
			internal MonoBehaviour owner;
			internal IEnumerator it;
			internal Coroutine handle = new Coroutine();
			internal float resumeAt;
			internal int frame;
		}

		internal static IEnumerable<Component> Components() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(c => !c.destroyed);

		internal static Component Add(Component c, GameObject go)
		{
			c.go = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb)
			{
				Serialize(mb);
				if (!building && go.activeInHierarchy) Wake(mb);
			}
			return c;
		}

		// Unity's serialiser creates the public and [SerializeField] fields of serializable classes, arrays and strings.
		static void Serialize(MonoBehaviour mb)
		{
			for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
				{
					// A public List<T> field left null stays null here, whereas Unity's serialiser
					// gives it an empty list; only strings, arrays and [Serializable] classes are
					// filled.
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(mb);
					if (ft == typeof(string) && v == null) f.SetValue(mb, "");
					else if (ft.IsArray && v == null) f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), 0));
					else if (Serializable(ft) && v == null) f.SetValue(mb, Activator.CreateInstance(ft));
					else if (ft.IsArray && Serializable(ft.GetElementType()))
						for (int i = 0; i < ((Array)v).Length; i++)
							if (((Array)v).GetValue(i) == null) ((Array)v).SetValue(Activator.CreateInstance(ft.GetElementType()), i);
				}
		}

		static bool Serializable(Type t) => t.IsClass && !t.IsArray && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t);

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnEnable");
		}

		internal static void WakeAll(IEnumerable<GameObject> gos)
		{
			foreach (GameObject go in gos.ToList())
				if (go.activeInHierarchy)
					foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
						if (!mb.awoken) Wake(mb);
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (building || go.asset) return;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (nowActive) { if (!mb.awoken || mb.enabled) Wake(mb); }
				else if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
			}
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.active) ActiveChanged(child.gameObject, nowActive);
		}

		internal static void EnabledChanged(Behaviour b, bool value)
		{
			if (building || !(b is MonoBehaviour mb) || !mb.awoken) return;
			Call(mb, value ? "OnEnable" : "OnDisable");
		}

		static MethodInfo Method(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
			for (Type b = t; b != null && m == null; b = b.BaseType) m = b.GetMethod(name, All | BindingFlags.DeclaredOnly);
			return methods[(t, name)] = m;
		}

		// Calls a message by name; an exception is logged and the loop goes on, as in Unity.
		internal static void Call(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return;
			try
			{
				object r = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
		}

		internal static void Send(GameObject go, string name, object arg)
		{
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
				if (!mb.destroyed) Call(mb, name, arg);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator it)
		{
			Routine r = new Routine { owner = owner, it = it, frame = Time.frameCount };
			coroutines.Add(r);
			Advance(r);
			return r.handle;
		}

		static void Advance(Routine r)
		{
			bool more;
			try { more = r.it.MoveNext(); }
			catch (Exception ex) { Debug.LogException(ex); more = false; }
			if (!more) { r.handle.done = true; coroutines.Remove(r); return; }
			r.frame = Time.frameCount;
			// A WaitForSeconds resumes on the first frame whose time reaches its end, less a small
			// tolerance; any other yielded value, an AsyncOperation included, resumes on the next
			// frame, while Unity waits for the operation to finish.
			r.resumeAt = r.it.Current is WaitForSeconds w ? Time.time + w.seconds - 1e-4f : 0;
		}

		static void TickCoroutines()
		{
			foreach (Routine r in coroutines.ToList())
			{
				if (!coroutines.Contains(r)) continue;
				if (r.owner.destroyed || !r.owner.go.activeInHierarchy) { coroutines.Remove(r); continue; }
				if (r.frame == Time.frameCount || Time.time < r.resumeAt) continue;
				if (r.it.Current is Coroutine c && !c.done) continue;
				Advance(r);
			}
		}

		static IEnumerable<MonoBehaviour> Running() => Components().OfType<MonoBehaviour>().ToList().Where(mb => !mb.destroyed && mb.enabled && mb.awoken && mb.go.activeInHierarchy);

		internal static void Step()
		{
			Time.frameCount++;
			foreach (MonoBehaviour mb in Running()) if (!mb.started) { mb.started = true; Call(mb, "Start"); }
			foreach (MonoBehaviour mb in Running()) if (mb.started) Call(mb, "FixedUpdate");
			Physics.Simulate();
			foreach (MonoBehaviour mb in Running()) if (mb.started) Call(mb, "Update");
			TickCoroutines();
			foreach (MonoBehaviour mb in Running()) if (mb.started) Call(mb, "LateUpdate");
			Flush();
			Input.EndFrame();
			Time.time += Time.deltaTime;
		}

		internal static void Flush()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (o.destroyed) continue;
				if (o is GameObject go)
				{
					foreach (Transform t in go.transform.Subtree().ToList())
					{
						foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList()) if (mb.awoken) Call(mb, "OnDestroy");
						t.gameObject.destroyed = true;
						foreach (Component c in t.gameObject.components) c.destroyed = true;
						objects.Remove(t.gameObject);
					}
					go.transform.parent?.children.Remove(go.transform);
				}
				else if (o is Component c)
				{
					if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
				else o.destroyed = true;
			}
		}

		// Unloading the scene destroys all it holds.
		internal static void Clear()
		{
			foreach (MonoBehaviour mb in objects.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList()) if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			Physics.contacts.Clear();
			Resources.assets.Clear();
		}

		internal static GameObject Clone(GameObject src)
		{
			var map = new Dictionary<Object, Object>();
			bool was = building;
			building = true;
			GameObject copy = CloneTree(src, null, map);
			building = was;
			copy.name = src.name + "(Clone)";
			foreach (Component c in map.Values.OfType<Component>())
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(c);
						if (v is Object o && map.TryGetValue(o, out Object m)) f.SetValue(c, m);
						else if (v is Object[] arr) f.SetValue(c, arr.Select(e => e != null && map.TryGetValue(e, out Object me) ? me : e).ToArray().Typed(f.FieldType.GetElementType()));
					}
			if (!building) WakeAll(copy.transform.Subtree().Select(t => t.gameObject));
			return copy;
		}

		static Array Typed(this Object[] a, Type element)
		{
			Array r = Array.CreateInstance(element, a.Length);
			Array.Copy(a, r, a.Length);
			return r;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name) { tag = src.tag, active = src.active };
			Transform st = src.transform, t = go.transform;
			t.parent = parent;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			map[src] = go; map[st] = t;
			foreach (Component c in src.components.Skip(1))
			{
				Component k = (Component)c.Copy();
				k.go = go;
				if (k is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
				go.components.Add(k);
				map[c] = k;
			}
			foreach (Transform child in st.children) CloneTree(child.gameObject, t, map);
			return go;
		}
	}
}
