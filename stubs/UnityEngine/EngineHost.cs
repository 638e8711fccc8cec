// Stand-in for the Unity engine (UnityEngine): the host loop (frames, messages, coroutines, Invoke, image effects, GUI, destroys, scene loads) and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();      // scene objects, active or not
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();     // their behaviours, in creation order
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string name, double due, int frame)> invokes = new List<(MonoBehaviour, string, double, int)>();
		static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
		static readonly List<(string name, bool additive)> loads = new List<(string, bool)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool inStep;
		internal static int building;
		static double fixedClock;

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		// One frame: input edges, Starts, FixedUpdates on fixed steps, Update, Invoke and coroutines, LateUpdate, image effects, OnGUI, end of frame.
		public static void Step(float deltaTime)
		{
			inStep = true;
			Time.frameCount++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.t += Time.deltaTime;
			Time.level += Time.deltaTime;
			Time.real += deltaTime;
			Input.NextFrame();
			RunStarts();
			for (fixedClock += Time.deltaTime; fixedClock >= Time.fixedDeltaTime; fixedClock -= Time.fixedDeltaTime)
			{
				float dt = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Pump(1);
				Time.deltaTime = dt;
			}
			RunStarts();
			Broadcast("Update");
			foreach (var i in invokes.ToArray())
				if (Time.t >= i.due && Time.frameCount > i.frame && invokes.Remove(i) && !i.owner.destroyed) Call(i.owner, i.name);
			Pump(0);
			Broadcast("LateUpdate");
			Render();
			Broadcast("OnGUI");
			Pump(2);
			foreach (var d in doomed.ToArray())
				if (Time.t >= d.due) { doomed.Remove(d); Kill(d.obj); }
			routines.RemoveAll(c => c.done);
			inStep = false;
			while (loads.Count > 0) { var l = loads[0]; loads.RemoveAt(0); Load(l.name, l.additive); }
		}

		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			for (int n = (int)Math.Ceiling(seconds / deltaTime - 1e-4); n > 0; n--) Step(deltaTime);
		}

		// Destroys every object and brings Time, Input, Application, the screen and the played clips back to their start (registered scenes stay).
		public static void Reset()
		{
			foreach (var g in objects.ToArray()) if (g.transform.parent == null) Kill(g);
			objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); loads.Clear();
			Resources.cache.Clear();
			fixedClock = Time.t = Time.level = Time.real = 0;
			Time.frameCount = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Input.Reset();
			Application.Reset();
			Screen.width = 1024;
			Screen.height = 768;
			AudioSource.played.Clear();
		}

		static void RunStarts()
		{
			foreach (var b in behaviours.ToArray())
				if (b.isOn && !b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
		}

		static void Broadcast(string message)
		{
			foreach (var b in behaviours.ToArray())
				if (b.isOn && b.started && !b.destroyed) Call(b, message);
		}

		// Once the cameras have drawn (nothing is drawn here): the image effects on each enabled camera's object get the screen.
		static void Render()
		{
			foreach (var camera in Camera.allCameras.OrderBy(c => c.depth))
				foreach (var b in camera.GetComponents<Behaviour>())
				{
					var m = b.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (m == null || !b.isOn || !b.started || b.destroyed) continue;
					try { m.Invoke(b, new object[] { new RenderTexture(Screen.width, Screen.height, 24), new RenderTexture(Screen.width, Screen.height, 24) }); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				}
		}

		// Message methods are found by name, public or not, inherited too; one returning IEnumerator runs as a coroutine.
		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; m == null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
			return methods[(type, name)] = m;
		}

		internal static bool Call(Behaviour b, string name, object arg = null)
		{
			var m = Method(b.GetType(), name);
			if (m == null) return false;
			try
			{
				var r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
			return true;
		}

		// Coroutines: the first step runs at once; then each yield says when the next one runs.
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine };
			routines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (c.done) return;
			if (!more)
			{
				c.done = true;
				if (c.waiter != null && !c.waiter.done) Advance(c.waiter);
				return;
			}
			var y = c.routine.Current;
			c.frame = Time.frameCount;
			if (y is IEnumerator nested) y = c.owner.StartCoroutine(nested);
			if (y is WaitForSeconds w) c.due = Time.t + w.seconds;
			if (y is Coroutine inner && !inner.done) inner.waiter = c;
			c.wait = y;
		}

		// phase 0: after Update, 1: after each FixedUpdate, 2: at the end of the frame.
		static void Pump(int phase)
		{
			foreach (var c in routines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				bool ready = c.wait switch
				{
					WaitForFixedUpdate _ => phase == 1,
					WaitForEndOfFrame _ => phase == 2,
					Coroutine inner => phase == 0 && inner.done,
					WWW www => phase == 0 && www.isDone,
					WaitForSeconds _ => phase == 0 && Time.t >= c.due && Time.frameCount > c.frame,
					_ => phase == 0 && Time.frameCount > c.frame,
				};
				if (ready) Advance(c);
			}
		}

		internal static void StopRoutines(Behaviour owner, IEnumerator routine)
		{
			foreach (var c in routines) if (ReferenceEquals(c.owner, owner) && (routine == null || c.routine == routine)) c.done = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string name, float time) => invokes.Add((owner, name, Time.t + time, Time.frameCount));

		internal static void ScheduleDestroy(Object obj, float t) => doomed.Add((obj, Time.t + t));

		// Destroys now: OnDisable, OnDestroy, then the object compares equal to null.
		internal static void Kill(Object obj)
		{
			if (obj.destroyed || obj is Transform) return;
			if (obj is GameObject g)
			{
				if (!g.asset && g.activeInHierarchy) g.Activate(false);
				g.transform.parent?.children.Remove(g.transform);
				KillTree(g);
				return;
			}
			if (obj is Component c)
			{
				if (c is Behaviour b && !c.go.asset)
				{
					b.Sleep(true);
					behaviours.Remove(b);
					if (b.awoken) Call(b, "OnDestroy");
				}
				c.go.comps.Remove(c);
			}
			obj.destroyed = true;
		}

		static void KillTree(GameObject g)
		{
			foreach (var child in g.transform.children) KillTree(child.gameObject);
			foreach (var c in g.comps)
			{
				if (c is Behaviour b && !g.asset) { behaviours.Remove(b); if (b.awoken) Call(b, "OnDestroy"); }
				c.destroyed = true;
			}
			g.destroyed = true;
			objects.Remove(g);
		}

		// Application.LoadLevel(Additive): at once outside a frame, else at the end of the frame. The registered builder makes the scene.
		internal static void Load(string name, bool additive)
		{
			if (inStep) { loads.Add((name, additive)); return; }
			if (!scenes.TryGetValue(name, out var build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (var g in objects.ToArray()) if (g.transform.parent == null && !g.keep) Kill(g);
				Application.loadedLevelName = name;
				Time.level = 0;
			}
			// As in a scene file, the builder's objects get their fields first: Awake/OnEnable come once it returns.
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0) foreach (var b in behaviours.ToArray()) if (!b.destroyed && b.go.activeInHierarchy) b.Wake();
		}
	}

	public static class Time
	{
		internal static double t, level, real;
		public static int frameCount { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float time => (float)t;
		public static float timeSinceLevelLoad => (float)level;
		public static float realtimeSinceStartup => (float)real;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal Coroutine waiter;   // the coroutine that yielded this one, resumed as soon as this one ends
		internal object wait;
		internal double due;
		internal int frame;
		internal bool done;
	}
}
