/*
 * A trigger box that knows whether the player (the "Player" bike) is inside it. JumpMode scores a
 * landing or a stop inside it as perfect. The object holds a BoxCollider set as a trigger.
 */
using UnityEngine;

public class PerfectZoneTrigger : MonoBehaviour
{
	[HideInInspector]
	public bool playerInside;

	void OnTriggerEnter(Collider _collider)
	{
		if (_collider.gameObject.CompareTag("Player"))
		{
			playerInside = true;
		}
	}

	void OnTriggerExit(Collider _collider)
	{
		if (_collider.gameObject.CompareTag("Player"))
		{
			playerInside = false;
		}
	}
}
