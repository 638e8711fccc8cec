/*
 * The rider on the bike. MoveDriver leans him with BikeInput's axis about his riding pose, the
 * place he has on the bike when he starts.
 * He is made with his ragdoll: a copy of the ragdoll prefab, named and tagged "Ragdoll", that
 * waits inactive until he falls. The ragdoll's first child holds its Rigidbody and its
 * SkinnedMeshRenderer.
 */
using UnityEngine;

public class Driver : MonoBehaviour
{
	public GameObject ragdoll;
	public float leanAngle = 15.0f;

	[HideInInspector]
	public GameObject instantiatedRagdoll;

	protected Quaternion ridingRotation;

	protected virtual void Awake()
	{
		instantiatedRagdoll = Instantiate(ragdoll, transform.position, transform.rotation) as GameObject;
		instantiatedRagdoll.name = "Ragdoll";
		instantiatedRagdoll.tag = "Ragdoll";
		instantiatedRagdoll.SetActive(false);
	}

	protected virtual void Start()
	{
		ridingRotation = transform.localRotation;
	}

	/// <summary>
	/// Leans the rider forward (positive axis) or backward (negative axis), up to leanAngle.
	/// </summary>
	public void MoveDriver(float _axis)
	{
		transform.localRotation = ridingRotation * Quaternion.Euler(_axis * leanAngle, 0.0f, 0.0f);
	}
}
