/*
 * A fixed number of AudioSources on one GameObject, handed out in turn: one that is not playing
 * when there is one, else the one handed out longest ago. The vehicles make their pool in Awake
 * with createNow set, so every source is there before Start takes the engine's.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioSourcePool
{
	private int size;
	private GameObject owner;
	// The last one handed out goes to the end of the list
	private List<AudioSource> sources = new List<AudioSource>();

	public AudioSourcePool(int _size, GameObject _owner, bool _createNow)
	{
		size = _size;
		owner = _owner;
		while (_createNow && sources.Count < size)
		{
			sources.Add(AddSource());
		}
	}

	public AudioSource getAudioSource()
	{
		AudioSource source = sources.Find(_source => !_source.isPlaying);
		if (source == null)
		{
			source = sources.Count < size ? AddSource() : sources[0];
		}
		sources.Remove(source);
		sources.Add(source);
		return source;
	}

	// A source keeps its last clip: it must not play it again when its object is switched back on
	private AudioSource AddSource()
	{
		AudioSource source = owner.AddComponent<AudioSource>();
		source.playOnAwake = false;
		return source;
	}
}
