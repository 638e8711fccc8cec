/*
 * Deactivates its GameObject once its particle system is no longer playing, checked each frame.
 */
using UnityEngine;

public class DisableParticles : MonoBehaviour 
{
	private ParticleSystem cacheParticleSystem;
	
	void Awake()
	{
		cacheParticleSystem = particleSystem;
	}
	
	void Update()
	{
		if(!cacheParticleSystem.isPlaying)
		{
			gameObject.SetActive(false);
		}
	}
}
