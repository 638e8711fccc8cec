// Stand-in for the iTween plug-in: each running tween is an iTween component on its target, stepped over game time.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutExpo, easeInOutSine, easeOutBounce }
	public enum LoopType { none, loop, pingPong }

	Hashtable args;
	string type;
	bool from, started, local, unscaled, back;
	float time, delay, elapsed, last, fadeFrom;
	EaseType ease;
	LoopType loop;
	Vector3 a, b;
	Vector3[] path;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", false); }
	public static void MoveFrom(GameObject target, Vector3 position, float time) { MoveFrom(target, Hash("position", position, "time", time)); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, "move", true); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", false); }
	public static void ScaleFrom(GameObject target, Vector3 scale, float time) { ScaleFrom(target, Hash("scale", scale, "time", time)); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, "scale", true); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", false); }
	public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), "shake", false); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, "fade", false); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", false); }

	public static void Stop(GameObject target) { Stop(target, ""); }

	/// <summary>Stops the target's tweens whose type ("move", "scale", "rotate", "shake", "fade", "value") starts with type.</summary>
	public static void Stop(GameObject target, string type)
	{
		foreach (iTween t in target.GetComponents<iTween>())
		{
			if (t.type.StartsWith(type, StringComparison.OrdinalIgnoreCase))
			{
				t.enabled = false;
				Destroy(t);
			}
		}
	}

	/// <summary>
	/// These draw nothing in this stub, unlike iTween, whose DrawPath and DrawPathGizmos draw the
	/// path's curve as gizmo lines.
	/// </summary>
	public static void DrawPath(Transform[] path, Color color) { }
	public static void DrawPathGizmos(Vector3[] path, Color color) { }

	static void Launch(GameObject target, Hashtable args, string type, bool from)
	{
		iTween t = target.AddComponent<iTween>();
		t.args = args;
		t.type = type;
		// Only "time" sets the length here: a "speed" argument is ignored, unlike iTween, which
		// works out the time from the speed.
		t.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		t.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		t.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		t.loop = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;
		t.local = args.ContainsKey("islocal") && (bool)args["islocal"];
		t.unscaled = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
		t.last = Time.realtimeSinceStartup;
		if (from)
		{
			// The object jumps to the given start at once and tweens back to where it was.
			t.from = true;
			t.b = t.Get();
			t.Set((Vector3)args[type == "move" ? "position" : "scale"]);
		}
	}

	Vector3 Get()
	{
		if (type == "scale") return transform.localScale;
		if (type == "rotate") return local ? transform.localEulerAngles : transform.eulerAngles;
		return local ? transform.localPosition : transform.position;
	}

	void Set(Vector3 v)
	{
		if (type == "scale") transform.localScale = v;
		else if (type == "rotate") { if (local) transform.localEulerAngles = v; else transform.eulerAngles = v; }
		else if (local) transform.localPosition = v;
		else transform.position = v;
	}

	void Begin()
	{
		started = true;
		a = Get();
		if (type == "fade")
		{
			Renderer r = GetComponentInChildren<Renderer>();
			fadeFrom = r != null ? r.material.color.a : 1f;
		}
		else if (args.ContainsKey("path"))
		{
			object p = args["path"];
			Vector3[] points = p as Vector3[] ?? Array.ConvertAll((Transform[])p, x => x.position);
			bool toPath = !args.ContainsKey("movetopath") || (bool)args["movetopath"];
			path = toPath ? new Vector3[points.Length + 1] : points;
			if (toPath) { path[0] = a; points.CopyTo(path, 1); }
		}
		else if (!from && type != "shake" && type != "value") b = (Vector3)args[type == "move" ? "position" : type == "rotate" ? "rotation" : "scale"];
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float dt = unscaled ? now - last : Time.deltaTime;
		last = now;
		if (args == null) { Destroy(this); return; }
		if (delay > 0f) { delay -= dt; return; }
		if (!started) Begin();
		elapsed += dt;
		bool done = elapsed >= time;
		if (done && loop != LoopType.none)
		{
			elapsed = time > 0f ? elapsed % time : 0f;
			if (loop == LoopType.pingPong) back = !back;
			done = false;
		}
		float p = done || time <= 0f ? 1f : elapsed / time;
		Apply(Ease(back ? 1f - p : p));
		if (done)
		{
			Destroy(this);
			// The message always goes to this object with no argument: oncompletetarget and
			// oncompleteparams are ignored, unlike iTween, which sends to that target with those
			// parameters.
			if (args.ContainsKey("oncomplete"))
				gameObject.SendMessage((string)args["oncomplete"]);
		}
	}

	void Apply(float e)
	{
		if (type == "value")
		{
			object f = args["from"], to = args["to"], current;
			if (f is Color) current = Color.Lerp((Color)f, (Color)to, e);
			else if (f is Vector3) current = Vector3.Lerp((Vector3)f, (Vector3)to, e);
			else current = Mathf.Lerp(Convert.ToSingle(f), Convert.ToSingle(to), e);
			if (args.ContainsKey("onupdate")) gameObject.SendMessage((string)args["onupdate"], current);
		}
		else if (type == "fade")
		{
			foreach (Renderer r in GetComponentsInChildren<Renderer>())
			{
				Color c = r.material.color;
				c.a = Mathf.Lerp(fadeFrom, Convert.ToSingle(args["alpha"]), e);
				r.material.color = c;
			}
		}
		else if (type == "shake")
		{
			Vector3 amount = (Vector3)args["amount"];
			Set(e >= 1f ? a : a + Vector3.Scale(amount, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))));
		}
		else
		{
			Set(path != null ? OnPath(e) : Vector3.Lerp(a, b, e));
			if (args.ContainsKey("looktarget")) transform.LookAt((Transform)args["looktarget"]);
		}
	}

	/// <summary>Straight segments through the points, each taking an equal share of the time.</summary>
	Vector3 OnPath(float e)
	{
		// Unlike iTween, which curves through the path's points on a Catmull-Rom spline, this stub
		// moves along straight lines between them.
		float f = e * (path.Length - 1);
		int i = Mathf.Min((int)f, path.Length - 2);
		return Vector3.Lerp(path[i], path[i + 1], f - i);
	}

	float Ease(float t)
	{
		switch (ease)
		{
		case EaseType.linear: return t;
		case EaseType.easeInOutSine: return 0.5f - 0.5f * Mathf.Cos(Mathf.PI * t);
		case EaseType.easeOutBounce:
			const float k = 7.5625f;
			if (t < 1f / 2.75f) return k * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return k * t * t + 0.984375f;
		default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}
}
