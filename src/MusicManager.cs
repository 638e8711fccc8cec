/*
 * Plays the music on its AudioSource, looping. Volume, fades and pitch come from AudioManager
 * (in SoundManager.cs).
 */
using UnityEngine;

public class MusicManager : AudioManager<MusicManager>
{
	private void Awake()
	{
		if (audio == null)
		{
			gameObject.AddComponent<AudioSource>();
		}
		sources.Add(audio);
		SetVolume(Blackboard.Instance.saveData.musicVolume);
	}

	// The same clip already playing goes on
	public void Play(AudioClip _clip)
	{
		if (audio.clip != _clip || !audio.isPlaying)
		{
			audio.clip = _clip;
			audio.loop = true;
			audio.Play();
		}
	}

	public void Play()
	{
		audio.Play();
	}

	public void Stop()
	{
		audio.Stop();
	}
}
