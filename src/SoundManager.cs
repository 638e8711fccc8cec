/*
 * Plays the game's sounds: 2D sounds on its own pool of AudioSources, 3D sounds on the sources of
 * the objects in the scene. Its volume and pitch reach every source it has played on, so the pause
 * and the slow motion of a crash also change the bike's engine. Switching the sound off
 * deactivates its GameObject (Blackboard.SetSoundState): then nothing plays on its own sources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : AudioManager<SoundManager>
{
	private const int MAX_2D_SOURCES = 8;

	private AudioSourcePool audioSourcePool;

	// Full volume: sound off is this object switched off, and the levels set the saved volume (GameMode)
	private void Awake()
	{
		SetVolume(1.0f);
		audioSourcePool = new AudioSourcePool(MAX_2D_SOURCES, gameObject, true);
	}

	// Forgets the sources of the scenes already gone
	public void PrepareAudioSources()
	{
		sources.RemoveAll(_source => _source == null);
	}

	public void Play2DSound(AudioClip _clip)
	{
		if (_clip != null)
		{
			Play3DSound(_clip, audioSourcePool.getAudioSource());
		}
	}

	public void Play3DSound(AudioClip _clip, AudioSource _source)
	{
		if (_clip == null)
		{
			return;
		}
		_source.clip = _clip;
		_source.volume = volume;
		_source.pitch = pitch;
		_source.Play();
		if (!sources.Contains(_source))
		{
			sources.Add(_source);
		}
	}

	// Plays the clip after the delay, unless another clip was played on the source meanwhile
	public void Play3DSound(AudioClip _clip, float _delay, AudioSource _source)
	{
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(PlayDelayed(_clip, _delay, _source, _source.clip));
		}
	}

	// On a source of its own at the position, gone when the clip ends
	public void Play3DSound(AudioClip _clip, float _minDistance, float _maxDistance, Vector3 _position)
	{
		GameObject soundObject = new GameObject("3DSound");
		soundObject.transform.position = _position;
		AudioSource source = soundObject.AddComponent<AudioSource>();
		source.minDistance = _minDistance;
		source.maxDistance = _maxDistance;
		Play3DSound(_clip, source);
		Destroy(soundObject, _clip == null ? 0.0f : _clip.length);
	}

	private IEnumerator PlayDelayed(AudioClip _clip, float _delay, AudioSource _source, AudioClip _previousClip)
	{
		yield return new WaitForSeconds(_delay);
		if (_source != null && _source.clip == _previousClip)
		{
			Play3DSound(_clip, _source);
		}
	}
}

/*
 * What SoundManager and MusicManager share: the single Instance (the one in the scene, else one
 * made on first use that lives across scenes, as Blackboard does), and a volume and a pitch that
 * reach every source in sources. A new fade ends the last one; pitch changes run side by side
 * until ForceSet.
 */
public abstract class AudioManager<T> : MonoBehaviour where T : AudioManager<T>
{
	protected List<AudioSource> sources = new List<AudioSource>();
	protected float volume;
	protected float pitch = 1.0f;
	// A fade or pitch change goes on while its number is the current one
	private int volumeChange;
	private int pitchChange;

	//SINGLETON
	private static T instance;
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(T)) as T;
			}
			if (instance == null)
			{
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	public void SetVolume(float _volume)
	{
		volumeChange++;
		ApplyVolume(_volume);
	}

	// A fade from the current volume in _time seconds of real time (the pause stops game time)
	public void SetVolume(float _volume, float _time)
	{
		volumeChange++;
		StartChange(false, volume, _volume, _time, 0.0f, true);
	}

	// At once, ending any fade or pitch change
	public void ForceSet(float _volume, float _pitch)
	{
		SetVolume(_volume);
		pitchChange++;
		ApplyPitch(_pitch);
	}

	// From one pitch to another in _time seconds after _delay seconds, of real time when
	// _ignoreTimeScale, else of game time (as GameCamera.ChangeFov). GameMode.CrashBike lowers the
	// pitch in real time as the slow motion starts, and raises it in game time, after it.
	public void SetPitch(float _from, float _to, float _time, float _delay, bool _ignoreTimeScale)
	{
		StartChange(true, _from, _to, _time, _delay, _ignoreTimeScale);
	}

	private void StartChange(bool _isPitch, float _from, float _to, float _time, float _delay, bool _ignoreTimeScale)
	{
		// An inactive manager (sound off) runs no coroutines: the change ends at once
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(Change(_isPitch, _from, _to, _time, _delay, _ignoreTimeScale, _isPitch ? pitchChange : volumeChange));
		}
		else if (_isPitch)
		{
			ApplyPitch(_to);
		}
		else
		{
			ApplyVolume(_to);
		}
	}

	private IEnumerator Change(bool _isPitch, float _from, float _to, float _time, float _delay, bool _ignoreTimeScale, int _change)
	{
		float elapsed = -_delay;
		float realTime = Time.realtimeSinceStartup;
		float progress = 0.0f;
		while (progress < 1.0f && _change == (_isPitch ? pitchChange : volumeChange))
		{
			if (elapsed >= 0.0f)
			{
				progress = _time > 0.0f ? elapsed / _time : 1.0f;
				if (_isPitch) ApplyPitch(Mathf.Lerp(_from, _to, progress)); else ApplyVolume(Mathf.Lerp(_from, _to, progress));
			}
			yield return null;
			elapsed += _ignoreTimeScale ? Time.realtimeSinceStartup - realTime : Time.deltaTime;
			realTime = Time.realtimeSinceStartup;
		}
	}

	private void ApplyVolume(float _volume)
	{
		volume = _volume;
		foreach (AudioSource source in sources)
		{
			if (source != null) source.volume = volume;
		}
	}

	private void ApplyPitch(float _pitch)
	{
		pitch = _pitch;
		foreach (AudioSource source in sources)
		{
			if (source != null) source.pitch = pitch;
		}
	}
}
