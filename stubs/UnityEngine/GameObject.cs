// Stand-in for the Unity engine (UnityEngine): GameObject, a named, tagged, activatable bag of components with a Transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool asset, keep;   // asset: made by Resources.Load, outside the scene; keep: DontDestroyOnLoad
		public Transform transform { get; }
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			EngineHost.objects.Add(this);
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			Attach(transform = new Transform());
		}

		internal Component Attach(Component c) { c.go = this; comps.Add(c); return c; }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in r.types) if (GetComponent(rt) == null) AddComponent(rt);
			var c = Attach((Component)Activator.CreateInstance(type, true));
			if (!asset && c is Behaviour b)
			{
				EngineHost.behaviours.Add(b);
				if (activeInHierarchy) b.Wake();
			}
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(comps.OfType<T>());
			foreach (var c in transform.children) c.gameObject.Collect(list, includeInactive);
		}

		/// <summary>
		/// A plain string comparison; unlike Unity, a tag that was never defined raises no error.
		/// </summary>
		public bool CompareTag(string tag) => this.tag == tag;

		// Calls the named method on every MonoBehaviour (enabled or not) of an active object.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (asset || !activeInHierarchy) return;
			bool found = false;
			foreach (var c in comps.ToArray())
				if (c is MonoBehaviour m && !m.destroyed) found |= EngineHost.Call(m, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!asset && was != activeInHierarchy) Activate(value);
		}

		// activeInHierarchy changed: Awake/OnEnable or OnDisable down the hierarchy.
		internal void Activate(bool on)
		{
			// An Awake that deactivates its own object (or a parent) stops the wake-up there, as in Unity.
			foreach (var c in comps.ToArray())
				if (c is Behaviour b) { if (on && !activeInHierarchy) return; if (on) b.Wake(); else b.Sleep(true); }
			foreach (var child in transform.children.ToArray())
				if (child.gameObject.activeSelf && (!on || activeInHierarchy)) child.gameObject.Activate(on);
		}

		// A copy joins the scene and wakes up at once, even inside a scene builder.
		internal void EnterScene()
		{
			Register();
			int building = EngineHost.building;
			EngineHost.building = 0;
			if (activeInHierarchy) Activate(true);
			EngineHost.building = building;
		}
		void Register()
		{
			asset = false;
			EngineHost.objects.Add(this);
			foreach (var c in comps) if (c is Behaviour b) EngineHost.behaviours.Add(b);
			foreach (var child in transform.children) child.gameObject.Register();
		}

		// Finds an active scene object by name, or by a "a/b/c" path (a leading '/' anchors it at a root).
		public static GameObject Find(string name)
		{
			var parts = name.Split('/');
			return EngineHost.objects.FirstOrDefault(g => g.activeInHierarchy && Matches(g.transform, parts));
		}
		static bool Matches(Transform t, string[] parts)
		{
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
			{
				if (i == 0 && parts[0] == "") return t == null;
				if (t == null || t.name != parts[i]) return false;
			}
			return true;
		}
		/// <summary>
		/// A tag that was never defined gives null here, and an empty array in the next method,
		/// unlike Unity, which throws; this stub keeps no tag list, so any string is accepted.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => EngineHost.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
		public Camera camera => GetComponent<Camera>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Light light => GetComponent<Light>();
	}
}
