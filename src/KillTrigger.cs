using System;
using UnityEngine;

/// <summary>
/// Crashes the bike when the driver enters, or when the player enters outside a driver jump, and
/// throws the touching body with an impulse; ragdoll parts get a fifth of that impulse. The editor
/// shows the box in translucent red.
/// </summary>
public class KillTrigger : MonoBehaviour {
	public float force;
	
	public Vector3 forceDirection;

    private BoxCollider boxCollider;

	void OnTriggerEnter(Collider _collider)
	{
		Vector3 finalForce = Vector3.zero;

		if (forceDirection == Vector3.zero)
		{
			// With no direction set, the impulse is up plus a random vector at most force long, so
			// only the random part scales with force.
			finalForce = Vector3.up + UnityEngine.Random.insideUnitSphere * force;
		}
		else
		{
			finalForce = forceDirection * force;
		}

		// && binds tighter than ||, so the driver always crashes while the player is spared during
		// DRIVER_JUMP.
		if (_collider.CompareTag("Driver") || GameMode.GetInstance().GetState() != GameMode.GameState.DRIVER_JUMP && _collider.CompareTag("Player"))
		{
			GameMode.GetInstance().CrashBike();
			_collider.rigidbody.AddForce(finalForce, ForceMode.Impulse);
		}

        if (_collider.gameObject.CompareTag("Ragdoll"))
		{
            _collider.rigidbody.AddForce(finalForce / 5f, ForceMode.Impulse);
		}
	}

    void OnDrawGizmos()
    {
        if (boxCollider == null)
        {
            boxCollider = gameObject.GetComponent<BoxCollider>();
        }

        Gizmos.color = new Color(Color.red.r, Color.red.g, Color.red.b, 0.3f);
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawCube(boxCollider.center, boxCollider.size);
    }
}
