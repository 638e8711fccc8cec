/*
 * Plays a random collision sound and spawns a random particle effect when the object is hit hard
 * enough, or on any trigger entry. It adds its own AudioSource if the object has none.
 */
using UnityEngine;

public class ObjectCollisionFX : MonoBehaviour {
	
	public AudioClip[] collisionSounds;
	public GameObject[] particleFX;
	public float collisionThershold = 250;
	
	private AudioSource instantiatedAudioSource;
	
	void Awake() {
		instantiatedAudioSource = GetComponent<AudioSource>();
		
		if (instantiatedAudioSource == null)
		{
			instantiatedAudioSource = gameObject.AddComponent<AudioSource>();
		}
		
		instantiatedAudioSource.minDistance = 10;
		
	}
	
	void OnCollisionEnter(Collision _collision)
	{
		// The threshold is compared with the squared impulse sum, so the default 250 needs an
		// impulse magnitude above about 15.8.
		if (_collision.impactForceSum.sqrMagnitude > collisionThershold)
		{
			if (collisionSounds.Length > 0)
			{
				SoundManager.Instance.Play3DSound(collisionSounds[UnityEngine.Random.Range(0, collisionSounds.Length)], instantiatedAudioSource);
			}
			
			if (particleFX.Length > 0)
			{
				int randomParticle = UnityEngine.Random.Range(0, particleFX.Length);
				Instantiate(particleFX[randomParticle], transform.position, particleFX[randomParticle].transform.rotation);
			}
		}
	}
	
	
	//for jump mode, enabling trigger in triggers that needs this
	void OnTriggerEnter()
	{
		// Trigger entries skip the force threshold, so every entry plays the effects.
		if (collisionSounds.Length > 0)
		{
			SoundManager.Instance.Play3DSound(collisionSounds[UnityEngine.Random.Range(0, collisionSounds.Length)], instantiatedAudioSource);
		}
		
		if (particleFX.Length > 0)
		{
			int randomParticle = UnityEngine.Random.Range(0, particleFX.Length);
			Instantiate(particleFX[randomParticle], transform.position, particleFX[randomParticle].transform.rotation);
		}
	}
	
	
}
