/*
 * Pickup that moves itself to z = 0 at start. The first time the player or driver touches it, it
 * spawns particles, plays a sound, destroys itself and turns on the bike's jetpack for activeTime
 * seconds.
 */
using UnityEngine;

public class JetpackItem : MonoBehaviour {

	public AudioClip sound;
	public ParticleSystem particles;

	public float activeTime;

	private bool alreadyActivated = false;

	// Use this for initialization
	void Start () {
			transform.position = new Vector3(transform.position.x,transform.position.y,0);
		
	}


	void OnTriggerEnter(Collider _collider) {
		if((_collider.gameObject.CompareTag("Player") || _collider.gameObject.CompareTag("Driver")) && !alreadyActivated) {
					alreadyActivated = true;
					Instantiate(particles,transform.position,particles.transform.rotation);
					SoundManager.Instance.Play2DSound(sound);
					Destroy(gameObject);
					GameObject.FindGameObjectWithTag("Player").GetComponent<DaredevilBike>().EnableJetPack(activeTime);
		}
	}
}
