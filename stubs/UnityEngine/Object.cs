// Engine stand-in (not Unity): objects, components and behaviours. Messages are found by name
// through reflection and sent by EngineHost in creation order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName;
		public virtual string name { get => objName; set => objName = value; }

		// Unity's rule: a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object obj ? this == obj : o is null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static void Destroy(Object obj, float t = 0f) => EngineHost.ScheduleDestroy(obj, t);
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// For a child this marks its root, while Unity applies DontDestroyOnLoad only to root
			// objects and warns for others.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => EngineHost.Copy(original, position, rotation);
	}

	public class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool asset, keepOnLoad;
		[NonSerialized] bool active = true;
		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		/// <summary>A UI object asks for a RectTransform in types.</summary>
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			// Types other than RectTransform are ignored, whereas Unity's constructor adds a
			// component of each listed type.
			Transform t = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(t);
			EngineHost.gameObjects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

		public Component AddComponent(Type type)
		{
			// RequireComponent is not read, so no required components are added, unlike Unity's
			// AddComponent.
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			EngineHost.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) EngineHost.ActivationChanged(this, !was);
		}

		public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed);
		public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => Descendants(false).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		internal IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			// The search starts at this object whatever its state; children count while active.
			yield return this;
			foreach (Transform child in transform.children.ToList())
				if (includeInactive || child.gameObject.activeSelf)
					foreach (GameObject g in child.gameObject.Descendants(includeInactive)) yield return g;
		}

		public void SendMessage(string methodName)
		{
			// A name no behaviour has is ignored silently; Unity's SendMessage by default logs an
			// error when nothing receives it.
			foreach (Component c in components.ToList())
				if (c is MonoBehaviour mb && !c.destroyed) EngineHost.Send(mb, methodName);
		}

		public static GameObject Find(string name) =>
			EngineHost.gameObjects.FirstOrDefault(g => !g.asset && !g.destroyed && g.activeInHierarchy && g.name == name);
		/// <summary>
		/// Any tag string is accepted here, whereas Unity throws for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			EngineHost.gameObjects.Where(g => !g.asset && !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
					EngineHost.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void Invoke(string methodName, float time) => EngineHost.Invoke(this, methodName, time);
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
