/*
 * The jump mode. The bike takes off from the ramp (CAN_DIE), lands when a wheel touches the
 * ground (LANDING) and, once both wheels are down, the landing is scored and the ride goes on
 * (RIDDING). A BrakeZoneTrigger sets BRAKING: once the bike has stopped, the stop is scored and
 * the level is won.
 * A landing or a stop inside its PerfectZoneTrigger is worth perfectLandingPoints. Anywhere else
 * it is worth perfectLandingPoints / (1 + d), where d is the distance in meters to that zone: the
 * nearest PerfectZoneTrigger for a landing, the braking area's own for a stop. A stop outside the
 * braking area scores nothing.
 * The level needs a PerfectZoneTrigger where the bike should land, and a BrakeZoneTrigger with its
 * own PerfectZoneTrigger.
 */
using UnityEngine;

public class JumpMode : GameMode
{
	// Below this speed the bike has stopped
	private const float STOPPED_SPEED = 0.1f;

	public int perfectLandingPoints;

	[HideInInspector]
	public BrakeZoneTrigger brakingArea;

	private bool frontWheelLanded;
	private bool rearWheelLanded;

	protected override void Awake()
	{
		base.Awake();
		modeType = ModeType.JUMP;
	}

	protected override void Update()
	{
		base.Update();

		if (GetState() == GameState.BRAKING && bikeRigidBody.velocity.magnitude < STOPPED_SPEED)
		{
			if (brakingArea != null)
			{
				AddZonePoints(brakingArea.perfectZoneTrigger, ScorePoint.PointTypes.PERFECT_ZONE_BRAKING, ScorePoint.PointTypes.NORMAL_BRAKING);
			}

			EndGame(false, (levelInfo as DareDevilLevelInfo).endGameDelay);
		}
	}

	/// <summary>
	/// After every Update, so the bike has already crashed on a ground that is not safe
	/// </summary>
	void LateUpdate()
	{
		if (GetState() == GameState.CAN_DIE && (bike.Wheel_Front.isGrounded || bike.Wheel_Rear.isGrounded))
		{
			SetState(GameState.LANDING);
		}
	}

	public override void SetState(GameState _newState)
	{
		base.SetState(_newState);

		if (_newState == GameState.LANDING)
		{
			frontWheelLanded = false;
			rearWheelLanded = false;
		}

		// The acrobatics are shown in the air only
		hud.EnableAcrobatics(_newState == GameState.CAN_DIE);
	}

	/// <summary>
	/// Called by the bike for each wheel on the ground while LANDING.
	/// </summary>
	public void WheelLand(bool _frontWheel)
	{
		if (_frontWheel)
		{
			frontWheelLanded = true;
		}
		else
		{
			rearWheelLanded = true;
		}

		if (frontWheelLanded && rearWheelLanded)
		{
			PerfectZoneTrigger nearestZone = null;
			foreach (PerfectZoneTrigger zone in FindObjectsOfType(typeof(PerfectZoneTrigger)))
			{
				if (nearestZone == null || DistanceToZone(zone) < DistanceToZone(nearestZone))
				{
					nearestZone = zone;
				}
			}

			AddZonePoints(nearestZone, ScorePoint.PointTypes.PERFECT_ZONE_LANDING, ScorePoint.PointTypes.NORMAL_LANDING);
			SetState(GameState.RIDDING);
		}
	}

	private float DistanceToZone(PerfectZoneTrigger _zone)
	{
		Vector3 position = bike.transform.position;
		return Vector3.Distance(position, _zone.collider.ClosestPointOnBounds(position));
	}

	private void AddZonePoints(PerfectZoneTrigger _zone, ScorePoint.PointTypes _perfectType, ScorePoint.PointTypes _normalType)
	{
		if (_zone.playerInside)
		{
			AddPoints(_perfectType, perfectLandingPoints);
		}
		else
		{
			float distance = DistanceToZone(_zone);
			AddPoints(_normalType, distance, Mathf.RoundToInt(perfectLandingPoints / (1.0f + distance)));
		}
	}
}
