// Engine stand-in (not Unity): the one host class that the example and the tests call. It runs
// frames in Unity's order, sends the messages, runs coroutines, Invoke timers and deferred
// destroys, copies objects for Instantiate, and loads the scenes and assets registered with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Behaviour> steppers = new List<Behaviour>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static readonly List<MonoBehaviour> pendingWake = new List<MonoBehaviour>();
		static int deferring;
		static string pendingScene;

		/// <summary>What GUI.Label drew in the last frame.</summary>
		public static readonly List<string> GuiLabels = new List<string>();
		/// <summary>Exceptions thrown by the game's messages; like Unity, the frame goes on.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>The live objects of the scene, in creation order.</summary>
		public static IEnumerable<GameObject> Objects => gameObjects.Where(g => !g.asset && !g.destroyed).ToList();

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		public static void RegisterAsset(string path, Object asset)
		{
			assets[path] = asset;
			if (asset is GameObject go)
				foreach (GameObject g in go.Descendants(true)) g.asset = true;
		}

		/// <summary>Runs build with Awake held back, then wakes what it made in creation order.</summary>
		public static void Build(Action build)
		{
			deferring++;
			try { build(); }
			finally { deferring--; }
			WakePending();
		}

		public static void LoadScene(string name)
		{
			foreach (GameObject g in gameObjects.Where(g => !g.asset && !g.destroyed && !g.keepOnLoad && g.transform.parent == null).ToList())
				DestroyNow(g);
			Build(scenes[name]);
		}

		internal static void RequestScene(string name) => pendingScene = name;

		public static void ApplicationFocus(bool hasFocus)
		{
			foreach (MonoBehaviour mb in behaviours.ToList())
				if (Live(mb)) Send(mb, "OnApplicationFocus", hasFocus);
		}

		/// <summary>One frame of the given length, in Unity's order.</summary>
		public static void Frame(float seconds)
		{
			Time.unscaledTime += seconds;
			Time.deltaTime = Math.Min(seconds, Time.maximumDeltaTime) * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;

			foreach (MonoBehaviour mb in behaviours.ToList())
				if (Live(mb) && !mb.started)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			Physics.StepTriggers();
			ForLive("Update");
			foreach (var inv in invokes.Where(i => Time.time >= i.at).ToList())
			{
				invokes.Remove(inv);
				if (!inv.owner.destroyed) Send(inv.owner, inv.method);
			}
			foreach (Coroutine co in coroutines.ToList())
				if (co.frame < Time.frameCount && Time.time >= co.resumeAt) Advance(co);
			foreach (Behaviour b in steppers.ToList())
				if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.asset) ((IStep)b).Step();
			ForLive("LateUpdate");
			GuiLabels.Clear();
			ForLive("OnGUI");
			foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.obj);
			}
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
		}

		static void ForLive(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToList())
				if (Live(mb) && mb.started) Send(mb, message);
		}

		static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy && !mb.gameObject.asset;

		// ---- messages ----

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static void Send(MonoBehaviour mb, string name, params object[] args)
		{
			var key = (mb.GetType(), name);
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = mb.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			if (m == null) return;
			try
			{
				object r = m.Invoke(mb, args);
				if (r is IEnumerator routine) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Console.Error.WriteLine("Exception: " + e);
		}

		internal static void Added(Component c)
		{
			if (c is Collider col) colliders.Add(col);
			if (c is IStep) steppers.Add((Behaviour)c);
			if (!(c is MonoBehaviour mb)) return;
			behaviours.Add(mb);
			if (deferring > 0) pendingWake.Add(mb);
			else if (mb.gameObject.activeInHierarchy && !mb.gameObject.asset) Wake(mb);
		}

		static void WakePending()
		{
			if (deferring > 0) return;
			List<MonoBehaviour> list = pendingWake.ToList();
			pendingWake.Clear();
			foreach (MonoBehaviour mb in list)
				if (!mb.destroyed && mb.gameObject.activeInHierarchy && !mb.gameObject.asset) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (go.asset || deferring > 0) return;
			foreach (GameObject g in go.Descendants(false).ToList())
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
				{
					if (nowActive) Wake(mb);
					else if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
				}
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			// A coroutine ends with its object, or when the object is deactivated.
			if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
			{
				coroutines.Remove(co);
				return;
			}
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more || co.done)
			{
				coroutines.Remove(co);
				co.done = true;
				return;
			}
			co.frame = Time.frameCount;
			co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.time + time));

		// ---- destroying ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj == null) return;
			destroys.Add((obj, Time.time + Math.Max(t, 0f)));
		}

		static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = go.Descendants(true).ToList();
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToList()) Farewell(c);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components) Forget(c);
					g.destroyed = true;
					gameObjects.Remove(g);
				}
				go.transform.SetParent(null, false);
			}
			else if (obj is Component c)
			{
				Farewell(c);
				Forget(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Farewell(Component c)
		{
			if (!(c is MonoBehaviour mb) || !mb.awoken || mb.destroyed) return;
			if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
			Send(mb, "OnDestroy");
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			if (c is Collider col) colliders.Remove(col);
			if (c is MonoBehaviour mb) behaviours.Remove(mb);
			if (c is Behaviour b) steppers.Remove(b);
		}

		// ---- Instantiate ----

		internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
		{
			// Only GameObjects are copied here and anything else throws, whereas Unity's
			// Instantiate also takes a component, copies its GameObject and returns the matching
			// component of the copy.
			if (!(original is GameObject source)) throw new NotSupportedException("Instantiate copies GameObjects only");
			var map = new Dictionary<object, object>();
			var pairs = new List<(Component from, Component to)>();
			deferring++;
			GameObject root;
			try
			{
				root = CloneTree(source, null, map, pairs);
				foreach (var (from, to) in pairs) CopyFields(from, to, map);
				root.name = source.name + "(Clone)";
				if (position.HasValue) root.transform.position = position.Value;
				if (rotation.HasValue) root.transform.rotation = rotation.Value;
			}
			finally { deferring--; }
			WakePending();
			return root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var copy = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
			copy.tag = src.tag;
			copy.layer = src.layer;
			copy.isStatic = src.isStatic;
			if (!src.activeSelf) copy.SetActive(false);
			map[src] = copy;
			map[src.transform] = copy.transform;
			copy.transform.localPosition = src.transform.localPosition;
			copy.transform.localRotation = src.transform.localRotation;
			copy.transform.SetParent(parent, false);
			foreach (Component c in src.components.Skip(1).Where(c => !c.destroyed))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(n);
				Added(n);
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (Transform child in src.transform.children) CloneTree(child.gameObject, copy.transform, map, pairs);
			return copy;
		}

		/// <summary>Unity's serialization: public and [SerializeField] fields (every field of the engine's own types).</summary>
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
					if (t.Assembly != typeof(Object).Assembly && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (Remap(f.GetValue(from), map, out object v)) f.SetValue(to, v);
				}
		}

		static bool Remap(object value, Dictionary<object, object> map, out object result)
		{
			result = value;
			switch (value)
			{
				// A null field stays null in the copy, while Unity's serializer, which keeps no
				// null for custom classes, gives a [Serializable] class field a new instance.
				case null:
				case string _:
				case ValueType _:
					return true;
				case Object o:
					result = map.TryGetValue(o, out object m) ? m : o;
					return true;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) { Remap(a.GetValue(i), map, out object e); arr.SetValue(e, i); }
					result = arr;
					return true;
				case IList list when value.GetType().IsGenericType:
					var copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) { Remap(item, map, out object e); copy.Add(e); }
					result = copy;
					return true;
			}
			if (value.GetType().GetCustomAttribute<SerializableAttribute>() == null) return false;
			result = Activator.CreateInstance(value.GetType(), true);
			CopyFields(value, result, map);
			return true;
		}
	}

	/// <summary>Components that the host advances once a frame (Animator, NavMeshAgent).</summary>
	internal interface IStep
	{
		void Step();
	}
}
