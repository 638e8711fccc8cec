/*
 * Keeps a particle effect at a fixed offset from the main camera and points it against the
 * camera's smoothed movement in the x-y plane, so its lines trail behind the motion. Emission
 * grows with squared speed up to 50. When the camera is nearly still, the system stops and clears.
 */
using UnityEngine;

public class CineticLines : MonoBehaviour 
{
	//1-Canon 
	private const float MAX_EMISSION_RATE = 50;
	private const float MAX_EMISSION_RATE_AT_SPEED = 1;
	private const float CLAMP_MAX_EMISSION_RATE = 50;
	
	public Vector3 toCameraOffset = new Vector3(0, 0, 7);
	private bool enableCineticLines = true;
	
	//2-Members
	private Transform cameraTransform;
	private Transform myTransform;
	private Vector3 lastPosition;
	private ParticleSystem myParticleSystem;
	private Quaternion originalRotation;
	private Vector3 movementDirection;
	
	//3-MonoBehaviour
	void Start() //>>CACHE
	{
		cameraTransform = Camera.mainCamera.transform;
		myTransform = transform;
		myTransform.position = cameraTransform.position + toCameraOffset;
		lastPosition = myTransform.position;
		myParticleSystem = particleSystem;
		// Unparenting leaves the position to this script alone.
		myTransform.parent = null;
	}
	
	void Update() //>>UPDATE
	{
		if (enableCineticLines)
		{
			myTransform.position = cameraTransform.position + toCameraOffset;
			// Per-frame displacement is blended in at ten times the frame time, which smooths out
			// jitter.
			movementDirection = Vector3.Lerp(movementDirection, myTransform.position - lastPosition, Time.deltaTime * 10);
			movementDirection = Vector3.Scale(movementDirection, new Vector3(1,1,0));
			if(movementDirection != Vector3.zero)
				myTransform.forward = -movementDirection;
			lastPosition = myTransform.position;
			// The rate is 50 times the squared speed, capped at 50; a squared speed of 0.2 gives
			// 10.
			myParticleSystem.emissionRate = Mathf.Min((MAX_EMISSION_RATE * movementDirection.sqrMagnitude) / MAX_EMISSION_RATE_AT_SPEED, CLAMP_MAX_EMISSION_RATE);
			if(movementDirection.sqrMagnitude < 0.01f)
			{
				particleSystem.Clear();
				particleSystem.Stop();
			}
			else if(!particleSystem.isPlaying)
			{
				particleSystem.Play();
			}
		}
	}
	
	public void ToggleCineticLines(bool _option)
	{
		enableCineticLines = _option;
		if (_option)
		{
			myParticleSystem.Play();
		}
		else
		{
			myParticleSystem.Stop();
			myParticleSystem.Clear();
		}
	}
	
}
