/*
 * On the jetpack's model. Jetpack drops a copy of the model when the flight ends, and Initialize
 * makes that copy tumble away: it is thrown up and back, falls with gravity while it spins, and is
 * destroyed after lifeTime seconds.
 */
using UnityEngine;
using System.Collections;

public class CrazyJetpack : MonoBehaviour
{
	public float throwSpeed = 5.0f;
	public float spinSpeed = 720.0f;
	public float lifeTime = 3.0f;

	public void Initialize()
	{
		// The copy of a hidden model comes hidden
		gameObject.SetActive(true);
		StartCoroutine(Tumble());
		Destroy(gameObject, lifeTime);
	}

	IEnumerator Tumble()
	{
		Vector3 velocity = (Vector3.up + Vector3.left) * throwSpeed;
		Vector3 spin = Random.onUnitSphere * spinSpeed;

		while (true)
		{
			velocity += Physics.gravity * Time.deltaTime;
			transform.position += velocity * Time.deltaTime;
			transform.Rotate(spin * Time.deltaTime);
			yield return null;
		}
	}
}
