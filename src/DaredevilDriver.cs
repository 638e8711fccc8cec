/*
 * The daredevil. He waits in startAnimation's pose (an "...Idle" clip); GameMode plays its
 * "...Out" twin at the start and then CenterDriver. While an acrobatic is on in the air he plays
 * its clip from acrobaticAnimations and ACROBATICS points come in over time.
 * BailOut hands him over to his ragdoll and crashes the bike. Jump throws him off the bike on a
 * body of his own (a new object with a Rigidbody, his parent from then on) at jumpForce, and Nail
 * stops that flight on the Dartboard and wins the level.
 * He is the child of the bike, tagged "Driver", with an Animation holding startAnimation, its
 * "Out" twin and the three acrobaticAnimations.
 */
using UnityEngine;

public class DaredevilDriver : Driver
{
	public AnimationClip startAnimation;
	public AnimationClip[] acrobaticAnimations;
	public float jumpForce;

	[HideInInspector]
	public bool acrobatic1;
	[HideInInspector]
	public bool acrobatic2;
	[HideInInspector]
	public bool acrobatic3;

	// The acrobatic being done, from 1 to 3, or 0
	private int currentAcrobatic;

	private DaredevilBike bike;

	protected override void Start()
	{
		base.Start();
		bike = transform.parent.GetComponent<DaredevilBike>();
	}

	void Update()
	{
		GameMode gameMode = GameMode.GetInstance();
		if (gameMode.isPaused)
		{
			return;
		}

		int acrobatic = 0;
		if (gameMode.GetState() == GameMode.GameState.CAN_DIE)
		{
			acrobatic = acrobatic1 ? 1 : acrobatic2 ? 2 : acrobatic3 ? 3 : 0;
		}

		if (acrobatic != currentAcrobatic)
		{
			currentAcrobatic = acrobatic;
			if (acrobatic == 0)
			{
				CenterDriver();
			}
			else
			{
				animation.Play(acrobaticAnimations[acrobatic - 1].name);
			}
		}

		if (currentAcrobatic != 0)
		{
			gameMode.AddPoints(ScorePoint.PointTypes.ACROBATICS, Time.deltaTime, Mathf.RoundToInt(gameMode.acroabticScore * Time.deltaTime));
		}
	}

	/// <summary>
	/// Back to the centred riding pose.
	/// </summary>
	public void CenterDriver()
	{
		animation.Stop();
		MoveDriver(0.0f);
	}

	/// <summary>
	/// The rider comes off: the ragdoll takes his place, pose and speed, and the bike crashes.
	/// </summary>
	public void BailOut()
	{
		instantiatedRagdoll.transform.position = transform.position;
		instantiatedRagdoll.transform.rotation = transform.rotation;
		instantiatedRagdoll.SetActive(true);
		CopyPose(transform, instantiatedRagdoll.transform);

		// His parent is the bike, or his own body after a jump
		Vector3 velocity = transform.parent.rigidbody.velocity;
		foreach (Rigidbody part in instantiatedRagdoll.GetComponentsInChildren<Rigidbody>())
		{
			part.velocity = velocity;
		}

		gameObject.SetActive(false);
		bike.Crash();
	}

	/// <summary>
	/// Gives every bone of the ragdoll the local place of the rider's bone of the same name.
	/// </summary>
	private void CopyPose(Transform _from, Transform _to)
	{
		foreach (Transform bone in _to)
		{
			Transform fromBone = _from.Find(bone.name);
			if (fromBone != null)
			{
				bone.localPosition = fromBone.localPosition;
				bone.localRotation = fromBone.localRotation;
				CopyPose(fromBone, bone);
			}
		}
	}

	/// <summary>
	/// The bail-out leap: the rider leaves the bike towards _direction on a body of his own, and
	/// the bike goes on without him.
	/// </summary>
	public void Jump(Vector3 _direction)
	{
		Rigidbody body = new GameObject("DriverBody", typeof(Rigidbody)).rigidbody;
		body.transform.position = transform.position;
		body.transform.rotation = transform.rotation;
		body.velocity = bike.rigidbody.velocity + _direction * jumpForce;
		transform.parent = body.transform;

		bike.Crash(false);
	}

	/// <summary>
	/// The rider hit the dartboard: his flight stops there, the nearer the centre the more points,
	/// and the level is won.
	/// </summary>
	public void Nail()
	{
		Rigidbody body = transform.parent.rigidbody;
		body.velocity = Vector3.zero;
		body.isKinematic = true;

		Dartboard dartboard = FindObjectOfType(typeof(Dartboard)) as Dartboard;
		float distance = Vector3.Distance(transform.position, dartboard.transform.position);

		GameMode gameMode = GameMode.GetInstance();
		gameMode.AddPoints(ScorePoint.PointTypes.BAILOUT_DARTBOARD, distance, Mathf.RoundToInt(dartboard.maxPoints * Mathf.Clamp01(1.0f - distance / dartboard.radius)));
		gameMode.EndGame(false, (gameMode.levelInfo as DareDevilLevelInfo).endGameDelay);
	}
}
