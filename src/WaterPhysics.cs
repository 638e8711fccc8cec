/*
 * Handles objects entering a water trigger. A ragdoll raises playerFellToWater. Each entry plays a
 * splash sound, and splash particles are throttled. Rigidbodies get a Floater set to this object's
 * height, which is reset when they leave.
 */
using UnityEngine;

public class WaterPhysics : MonoBehaviour {
	
	public delegate void FallToWater(Transform _who);
	public event FallToWater playerFellToWater;

	public GameObject waterSplashObject;
	public AudioClip waterSplashSound;
	
	private Transform myTransform;
	private float lastParticleSpawnTime;

	void Awake () 
	{
		myTransform = transform;	
	}
	
	void OnTriggerEnter (Collider other)
	{
		if(other.tag == "Ragdoll" && playerFellToWater != null)
		{
			playerFellToWater(other.transform);
		}
		Vector3 contactPoint = collider.ClosestPointOnBounds(other.transform.position);
		// Spawns at most one splash every 0.2 s, however many colliders enter at once.
		if(Time.timeSinceLevelLoad > lastParticleSpawnTime + 0.2f)
		{		
			Instantiate(waterSplashObject, contactPoint, waterSplashObject.transform.rotation);
			lastParticleSpawnTime = Time.timeSinceLevelLoad;
		}
		SoundManager.Instance.Play3DSound(waterSplashSound, 150f, 250f, contactPoint);
		
		if(other.GetComponent<Floater>() == null && other.rigidbody != null)
		{
			Floater f = other.gameObject.AddComponent<Floater>();
			f.SetWaterLevel(myTransform.position.y);
		}
	}
	
	void OnTriggerExit (Collider other)
	{
		Floater f = other.GetComponent<Floater>();
		
		if(f != null)
		{	
			f.Reset();
		}
	}
}
