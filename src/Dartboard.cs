/*
 * The bail-out levels' target, tagged "Dartboard" with a trigger collider for NailPlayerTrigger.
 * A rider nailed at its centre gets maxPoints, fewer the further he is from it, none from radius
 * on. PlayWinParticles activates and starts every win effect.
 */
using UnityEngine;

public class Dartboard : MonoBehaviour
{
	public float radius;
	public int maxPoints;
	public ParticleSystem[] winParticles;

	public void PlayWinParticles()
	{
		foreach (ParticleSystem particle in winParticles)
		{
			particle.gameObject.SetActive(true);
			particle.Play();
		}
	}
}
