/*
 * Drives the stunt bike on top of the base two-wheel vehicle: each unpaused frame it reads wheel
 * contacts and the game mode state to crash the bike on non-safe ground, score flips, wheelies and
 * stoppies, report jump landings and switch to the airborne state. Braking and accelerating add
 * air braking and anti-flip damping, and a crash swaps the bike for a prebuilt wreck that is blown
 * apart. previousUpVector must hold the last frame's up vector for flip measurement.
 */
using UnityEngine;
using System.Collections;

public class DaredevilBike : TwoWheelVehicle {	

	/// <summary>
	/// Multiplies the airborne brake impulse while the jetpack is on, leaving 3.5% of it.
	/// </summary>
	private const float JETPACK_BRAKE_MODIFIER_ON 	= 0.035f;
	public Driver		driver;
	public Transform	driverPosition;
	public ParticleEffects particleEffects;
	
	public float		prevent_flip_force				= 2.0f;
	public float		brakeForceOnWheelieMultiplier 	= 0.5f;
	public GameObject 	crashedModel;
	public float 		airBrake;
	public string 		safeGroundTag;
	public Jetpack		jetpack;	
	
	private float	jetpackBrakeForceModifier = 1.0f;
	
	public bool BikeInitialized	{
		get; private set;
	}	
	
	public bool ShieldEnabled {
		get; set;
	}	
	
	[System.Serializable]	
	public class ParticleEffects {		
		public ParticleSystem	fireExhaust;		
		public GameObject 		onWheelCollision;
		public GameObject[] 	frameCollisionParticles;
		public GameObject 		trail;
		public GameObject 		explosion;		
		public float 			smokeHitParticleOnForce = 10.0f;
		public float 			frameCollisionParticleForce = 100.0f;
	}
	
	public Rigidbody antiCheatObject;
	public GameObject brakeLight;	
	bool hasDied;
	
	AudioClip 	explosion;
	
	protected override void Awake() {
		base.Awake();
		
		if (soundsBank != null) {
			explosion 	= soundsBank.getBigExplosion();
		}
		
		// Seeds the flip reference so the first measured angle is relative to the spawn
		// orientation.
		previousUpVector = cachedTransform.up;
		
		jetpack.enabled = false;
		
		ToggleLooserMode(Blackboard.Instance.saveData.looserModeActivated);
		
		// The wreck is created once, hidden, and reused at crash time by moving it onto the bike.
		bikeCrashedInstaniated = Instantiate(crashedModel, transform.position, transform.rotation) as GameObject;
		bikeCrashedInstaniated.SetActive(false);
	}
	
	protected override void Update() {
		
		// Returning before base.Update freezes all vehicle logic while the game is paused.
		if (GameMode.GetInstance().isPaused) {
			return;
		}
		
		base.Update();
		
		// While the bike can die, a wheel raycast hitting any collider without safeGroundTag
		// crashes it.
		if (GameMode.GetInstance().GetState() == GameMode.GameState.CAN_DIE) {
			
			RaycastHit hitInfo;
			if (WheelIsGrounded(Wheel_Front, Space.Self, out hitInfo)) {
			
				if (!hitInfo.collider.gameObject.CompareTag(safeGroundTag)) {
					GameMode.GetInstance().CrashBike();		
				}
			}
			
			if (WheelIsGrounded(Wheel_Rear, Space.Self, out hitInfo)) {
				
				if (!hitInfo.collider.gameObject.CompareTag(safeGroundTag)) {
					GameMode.GetInstance().CrashBike();		
				}
			}		
			
			// The sign of the turn from last frame's up vector to the current one picks which
			// accumulator grows; any other result adds nothing.
			float backOrFrontFlip = BravoMaths.AngleDir(cachedTransform.up, previousUpVector, Vector3.forward);
			
			if (backOrFrontFlip == -1) { // Means backwards
				AddBackFlipAngle();
			} else if (backOrFrontFlip == 1) { //forwards
				AddFlipAngle();
			}
			
			previousUpVector = cachedTransform.up;
		}
		
		
		if (GameMode.GetInstance().modeType == GameMode.ModeType.JUMP && GameMode.GetInstance().GetState() == GameMode.GameState.LANDING) {			
			RaycastHit hitInfo;
			JumpMode jumpMode = GameMode.GetInstance() as JumpMode;

			if (WheelIsGrounded(Wheel_Front, Space.World, out hitInfo)) {
				jumpMode.WheelLand(true);
			}
			
			if (WheelIsGrounded(Wheel_Rear, Space.World, out hitInfo)) {
				// Re-checks the state because the front-wheel WheelLand call ran first; the rear
				// landing is reported only if the state is still LANDING.
				if (GameMode.GetInstance().GetState() == GameMode.GameState.LANDING) {
					jumpMode.WheelLand(false);
				}	
			}
		}
		
		if (GameMode.GetInstance().GetState() == GameMode.GameState.RIDDING) {
			RaycastHit hitInfo;			
			
			// Front raised and rear down counts as a wheelie, the reverse as a stoppie; the raised
			// wheel must be more than 0.2 above the floor.
			if (!WheelIsGrounded(Wheel_Front, Space.World, out hitInfo) && WheelIsGrounded(Wheel_Rear, Space.World, out hitInfo)) {							
				
				if (GetWheelDistanceFromFloor(Wheel_Front) > 0.2f) {
					timeDoingWheelieOrStoppie += Time.deltaTime;
					// Points start after 0.3 s of continuous wheelie and are paid per frame:
					// wheelieScore 100 at a 0.016 s frame rounds 1.6 to 2 points.
					if (timeDoingWheelieOrStoppie > 0.3f) {
						GameMode.GetInstance().AddPoints(ScorePoint.PointTypes.WHEELIE,Time.deltaTime,Mathf.RoundToInt(GameMode.GetInstance().wheelieScore * Time.deltaTime));
					}
				}
			} else if (WheelIsGrounded(Wheel_Front, Space.World, out hitInfo) && !WheelIsGrounded(Wheel_Rear, Space.World,  out hitInfo)) {
				
				if (GetWheelDistanceFromFloor(Wheel_Rear) > 0.2f) {
					timeDoingWheelieOrStoppie += Time.deltaTime;
					if (timeDoingWheelieOrStoppie > 0.3f) {
						GameMode.GetInstance().AddPoints(ScorePoint.PointTypes.STOPPIE,Time.deltaTime,Mathf.RoundToInt(GameMode.GetInstance().stoppieScore * Time.deltaTime));
					}
				}
			} else {
				// Any other contact mix resets the timer; with both colliders off the ground the
				// bike is airborne and becomes able to die.
				timeDoingWheelieOrStoppie = 0.0f;	
				if (!Wheel_Front.isGrounded && !Wheel_Rear.isGrounded) GameMode.GetInstance().SetState(GameMode.GameState.CAN_DIE); // Take-off
			}
		}
	}
	
	public Driver Initialize(Driver _bikeDriver) {
		driver = _bikeDriver;
		// The driver field keeps the prefab passed in; only the returned clone is parented to the
		// bike.
		Driver instantiatedDriver = Instantiate(driver, driverPosition.position, driverPosition.rotation) as Driver;		
		instantiatedDriver.transform.parent = transform;
		BikeInitialized = true;
		EnabledFollowParticles(false);
		return instantiatedDriver;
	}
	
	protected override void OnCollisionEnter(Collision _collision) {

		base.OnCollisionEnter(_collision);
    		
		// Squared magnitude, so both particle thresholds are compared against squared impact
		// force.
		float impact = _collision.impactForceSum.sqrMagnitude;
		
		if (_collision.contacts.Length > 0) {
			int collisionInstanceID = _collision.contacts[0].thisCollider.gameObject.GetInstanceID();
			
			// The first contact's own collider sitting on the bike's root object means the frame
			// was hit; any other collider is treated as a wheel.
			if (collisionInstanceID == gameObject.GetInstanceID()) { //Chasis collision
				
				if (impact > particleEffects.frameCollisionParticleForce) {
					int randomIndex = Random.Range(0, particleEffects.frameCollisionParticles.Length);
					// Spawned a quarter unit out along the contact normal, and one unit back along
					// z for frame sparks.
					Instantiate(particleEffects.frameCollisionParticles[randomIndex], _collision.contacts[0].point + _collision.contacts[0].normal * 0.25f + Vector3.back, particleEffects.frameCollisionParticles[randomIndex].transform.rotation);				
				}
	    		
			} else {
				if (impact > particleEffects.smokeHitParticleOnForce) {
	    			Instantiate(particleEffects.onWheelCollision, _collision.contacts[0].point + _collision.contacts[0].normal * 0.25f, particleEffects.onWheelCollision.transform.rotation);
				}
			}	
		}	
	}
	
	public void EnabledFollowParticles(bool _option) {
		if (particleEffects.trail.activeSelf != _option) {
			particleEffects.trail.BravoSetActiveRecursively(_option);
		}
	}
	
	GameObject GetCollisionSource(Collision _collision) {
		return _collision.contacts[0].thisCollider.gameObject;	
	}
	
	public void Crash(bool _explodeBike = true) {	
		// The coroutine runs on Blackboard rather than on this bike, so deactivating the bike does
		// not stop it.
		Blackboard.Instance.StartCoroutine(CrashedCoroutine(_explodeBike));
	}
	
	IEnumerator CrashedCoroutine(bool _explodeBike) {
		cachedRigidbody.freezeRotation = false;
		cachedRigidbody.constraints = RigidbodyConstraints.None;
		cachedRigidbody.AddForce(Random.insideUnitSphere * 5.0f);
		
		// Slow-falling bikes wait a random 0.4 to 3.5 s before exploding; at a vertical speed of
		// 15 or more the explosion is immediate.
		if (Mathf.Abs(cachedRigidbody.velocity.y) < 15.0f) {
			float seconds = Random.Range(0.4f, 3.5f);
			yield return new WaitForSeconds(seconds);
		}	
		
		// hasDied stops a second explosion from repeated crash calls, and this != null uses
		// Unity's destroyed-object check after the wait.
		if (!hasDied && _explodeBike && this != null) {
			hasDied = true;		
			bikeCrashedInstaniated.transform.position = transform.position;
			bikeCrashedInstaniated.transform.rotation = transform.rotation;
			bikeCrashedInstaniated.SetActive(true);
			Rigidbody[] bikeCrashedRigidbodies = bikeCrashedInstaniated.GetComponentsInChildren<Rigidbody>();
			Instantiate(particleEffects.explosion, transform.position + Vector3.back, particleEffects.explosion.transform.rotation);
			SoundManager.Instance.Play2DSound(explosion);						
			StartCoroutine(ApplyDelayedForce(bikeCrashedRigidbodies));
			Camera.mainCamera.GetComponent<GameCamera>().Shake(.3f);
		}
	}
	
	GameObject bikeCrashedInstaniated;

	
	IEnumerator ApplyDelayedForce(Rigidbody[] _rigidbodies) {
		// Waits one physics step after the wreck is activated before pushing its rigidbodies, then
		// hides and sleeps the bike itself.
		yield return new WaitForFixedUpdate();
		foreach (Rigidbody tempRigidbody in _rigidbodies) {
			tempRigidbody.AddExplosionForce(10.0f, cachedTransform.position, 5.0f, 5.0f, ForceMode.VelocityChange);
		}
		gameObject.BravoSetActiveRecursively(false);
		cachedRigidbody.Sleep();
	}
	
	public override void Brake(float _accelerationMultiplier) {
		base.Brake(_accelerationMultiplier);
		
		if (!brakeLight.activeSelf) {
			brakeLight.gameObject.BravoSetActiveRecursively(true);
		}
		
		if (!Wheel_Front.isGrounded && !Wheel_Rear.isGrounded) {
			// Air braking applies only while both wheel colliders are off the ground and this z
			// component exceeds 5 either way.
			float relativeForwardVelocity = cachedTransform.TransformDirection(cachedRigidbody.velocity).z;
			if (Mathf.Abs(relativeForwardVelocity) > 5.0f) {
				// Equals airBrake * (v - 5) * 0.1: airBrake 10 at v 15 gives 10, then scaled by
				// pedal size and the jetpack modifier and pushed along world x.
				float relativeBrakeForce = (airBrake * relativeForwardVelocity - 5 * airBrake) * 0.1f;
				cachedRigidbody.AddForce(Vector3.right * Mathf.Abs(_accelerationMultiplier) * relativeBrakeForce * jetpackBrakeForceModifier, ForceMode.Impulse);
			}	
		}		
		
		RaycastHit hitInfo;
		if (WheelIsGrounded(Wheel_Front, Space.World, out hitInfo)) {
			
			// A raycast-grounded front wheel damps spin with half the prevent_flip_force used
			// while accelerating.
			cachedRigidbody.AddTorque(-cachedRigidbody.angularVelocity * prevent_flip_force * 0.5f, ForceMode.Impulse);
			
			// Only when the raycast finds ground but the front collider reports no contact.
			if (!Wheel_Front.isGrounded) {
				
				Vector3 brakeDirection = new Vector3();
				
				if (cachedRigidbody.velocity.x < 0) {
					// The surface tangent is chosen against the x motion: on flat ground, normal
					// (0,1), moving left gives (1,0) and moving right gives (-1,0).
					brakeDirection = new Vector3(hitInfo.normal.y, -hitInfo.normal.x, 0.0f);
				} else {
					brakeDirection = new Vector3(-hitInfo.normal.y, hitInfo.normal.x, 0.0f);
				}
								
				cachedRigidbody.AddForceAtPosition(brakeDirection * carSpecs.brakeForce * brakeForceOnWheelieMultiplier, hitInfo.point);
			}	
		}
	}
	
	public override void Accelerate(float _accelerationMultiplier) {
		base.Accelerate(_accelerationMultiplier);
		
		if (brakeLight.activeSelf) {
			brakeLight.gameObject.BravoSetActiveRecursively(false);
		}	
		
		if (Random.Range(0, 100) < 3) {
			if (!particleEffects.fireExhaust.isPlaying) {
				particleEffects.fireExhaust.Play();
			}	
		}
		
		RaycastHit hitInfo;
		// Rear on the ground with the front raised damps angular velocity so a wheelie does not
		// flip over.
		if (WheelIsGrounded(Wheel_Rear, Space.World, out hitInfo) && !WheelIsGrounded(Wheel_Front, Space.World, out hitInfo)) {
			cachedRigidbody.AddTorque(-cachedRigidbody.angularVelocity * prevent_flip_force, ForceMode.Impulse);
		}
	}
	
	public override void Stop() {
		base.Stop();
		if (brakeLight.activeSelf) {
			brakeLight.gameObject.BravoSetActiveRecursively(false);
		}
	}
	
	public override void AddTorque(float _direction) {
		base.AddTorque(_direction);
		
		// Looser mode adds extra relative torque about the local x axis while accelerating with a
		// positive direction and the front wheel down.
		if (Blackboard.Instance.saveData.looserModeActivated && acceleratorPedalPosition > 0.0f && _direction > 0.0f && Wheel_Front.isGrounded) {
			cachedRigidbody.AddRelativeTorque(Vector3.right * -_direction * carSpecs.driverForce, ForceMode.Force);
		}
	}	

	public void SetInitialAngle(float _angle) {
	}
	
	float flipAccumulatedAngle;
	float backFlipAccumulatedAngle;

	Vector3 previousUpVector;

	float timeDoingWheelieOrStoppie;
	
	public void AddBackFlipAngle() {
	
		if (GameMode.GetInstance().GetState() == GameMode.GameState.CAN_DIE) {
			float relativeFlipAngle = MeasureFlipAngle(Vector3.back);
			
			backFlipAccumulatedAngle += relativeFlipAngle;
			
			// Example: 12 degrees a frame reaches 360 after 30 frames and pays flipScore once; any
			// overshoot is dropped when the counter resets to 0.
			if (backFlipAccumulatedAngle >= 360) {
				backFlipAccumulatedAngle = 0;
				GameMode.GetInstance().AddPoints(ScorePoint.PointTypes.BACKFLIP, GameMode.GetInstance().flipScore);
			}
			
			// Rotating backwards clears forward progress, so a flip must be completed in one
			// direction.
			flipAccumulatedAngle = 0.0f;
		}
	}
	
	public void AddFlipAngle() {
		
		if (GameMode.GetInstance().GetState() == GameMode.GameState.CAN_DIE) {
			
			float relativeFlipAngle = MeasureFlipAngle(Vector3.forward);
			
			flipAccumulatedAngle += relativeFlipAngle;
			
			if (flipAccumulatedAngle >= 360) {
				flipAccumulatedAngle = 0;
				GameMode.GetInstance().AddPoints(ScorePoint.PointTypes.FLIP, GameMode.GetInstance().flipScore);
			}
			
			backFlipAccumulatedAngle = 0.0f;
		}
	}	
	
	public void ResetFlipAngles() {
		flipAccumulatedAngle = 0.0f;
		backFlipAccumulatedAngle = 0.0f;
	}
	
	private float MeasureFlipAngle(Vector3 _rotationAxis) {
		return Mathf.Abs(BravoMaths.ContAngle(cachedTransform.up, previousUpVector, _rotationAxis));
	}
	
	public void EnableJetPack(float _activeTime) {
		jetpack.Initialize(_activeTime);
		ToggleJetpack(true);
		SetBodyTorqueModifier(0.4f);
	}
	
	public void ToggleJetpack(bool _option) {
		if (_option) {
			jetpackBrakeForceModifier = JETPACK_BRAKE_MODIFIER_ON;	
		} else {
			jetpackBrakeForceModifier = 1.0f;	
		}
	}
	
	public void SetBodyTorqueModifier(float _value) {
		bodyTorqueModifier = _value;
	}
	
	public void ToggleLooserMode(bool _option) {
		// Looser mode is carried out by enabling the first AntiRollBars found in the scene.
		AntiRollBars antiRollScript = FindObjectOfType(typeof(AntiRollBars)) as AntiRollBars;
		antiRollScript.enabled = _option;
	}
}
