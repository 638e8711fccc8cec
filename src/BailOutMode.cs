/*
 * A game mode in which the rider can bail off the bike and scores points for the distance flown
 * afterwards. Update adds points each frame while the state is DRIVER_JUMP, from how far the
 * driver moved since the last frame. SetState shows the bail-out button and hooks its touch
 * handler on CAN_DIE, and hides the button on FALLING. The touch handler unhooks itself, hides the
 * button and calls JumpFromBike.
 */
using UnityEngine;

public class BailOutMode : GameMode
{
	private Vector3 previousPosition;

	public int flyDistancePointsByMeter;

	protected override void Awake()
	{
		base.Awake();
		modeType = ModeType.BAIL_OUT;
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
		if (GetState() == GameState.DRIVER_JUMP)
		{
			// Vector3.zero means no earlier sample, so the first jump frame only records the
			// position and adds no points.
			if (previousPosition != Vector3.zero)
			{
				float distance = Vector3.Magnitude(driver.transform.position - previousPosition);
				// Each frame's distance is scored separately and rounded to nearest. For example,
				// with flyDistancePointsByMeter at 10, a 0.34 m step gives 3.4, which rounds to 3
				// points.
				AddPoints(ScorePoint.PointTypes.BAILOUT_JUMP, distance, Mathf.RoundToInt(flyDistancePointsByMeter * distance));
			}
			previousPosition = driver.transform.position;
		}
	}

	public override void SetState(GameState _newState)
	{
		base.SetState(_newState);
		switch (_newState)
		{
		case GameState.FALLING:
			hud.bailOutButton.gameObject.SetActive(false);
			break;
		case GameState.CAN_DIE:
			BravoTransformMethods.BravoSetActiveRecursively(hud.bailOutButton.gameObject, _active: true);
			// The handler is subscribed each time CAN_DIE is set and removes itself on its first
			// touch.
			hud.bailOutButton.onTouchUp += HandleHudbailOutButtononTouchUp;
			break;
		}
	}

	private void HandleHudbailOutButtononTouchUp(InputManager.TouchCollision _collisionInfo)
	{
		// Unsubscribing before the jump means a second touch cannot trigger another jump until
		// CAN_DIE subscribes the handler again.
		hud.bailOutButton.onTouchUp -= HandleHudbailOutButtononTouchUp;
		hud.bailOutButton.gameObject.SetActive(false);
		JumpFromBike();
	}

	public override void StartGame()
	{
		base.StartGame();
	}

	public override void RetryGame()
	{
		base.RetryGame();
	}

	public override void EndGame(bool _gameOver, float _delay)
	{
		base.EndGame(_gameOver, _delay);
		base.audio.Stop();
	}

	public override void AddPoints(ScorePoint.PointTypes _type, float _value, int _score, params GameObject[] _pointsSources)
	{
		base.AddPoints(_type, _value, _score, _pointsSources);
	}
}
