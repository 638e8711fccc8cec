// Stand-in for the Unity engine (UnityEngine): audio sources and clips timed on game time, with no sound output.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	// Made with new AudioClip { name = ..., length = seconds } (or from a prefab's JSON).
	public class AudioClip : Object
	{
		public float length;
	}

	// Plays its clip when its object becomes active if playOnAwake; stops on deactivation.
	// isPlaying from Play until clip.length / pitch seconds of game time have passed, unless looping; false after Stop.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, minDistance = 1, maxDistance = 500;
		public bool loop, mute, playOnAwake = true;
		public AudioRolloffMode rolloffMode;
		// Every clip played (Play and PlayOneShot) by any source, in order; tests may read and clear it.
		public static readonly List<AudioClip> played = new List<AudioClip>();
		float start;
		bool on;
		public bool isPlaying { get { return on && clip != null && (loop || Time.time - start < clip.length / pitch); } }
		// delay in samples at 44.1 kHz.
		public void Play(ulong delay = 0)
		{
			if (!enabled || !gameObject.activeInHierarchy) return;   // as Unity, a disabled source plays nothing
			on = true;
			start = Time.time + delay / 44100f;
			if (clip != null) played.Add(clip);
		}
		public void Stop() { on = false; }
		public void PlayOneShot(AudioClip c, float volumeScale = 1) { played.Add(c); }
		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { on = false; }
	}
}
