/*
 * The game's camera, on the main camera beside IntroCamera. While followPlayer is on it follows
 * its target, the "Player" bike's Rigidbody until ChangeTarget, at the offset it has from the bike
 * where the scene places it, and it moves at most maxVelocity meters a second. The faster the
 * target goes, up to maxVelocity, the further back it stands (up to maxZVariation more) and the
 * wider it sees (up to maxFovVariation degrees more).
 * FocusOnPlayer and FocusTarget glide it to the player or to a place over a time (at once for 0),
 * Shake shakes it for a moment, and ChangeFov changes its field of view over a time, after a
 * delay, in real time when the flag is on (as while GameMode's slow motion lowers the time scale).
 */
using UnityEngine;
using System.Collections;

public class GameCamera : MonoBehaviour
{
	// Seconds a shake lasts, fading
	private const float SHAKE_TIME = 0.5f;

	public bool followPlayer = true;
	public bool lookAtTarget;
	public float maxZVariation = 5.0f;
	public float maxFovVariation = 10.0f;
	public float maxVelocity = 60.0f;

	private Rigidbody target;
	private Vector3 offset;

	private bool gliding;
	private float glideTime;
	private float glideElapsed;
	private Vector3 glideFrom;
	private Vector3 glideTo;
	private Quaternion glideFromRotation;
	private Quaternion glideToRotation;

	private float fovVariation;

	private float shakeAmount;
	private float shakeTime;
	private Vector3 shakeOffset;

	/// <summary>
	/// The followed body. The offset is taken when the bike is first looked for, before the
	/// intro moves the camera.
	/// </summary>
	private Rigidbody Target
	{
		get
		{
			if (target == null)
			{
				target = GameObject.FindGameObjectWithTag("Player").rigidbody;
				offset = transform.position - target.transform.position;
			}

			return target;
		}
	}

	void LateUpdate()
	{
		transform.position -= shakeOffset;

		MoveCamera(Time.deltaTime);

		if (lookAtTarget)
		{
			transform.LookAt(Target.transform.position);
		}

		// The speed's share of the field of view is added to what others set
		float variation = maxFovVariation * SpeedFactor();
		camera.fieldOfView += variation - fovVariation;
		fovVariation = variation;

		shakeTime -= Time.deltaTime;
		if (shakeTime > 0.0f)
		{
			shakeOffset = Random.insideUnitSphere * shakeAmount * shakeTime / SHAKE_TIME;
		}
		else
		{
			shakeOffset = Vector3.zero;
		}

		transform.position += shakeOffset;
	}

	/// <summary>
	/// From 0 when the target stands still to 1 at maxVelocity and over.
	/// </summary>
	private float SpeedFactor()
	{
		return Mathf.Clamp01(Target.velocity.magnitude / maxVelocity);
	}

	private void MoveCamera(float _deltaTime)
	{
		if (followPlayer)
		{
			glideTo = GetCameraPositionToFocusOnPlayer();
		}

		if (gliding)
		{
			glideElapsed += _deltaTime;
			float progress = glideTime > 0.0f ? Mathf.Clamp01(glideElapsed / glideTime) : 1.0f;
			transform.position = Vector3.Lerp(glideFrom, glideTo, progress);
			transform.rotation = Quaternion.Slerp(glideFromRotation, glideToRotation, progress);
			gliding = progress < 1.0f;
		}
		else if (followPlayer)
		{
			transform.position = Vector3.MoveTowards(transform.position, glideTo, maxVelocity * _deltaTime);
		}
	}

	private void Glide(Vector3 _position, Vector3 _eulerAngles, float _time)
	{
		gliding = true;
		glideTime = _time;
		glideElapsed = 0.0f;
		glideFrom = transform.position;
		glideFromRotation = transform.rotation;
		glideTo = _position;
		glideToRotation = Quaternion.Euler(_eulerAngles);

		MoveCamera(0.0f);
	}

	public Vector3 GetCameraPositionToFocusOnPlayer()
	{
		Vector3 position = Target.transform.position + offset;
		return position + Vector3.forward * Mathf.Sign(offset.z) * maxZVariation * SpeedFactor();
	}

	public void FocusOnPlayer(float _time)
	{
		followPlayer = true;
		Glide(GetCameraPositionToFocusOnPlayer(), transform.eulerAngles, _time);
	}

	public void FocusTarget(Vector3 _position, Vector3 _eulerAngles, float _time)
	{
		followPlayer = false;
		Glide(_position, _eulerAngles, _time);
	}

	public void ChangeTarget(Rigidbody _target)
	{
		target = _target;
	}

	public void Shake(float _amount)
	{
		shakeAmount = _amount;
		shakeTime = SHAKE_TIME;
	}

	public void ChangeFov(float _from, float _to, float _time, float _delay, bool _ignoreTimeScale)
	{
		StartCoroutine(ChangeFovCoroutine(_from, _to, _time, _delay, _ignoreTimeScale));
	}

	IEnumerator ChangeFovCoroutine(float _from, float _to, float _time, float _delay, bool _ignoreTimeScale)
	{
		float elapsed = -_delay;
		float realTime = Time.realtimeSinceStartup;

		while (elapsed < _time)
		{
			yield return null;

			elapsed += _ignoreTimeScale ? Time.realtimeSinceStartup - realTime : Time.deltaTime;
			realTime = Time.realtimeSinceStartup;

			if (elapsed >= 0.0f)
			{
				camera.fieldOfView = Mathf.Lerp(_from, _to, elapsed / _time);
				fovVariation = 0.0f;
			}
		}
	}
}
