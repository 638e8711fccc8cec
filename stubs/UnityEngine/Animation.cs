// Stand-in for the Unity engine (UnityEngine): animation clips and states timed on game time (scaled), posing nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	// Made with new AnimationClip { name = ..., length = seconds } (or from a prefab's JSON).
	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public WrapMode wrapMode;
		float t0, at, sp = 1;
		public float length { get { return clip.length; } }
		public float time { get { return enabled ? t0 + (Time.time - at) * sp : t0; } set { t0 = value; at = Time.time; } }
		public float speed { get { return sp; } set { t0 = time; at = Time.time; sp = value; } }
		bool Loops { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever; } }
		internal bool playing { get { return enabled && (Loops || (sp < 0 ? time > 0 : time < length)); } }
		internal float left { get { return playing && !Loops && sp > 0 ? (length - time) / sp : 0; } }
		internal void Stop() { enabled = false; t0 = 0; }
	}

	// Plays clip when its object becomes active if playAutomatically; stops on deactivation.
	// Clips come from clip (the default) and clips, or AddClip; a state per name is made when first asked for.
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public AnimationClip[] clips = new AnimationClip[0];
		public WrapMode wrapMode;
		public bool playAutomatically = true;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		IEnumerable<AnimationClip> All()
		{
			if (clip != null) yield return clip;
			foreach (AnimationClip c in clips) if (c != null) yield return c;
		}
		public AnimationState this[string n]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(n, out s))
					foreach (AnimationClip c in All()) if (c.name == n) { AddClip(c, n); return states[n]; }
				return s;
			}
		}
		public void AddClip(AnimationClip c, string n)
		{
			states[n] = new AnimationState { name = n, clip = c, wrapMode = c.wrapMode == WrapMode.Default ? wrapMode : c.wrapMode };
		}
		public AnimationClip GetClip(string n) { AnimationState s = this[n]; return s != null ? s.clip : null; }

		public bool Play() { return clip != null && Play(clip.name); }
		// Stops the others; a state still playing goes on without rewinding.
		public bool Play(string n, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = this[n];
			if (s == null) return false;
			bool on = s.playing;
			foreach (AnimationState o in states.Values) if (o != s) o.Stop();
			if (!on) s.time = 0;
			s.enabled = true;
			return true;
		}
		// CompleteOthers: starts (time below 0 until then) when the states playing now end.
		public AnimationState PlayQueued(string n, QueueMode q = QueueMode.CompleteOthers)
		{
			AnimationState s = this[n];
			if (s == null) return null;
			float wait = 0;
			if (q == QueueMode.CompleteOthers) foreach (AnimationState o in states.Values) if (o != s) wait = Mathf.Max(wait, o.left);
			s.enabled = true;
			s.time = -wait * s.speed;
			return s;
		}
		public void Stop() { foreach (AnimationState s in states.Values) s.Stop(); }
		public bool isPlaying { get { foreach (AnimationState s in states.Values) if (s.playing) return true; return false; } }
		public bool IsPlaying(string n) { AnimationState s = this[n]; return s != null && s.playing; }
		void OnEnable() { if (playAutomatically) Play(); }
		void OnDisable() { Stop(); }
		public IEnumerator GetEnumerator()
		{
			foreach (AnimationClip c in new List<AnimationClip>(All())) _ = this[c.name];
			return states.Values.GetEnumerator();
		}
	}
}
