/*
 * Keeps a running score for each ragdoll body part. Awake fills two dictionaries with every
 * RAGDOLL_PARTS value: one holds the inspector-set multipliers and the other holds a zero total.
 * AddRagdollPoints then scales incoming points by the part's multiplier and adds them to that
 * part's total.
 */
using System;
using System.Collections.Generic;

public class BoneBreakerMode : GameMode
{
	/// <summary>
	/// Serializable so the four multipliers can be set in the inspector and read by Awake.
	/// </summary>
	[Serializable]
	public class pointMultipliers
	{
		public float head = 3f;

		public float torso = 1.5f;

		public float arms = 1f;

		public float legs = 1f;
	}

	public enum RAGDOLL_PARTS
	{
		Head,
		Torso,
		Legs,
		Arms
	}

	public pointMultipliers scoreMultipliers;

	private Dictionary<RAGDOLL_PARTS, float> partsPointMultiplier = new Dictionary<RAGDOLL_PARTS, float>();

	private Dictionary<RAGDOLL_PARTS, int> levelScore = new Dictionary<RAGDOLL_PARTS, int>();

	protected override void Awake()
	{
		base.Awake();
		partsPointMultiplier.Add(RAGDOLL_PARTS.Head, scoreMultipliers.head);
		partsPointMultiplier.Add(RAGDOLL_PARTS.Torso, scoreMultipliers.torso);
		partsPointMultiplier.Add(RAGDOLL_PARTS.Arms, scoreMultipliers.arms);
		partsPointMultiplier.Add(RAGDOLL_PARTS.Legs, scoreMultipliers.legs);
		levelScore.Add(RAGDOLL_PARTS.Head, 0);
		levelScore.Add(RAGDOLL_PARTS.Torso, 0);
		levelScore.Add(RAGDOLL_PARTS.Arms, 0);
		levelScore.Add(RAGDOLL_PARTS.Legs, 0);
	}

	protected override void Update()
	{
		base.Update();
	}

	public void AddRagdollPoints(float _points, RAGDOLL_PARTS _part)
	{
		// The sum is truncated to int. For example, a total of 5 plus 0.7 points on the torso
		// (×1.5) gives 6.05, which becomes 6. This needs Awake to have filled both dictionaries
		// first.
		levelScore[_part] = (int)(levelScore[_part] + _points * partsPointMultiplier[_part]);
	}

	public override void SetState(GameState _newState)
	{
		base.SetState(_newState);
	}

	public override void EndGame(bool _gameMode, float _delay)
	{
		base.EndGame(_gameMode, _delay);
	}
}
