/*
 * On the ragdoll's root. SetOnFire switches its fire effect on: fire, a particle system inside the
 * ragdoll, that waits inactive.
 */
using UnityEngine;

public class RagdollController : MonoBehaviour
{
	public ParticleSystem fire;

	public void SetOnFire()
	{
		fire.gameObject.SetActive(true);
		fire.Play();
	}
}
