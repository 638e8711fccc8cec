/*
 * Drives a two-wheeled vehicle built on a Rigidbody with one front and one rear WheelCollider. A
 * controller calls Accelerate, Brake, Stop, Steer and AddTorque to set motor torque, brake torque
 * and steering. Each frame the vehicle also adds drag and an airborne downward pull, moves the
 * wheel meshes and suspension to match the colliders, and plays engine, skid and impact sounds. A
 * small state machine runs this per-frame work only in the Running state, which Start requests and
 * TurnEngine switches, with Update firing the exit and enter handlers on a change. Accelerate
 * multiplies in torqueModifier, which Update recomputes from the torque curve, so the drive force
 * depends on Update having run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Needs a Rigidbody on the same GameObject and the COG, wheel and suspension references assigned,
/// because Awake, Update and LateUpdate use them without null checks.
/// </summary>
public class TwoWheelVehicle : MonoBehaviour
{
	/// <summary>
	/// Compared against velocity.sqrMagnitude, so a value of 1 means a speed under 1 unit per
	/// second.
	/// </summary>
	private const float MIN_RIGIDBODY_VELOCITY = 1.0f;
	/// <summary>
	/// Either wheel's forwardSlip above this starts the skid loop.
	/// </summary>
	private const float SKID_THRESHOLD = 0.5f;
	/// <summary>
	/// Size of the audio source pool that Awake creates and that the engine, ambient, impact, turbo
	/// and release sounds draw from.
	/// </summary>
	private const int MAX_AUDIO_SOURCES = 4;

	/// <summary>
	/// The torque curve's speed range is split into this many equal bands for the simulated gear
	/// pitch, and the gear index is clamped to 0 through 4.
	/// </summary>
	private const int maxGear = 5;
	/// <summary>
	/// Optional component; it is null-checked before it is hidden when the Running state exits.
	/// </summary>
	private DirectionArrow directionArrow;

	public bool changePitch = true;
	public bool ShowCarVars;
	public VehicleSoundsBank soundsBank;		// Used to manage the vehicle sounds

	public WheelCollider Wheel_Front; 			// Colliders
	public WheelCollider Wheel_Rear;
	public Transform COG; 			// Center of gravity
	public Transform wheelModelFront;	 		// Rotating mesh of the wheels (used for rotation)
	public Transform wheelModelRear;
	public Transform frontSuspension; 			// Suspension rotation
	public Transform rearSuspension;
	public Transform frontSuspensionLookAt; 	// Suspension rotation

	public CarSpecs carSpecs;

	public float steerDeathZone 			= 5;

	public bool digitalAcceleration 		= false;			// Add this in controllers as variable

	/// <summary>
	/// PrepareAudioSource uses these two values as the linear rolloff range for every source it
	/// prepares.
	/// </summary>
	public int soundRollOffMinDistance 		= 50;
	public int soundRollOffMaxDistance 		= 250;
	/// <summary>
	/// When true, engine pitch follows the rear wheel RPM; when false, it follows simulated gears
	/// derived from forward speed.
	/// </summary>
	public bool soundEngineBasedOnRearWheelRPM	= true;

	/* Changed to HideInInspector
	 System.ArgumentException: SerializableAttribute type 'AudioSourcePool' must inherit from Object.
	  Please note that most classes do not need to be serialized by Unity.
	UnityEngine.SerializeField attribute is probably what you are looking for.
	Parameter name: type
	  at UnityEditor.PropertyDrawer.GetDrawerTypeForType (System.Type type) [0x00000]  */
	[HideInInspector]
	public AudioSourcePool audioSourcePool;

	/// <summary>
	/// Tunables shown in the inspector; TurboBoost changes torque at runtime and restores it
	/// afterwards.
	/// </summary>
	[System.Serializable]
	public class CarSpecs
	{
		public enum WheelDriveType
		{
			Front,
			Rear,
			All
		}
		
		/// <summary>
		/// Evaluated at the local forward speed to scale drive torque; GetMaxSpeed and the gear
		/// pitch treat the time of its last key as top speed.
		/// </summary>
		public AnimationCurve torqueCurve;				// Speed to torque curve
		public float torque 				= 1000.0f;		// Engine torque
		/// <summary>
		/// Per-wheel scales applied in Accelerate on top of torque.
		/// </summary>
		public float FrontTorqueMultiplier = 1;
		public float RearTorqueMultiplier = 1;

		public float turboMultiplier		= 2.0f;			// Turbo multiplier
		public float turboDuration 			= 2.0f;			// Turbo duration

		/// <summary>
		/// Steer clamps input to ±maxSteerAngle, then scales it by a speed factor that falls from 1
		/// at rest to maxSteerAnlgleMultiplier at speedToMaxAngleMultiplier.
		/// </summary>
		public float maxSteerAngle 			= 30.0f;		// Front wheel steering max angle
		public float maxSteerAnlgleMultiplier = 0.75f;
		public float speedToMaxAngleMultiplier = 30;
			
		public float brakeForce 			= 300;			// Brake
		/// <summary>
		/// Scales the rear wheel's share in both Brake and Stop.
		/// </summary>
		public float rearBrakeMultiplier = 0.5f;			// Rear moust brake
		/// <summary>
		/// Stop applies this as brake torque on grounded wheels, and 10% of it on wheels in the
		/// air.
		/// </summary>
		public float engineBrake 			= 150;			// When gas is release, space = engine brake 
		
		/// <summary>
		/// Spring and damping of the yaw torque in Steer that turns the body toward turnTo.
		/// </summary>
		public float fakeTurnSpring 		= 500.0f;		// Sideways turn spring
		public float fakeTurnDamping 		= 1000.0f;		// Sideways turn damping
		
		/// <summary>
		/// Drag equals this times the square of the forward speed, applied only while both wheels
		/// are grounded.
		/// </summary>
		public float dragCoefficent 		= 100.0f;		// Wind Drag coeff, Physics Material

		public float backDriveAcceleration	= -0.6f;		// Backward multiplier when reaching max speed car torque
		/// <summary>
		/// Negative, so when it is scaled by the height factor in OnRunningFixedUpdate it pushes
		/// the airborne body down.
		/// </summary>
		public float forceOnJumps 			= -100f;		// Force that simulate instant fall full at the ground

		public float crashedDrag = 1.0f;
		public float driverForce = 100;
		public Vector3 maxAngularVelocity = new Vector3(10.0f, 10.0f, 10.0f);

	}

	/// <summary>
	/// When set, the drive torque modifier is quartered in OnRunningUpdate.
	/// </summary>
	[HideInInspector]
	public bool usingBackDrive;

	// State configuration
	protected enum State
	{
		Running,
		None
	}

	/// <summary>
	/// Both fields start as None, so the Running state requested in Start differs from
	/// previousState and triggers OnRunningEnter on the first Update.
	/// </summary>
	protected State currentState 		= State.None;
	protected State previousState 		= State.None;

	// Vehicle turning variables
	private float minVerticalRotationAngle = 15;
	/// <summary>
	/// Recomputed on every Steer call from forward speed.
	/// </summary>
	private float steerModifier 		= 1.0f;

	/// <summary>
	/// Engine pitch is clamped to the range minPitch to maxPitch and interpolated between them in
	/// gear mode.
	/// </summary>
	private float maxPitchAtVelocity 	= 20f;		// When vehicle reach this speed, the max pitch is hitted
	private float maxPitch 				= 1.4f;				// Max pitch for engine sound
	private float minPitch 				= 0.7f;				// Min pitch for engine sound

	private float minSpeed				= 1f;

	protected Transform[] wheelTransforms;			// Used for rotation of wheel meshes
	protected WheelCollider[] wheelColliders;
	
	protected Rigidbody cachedRigidbody;
	protected Transform cachedTransform;
	
	/// <summary>
	/// Set to 1 in Awake and multiplied into torqueModifier; subclasses can change it to scale
	/// acceleration.
	/// </summary>
	protected float torqueFactor;

	private float verticalAxis;
	/// <summary>
	/// Curve value at the current speed times torqueFactor; Accelerate multiplies it into both
	/// wheels' motor torque.
	/// </summary>
	private float torqueModifier;
	private bool turboIsEnabled;

	/// <summary>
	/// Captured in Awake before any turbo, and written back to carSpecs.torque when a turbo wait
	/// ends.
	/// </summary>
	private float originalTorqueValue;

	[HideInInspector]
	public float bodyTorqueModifier= 1.0f;

	// Variables
	private float wheelFLRotation;			// Keep track of rotation variables
	private float wheelFRRotation;

	private float dragForce;

	private WheelHit wheelHit;

	// quick and dirty solution for unstable vehicle on jumps
	private Vector3 forceOnJumps;	// This force is added in order to simulate an fastest fall

	// Sounds
	private AudioClip turnOnEngine;				// Engine audio clips
	private AudioClip turnOffEngine;
	private AudioClip engineIdle;
	private AudioClip engineThrotle;
	private AudioClip engineClutch;
	private AudioClip engineTurbo;
	private AudioClip ambientSound;				// Ambient background sound
	private AudioClip engineReleaseHighRPM;		// Played when releasing the accelerator pedal

	private AudioClip driftAudioClip;
	private AudioSource engineSoundSource;		// Audio Sources link to speakers that play the vehicle audio
	private AudioSource driftSoundSource;
	private AudioSource ambientalSoundSource;
	/// <summary>
	/// Accelerate sets it and SoundEngineReleased clears it, so the release clip plays once per
	/// switch from throttle to Brake or Stop.
	/// </summary>
	private bool soundEngineReleaseReady;		// Will be true when the throttle is released at high RPMs

	[HideInInspector]
	public float acceleratorPedalPosition;		// Public variable used to drive the sound tree
	/// <summary>
	/// Reset to 0 whenever the throttle clip starts; the gear pitch compares it with the new gear
	/// to detect a change.
	/// </summary>
	private int currentGear;
	private bool allowChangeGear;

	

	/// <summary>
	/// The collider and mesh arrays are built in front-then-rear order, so index 0 is the front
	/// wheel. Clips stay null when no soundsBank is assigned, and each play site checks the clip it
	/// needs.
	/// </summary>
	protected virtual void Awake()
	{
		torqueFactor = 1.0f;
		wheelColliders = new WheelCollider [] { Wheel_Front, Wheel_Rear };
		wheelTransforms = new Transform [] { wheelModelFront, wheelModelRear };
		
		cachedRigidbody = rigidbody;
		cachedRigidbody.centerOfMass = COG.localPosition; 	// Set rigidbody center of mass
		cachedTransform = transform;

		// Raises the physics solver iterations for this body to 12.
		cachedRigidbody.solverIterationCount = 12;

		originalTorqueValue = carSpecs.torque;

		// The pool is built here rather than in Start because Start and the state handlers take
		// sources from it.
		audioSourcePool = new AudioSourcePool(MAX_AUDIO_SOURCES, this.gameObject, true);

		directionArrow = GetComponent<DirectionArrow>();

		if (soundsBank != null) 	// Load all sounds
			{
			turnOnEngine = soundsBank.getEngineTurnOn();
			turnOffEngine = soundsBank.getEngineTurnOff();
			engineThrotle = soundsBank.getEngineThrotle();
			engineIdle = soundsBank.getEngineIdle();
			engineClutch = soundsBank.getEngineChangeGear();
			engineTurbo = soundsBank.getEngineTurbo();
			ambientSound = soundsBank.getAmbient();
			engineReleaseHighRPM = soundsBank.getEngineReleaseHighRPM();
			driftAudioClip = soundsBank.getSkid();
		}
		// The skid sound gets its own component instead of a pool source, so it is never shared.
		driftSoundSource = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// ChangeState only records the request; OnRunningEnter runs on the next Update.
	/// </summary>
	protected virtual void Start()
	{
		engineSoundSource = audioSourcePool.getAudioSource();
		PrepareAudioSource(ref driftSoundSource, true);
		ChangeState(State.Running);
	}

	/// <summary>
	/// On a change, the exit handler of the old state runs before the enter handler of the new one.
	/// previousState is then updated so that each transition fires only once.
	/// </summary>
	protected virtual void Update()
	{

		if (previousState != currentState) 			// Transition on state machine
			{ 
			switch (previousState) 					
				{
				case State.Running:
					OnRunningExit();
					break;
				}
			
			switch (currentState) 
				{
				case State.Running:
					OnRunningEnter();
					break;
				}
			
			previousState = currentState;
		}
		
		// Update behaviour for the current state.
		switch (currentState) 
			{
			case State.Running:
				OnRunningUpdate();
				break;
			}
	}

	/// <summary>
	/// Physics forces are applied here only in the Running state.
	/// </summary>
	private void FixedUpdate()
	{
		// Fixed update behaviour for the current state.
		switch (currentState) 
		{
		case State.Running:
			OnRunningFixedUpdate();
			break;
		}
	}

	/// <summary>
	/// Runs after Update has placed the wheel meshes and in every state. It points the rear arm at
	/// the rear wheel and places the front fork at the front wheel, aimed at its look target. Local
	/// z is zeroed so neither part rolls.
	/// </summary>
	private void LateUpdate()
	{

		rearSuspension.eulerAngles = Quaternion.LookRotation(wheelModelRear.position - rearSuspension.position).eulerAngles;
		rearSuspension.localEulerAngles = new Vector3(rearSuspension.localEulerAngles.x, rearSuspension.localEulerAngles.y, 0);
		frontSuspension.position = wheelModelFront.position;
		frontSuspension.LookAt(frontSuspensionLookAt);
		frontSuspension.localEulerAngles = new Vector3(frontSuspension.localEulerAngles.x, frontSuspension.localEulerAngles.y, 0);

	}

    /// <summary>
    /// Thresholds apply to the squared impact force: above 500 plays the heavy clip, and between
    /// 100 and 500 (both excluded) plays the medium one. For example, a force of 20 gives 400,
    /// which is medium. Each hit takes a fresh pool source set to play once.
    /// </summary>
    protected virtual void OnCollisionEnter(Collision collision) {
		if (collision.impactForceSum.sqrMagnitude > 500) 
			{

			if(soundsBank == null)
				return;

			AudioClip clip = soundsBank.getHeavyHit();
				if (clip != null) 
					{
						AudioSource source;
						source = audioSourcePool.getAudioSource();
						PrepareAudioSource(ref source, false);
						SoundManager.Instance.Play3DSound(clip, source);

					}

		}
		else if (collision.impactForceSum.sqrMagnitude > 100)
				  if (collision.impactForceSum.sqrMagnitude < 500) 
					{

					if(soundsBank == null)
						return;

					AudioClip clip = soundsBank.getMediumHit();
						if (clip != null) 
							{
								AudioSource source;
								source = audioSourcePool.getAudioSource();
								PrepareAudioSource(ref source, false);
								SoundManager.Instance.Play3DSound(clip, source);
							}
				}
    }
	
	/// <summary>
	/// Only records the new state; Update runs the transition handlers.
	/// </summary>
	private void ChangeState(State _state)
	{
		currentState = _state;
	}
	
	/// <summary>
	/// Starts the turn-off clip on the engine source and stops the ambient source only if it still
	/// holds the ambient clip. Then Stop applies engine braking and the direction arrow is hidden.
	/// </summary>
	private void OnRunningExit()
	{
		if (turnOffEngine != null) 
			{
				PrepareAudioSource(ref engineSoundSource, false);
				SoundManager.Instance.Play3DSound(turnOffEngine, engineSoundSource);
			}
		if (ambientSound != null) {
			if(ambientalSoundSource!=null) {
				if(ambientalSoundSource.clip == ambientSound) {
					ambientalSoundSource.loop = false;
					ambientalSoundSource.Stop();
					ambientalSoundSource = null;
				}
			}
		}
		if (engineSoundSource != null) {
			// The source is not stopped while it holds the turn-off clip started above, so that
			// clip can finish.
			if (engineSoundSource.isPlaying && engineSoundSource.clip != turnOffEngine) {
				engineSoundSource.loop = false;
				engineSoundSource.Stop ();
			}
		}
		Stop();
		if (directionArrow != null) 
			directionArrow.ActivateDirectionArrow(false);
	}
	
	/// <summary>
	/// While the turn-on clip plays on the engine source, OnRunningUpdate leaves that source alone.
	/// The ambient loop reuses its existing source when it still holds the ambient clip; otherwise
	/// it takes a new one from the pool.
	/// </summary>
	private void OnRunningEnter()
	{
	if (turnOnEngine != null) 
		{
			PrepareAudioSource(ref engineSoundSource, false);
			SoundManager.Instance.Play3DSound(turnOnEngine, engineSoundSource);
		}
			
		if (ambientSound != null) 
			{
			if(ambientalSoundSource == null || ambientalSoundSource.clip != ambientSound)
				ambientalSoundSource = audioSourcePool.getAudioSource();

			PrepareAudioSource(ref ambientalSoundSource, true);
			SoundManager.Instance.Play3DSound(ambientSound, ambientalSoundSource);

			}
	}
	
	/// <summary>
	/// Drag is the coefficient times the forward speed squared, for example 100 × 3² = 900. When a
	/// wheel leaves the ground, a downward ray from the body gives its height minus 1.6, clamped to
	/// 0..1, to scale forceOnJumps. For example, at 2.1 above the ground the factor is 0.5, so
	/// forceOnJumps is -50 along up. If the ray hits nothing, the factor stays 0.
	/// </summary>
	protected virtual void OnRunningFixedUpdate()
	{
		if (Wheel_Front.isGrounded && Wheel_Rear.isGrounded) 
			{
			dragForce = carSpecs.dragCoefficent * Mathf.Pow(cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z, 2);
			} 
			else
				{
					dragForce = 0;
				} 
	
			forceOnJumps = Vector3.up;
			if(!Wheel_Front.isGrounded || !Wheel_Rear.isGrounded) {
				RaycastHit rc;

				float yForceModif = 0;

				if (Physics.Raycast(cachedTransform.position, Vector3.down, out rc)) 
				{
					yForceModif = Mathf.Abs(cachedTransform.position.y - rc.point.y) - 1.6f;
					if(yForceModif < 0)
						yForceModif = 0;
					if(yForceModif > 1)
						yForceModif = 1;
				}
			
				forceOnJumps *= carSpecs.forceOnJumps * yForceModif;
			} else {
				forceOnJumps = Vector3.zero;
			}

			// Multiplying by the sign of the forward speed makes drag oppose travel along the
			// forward axis in either direction.
			cachedRigidbody.AddForce (-dragForce * cachedTransform.forward * Mathf.Sign (cachedTransform.InverseTransformDirection (cachedRigidbody.velocity).z) + forceOnJumps);
	}
	
	private void OnRunningUpdate()
	{
		// add a restriction for not making the main wheel rotate when car's pitch[pitching :P] is between 20 and 90 degrees
		//If the direction of car is up but the rotation is degreated between 20 and 90, do nothing to the wheel rotation
		if(Vector3.Angle(Vector3.up, cachedTransform.up) < 20)
			Wheel_Rear.transform.eulerAngles =  new Vector3(0, Wheel_Rear.transform.eulerAngles.y, Wheel_Rear.transform.eulerAngles.z);

		// Apply torque over time. The duration depends on the torqueFactor.
		torqueModifier = carSpecs.torqueCurve.Evaluate (cachedTransform.InverseTransformDirection (cachedRigidbody.velocity).z) * torqueFactor;
		// torqueModifier has just been set to the curve value at the forward speed times
		// torqueFactor; back drive quarters it.
		if (usingBackDrive)
			torqueModifier *= 0.25f;

		// Rotate meshes
		float degreesThisFrame = Wheel_Rear.rpm / 60 * 360 * Time.deltaTime;

		// RPM divided by 60, times 360 and the frame time, gives degrees this frame. For example,
		// 120 rpm at 0.02 s is 2 rev/s × 360 × 0.02 = 14.4 degrees.
		wheelModelRear.Rotate (Vector3.right, degreesThisFrame, Space.Self);
		degreesThisFrame = Wheel_Front.rpm / 60 * 360 * Time.deltaTime;
		wheelModelFront.Rotate (Vector3.right, degreesThisFrame, Space.Self);

		// Taking care of suspension errors
		RaycastHit hit;
		// The mesh sits one radius above the ground hit on the Default layer within suspension
		// travel plus radius. With no hit, it hangs at full suspension extension. With the
		// collider disabled, it sits 0.25 above the collider.
		if (Wheel_Front.enabled) {
			if (Physics.Raycast (Wheel_Front.transform.position, -Wheel_Front.transform.up, out hit, Wheel_Front.suspensionDistance + Wheel_Front.radius, 1 << LayerMask.NameToLayer ("Default"))) {
					wheelModelFront.position = hit.point + Wheel_Front.transform.up * Wheel_Front.radius;
				} else {
					wheelModelFront.position = Wheel_Front.transform.position - Wheel_Front.transform.up * Wheel_Front.suspensionDistance;
				}
			} else {
				wheelModelFront.position = Wheel_Front.transform.position + Vector3.up * 0.25f;
			}

		if (Wheel_Rear.enabled) {

				if (Physics.Raycast (Wheel_Rear.transform.position, -Wheel_Rear.transform.up, out hit, Wheel_Rear.suspensionDistance + Wheel_Rear.radius, 1 << LayerMask.NameToLayer ("Default"))) {
					if (Wheel_Rear.enabled) {
						wheelModelRear.position = hit.point + Wheel_Rear.transform.up * Wheel_Rear.radius;
					} 
				} else {
					wheelModelRear.position = Wheel_Rear.transform.position - Wheel_Rear.transform.up * Wheel_Rear.suspensionDistance;
				}
			} else {
				wheelModelRear.position = Wheel_Rear.transform.position + Vector3.up * 0.25f;
			}

			// Engine sounds, according with the gas pedal and the engine RPM, once the turn-on clip has played
		bool turningOn = engineSoundSource.clip == turnOnEngine && engineSoundSource.isPlaying;
		// Until the turn-on clip finishes, no engine clip is changed. With throttle held, the
		// looping throttle clip starts if it is not already playing; otherwise only its pitch is
		// updated.
		if (!turningOn && acceleratorPedalPosition > 0) 
			{
				if (engineSoundSource.clip != engineThrotle || !engineSoundSource.isPlaying) 
					{
						PrepareAudioSource(ref engineSoundSource, true);
						SoundManager.Instance.Play3DSound(engineThrotle, engineSoundSource);
					
						currentGear = 0;
					}
				else if (engineSoundSource.clip == engineThrotle) 
					{
						float pitch;
						if (!soundEngineBasedOnRearWheelRPM) 
							{

							// Band width per gear. For example, if the last key time is 50, each
							// band is 10, and a forward speed of 23 gives gear 2.
							float maxTorqueTick = carSpecs.torqueCurve[carSpecs.torqueCurve.keys.Length - 1].time / maxGear;
							int gear = (int)(cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z / maxTorqueTick);
							//cant change gear 5 so its cant get out of bounds
							gear = gear < maxGear ? gear : maxGear - 1;
							bool switchGear = false;

							if (currentGear != gear)
								{

									currentGear = gear;
									switchGear = true;
								}

							// Speed is capped 0.1 below the curve end so the modulo below stays in
							// the last band.
							float velocity = cachedTransform.InverseTransformDirection (cachedRigidbody.velocity).z > carSpecs.torqueCurve [carSpecs.torqueCurve.keys.Length - 1].time ? carSpecs.torqueCurve [carSpecs.torqueCurve.keys.Length - 1].time - 0.1f : cachedTransform.InverseTransformDirection (cachedRigidbody.velocity).z;	// this is done to avoid scanning too much velocity
							// Fraction of the way through the current band: 23 % 10 / 10 = 0.3. An
							// exact band boundary gives 0, which is mapped to 1.
							float gearVelocity = (velocity % maxTorqueTick) / maxTorqueTick;
							gearVelocity = gearVelocity > 0f ? gearVelocity : 1f;

							// When gear changes are not allowed, the fraction covers the whole
							// curve instead: 23 / 50 = 0.46, capped at 1.
							if(!allowChangeGear) {
								gearVelocity = cachedTransform.InverseTransformDirection (cachedRigidbody.velocity).z / carSpecs.torqueCurve [carSpecs.torqueCurve.keys.Length - 1].time;
								gearVelocity = gearVelocity > 1f ? 1f : gearVelocity;
							}

							// Linear blend from minPitch to maxPitch: at 0.46, 0.7 × 0.54 + 1.4 ×
							// 0.46 = 1.022.
							pitch = minPitch * (1f - gearVelocity) + maxPitch * gearVelocity;						// this is the intepolation
							// The clutch clip plays as a one-shot over the loop, only on a gear
							// change and only when changes are allowed.
							if(switchGear && allowChangeGear) {
								// not huge change between gears
								engineSoundSource.PlayOneShot (engineClutch, 1f);
								switchGear = !switchGear;
							}
						} else {
							// Linear in rear RPM: 0 rpm gives 0.7777 and 1000 rpm gives about
							// 1.333; the clamp below bounds the result.
							pitch = 0.000555f * Wheel_Rear.rpm + 0.7777F;
						}
						//in case v is negative
						pitch = Mathf.Clamp(pitch, minPitch, maxPitch);

						// When changePitch is false, the pitch stays at the 1 set by
						// PrepareAudioSource.
						if(changePitch)
							engineSoundSource.pitch = pitch;
							
					}
					else	// EngineIdle
					{
						PrepareAudioSource(ref engineSoundSource, true);
						SoundManager.Instance.Play3DSound(engineIdle, engineSoundSource);
					}
			} 
			else if (!turningOn && engineSoundSource.clip != engineIdle)
					{
						// With no throttle and the turn-on clip finished, the engine switches to
						// the idle loop unless it is already idle.
						PrepareAudioSource(ref engineSoundSource, true);
						SoundManager.Instance.Play3DSound(engineIdle, engineSoundSource);
					}


			// When nearly stopped, full sideways stiffness is restored on both wheels if the front
			// wheel's stiffness has dropped below 1. WheelFrictionCurve is a struct, so it is
			// rebuilt and assigned back to take effect.
			if (cachedRigidbody.velocity.sqrMagnitude < MIN_RIGIDBODY_VELOCITY) 
				{
					if (wheelColliders[0].sidewaysFriction.stiffness < 1.0f) 
						{
							foreach (WheelCollider wheel in wheelColliders) 
								{
									WheelFrictionCurve wfc = new WheelFrictionCurve();
									wfc.asymptoteSlip = wheel.sidewaysFriction.asymptoteSlip;
									wfc.asymptoteValue = wheel.sidewaysFriction.asymptoteValue;
									wfc.extremumSlip = wheel.sidewaysFriction.extremumSlip;
									wfc.extremumValue = wheel.sidewaysFriction.extremumValue;
									wfc.stiffness = 1.0f;
									wheel.sidewaysFriction = wfc;
							}
					
						}
				}
				// This below is because for heavier WheelHit collider on slide. ex:the vehicle with trailer
				WheelHit hitRear;
				// Ground hits from both wheels feed the skid check: either wheel's forward slip
				// above 0.5 keeps the skid loop playing, starting it only if it is silent, and
				// anything else stops it.
				Wheel_Rear.GetGroundHit(out hitRear);
				
				WheelHit hitFront;
				Wheel_Front.GetGroundHit(out hitFront);
				
				if ((hitRear.forwardSlip > Mathf.Abs(SKID_THRESHOLD)) || (hitFront.forwardSlip > Mathf.Abs(SKID_THRESHOLD))) 
					{
						if(!driftSoundSource.isPlaying)
							SoundManager.Instance.Play3DSound(driftAudioClip, driftSoundSource);
					} 
					else 
						{
						driftSoundSource.Stop();
				}
	}
	
	/// <summary>
	/// steerModifier is linear in forward speed. With the defaults it is (0.75 - 1) × (v - 30) / 30
	/// + 0.75, which gives 1 at rest, 0.75 at 30 and 0.5 at 60. It is not clamped, so it keeps
	/// falling at higher speeds. The input is clamped to ±maxSteerAngle before it is scaled.
	/// </summary>
	public void Steer(float degrees, Vector3 turnTo, bool inverse )
	{
		//slow down steeling there
		steerModifier = (carSpecs.maxSteerAnlgleMultiplier - 1) * (cachedTransform.InverseTransformDirection (cachedRigidbody.velocity).z - carSpecs.speedToMaxAngleMultiplier) / carSpecs.speedToMaxAngleMultiplier + carSpecs.maxSteerAnlgleMultiplier;

		if (degrees > carSpecs.maxSteerAngle) 
			degrees = carSpecs.maxSteerAngle;
		
		if (degrees < -carSpecs.maxSteerAngle) 
			degrees = -carSpecs.maxSteerAngle;
		
		Wheel_Front.steerAngle = degrees * steerModifier;
		
		// verticalForward is a unit vector straight up or down, so its angle to forward is close
		// to 90 on level ground. It drops below minVerticalRotationAngle only when the body points
		// within 15 degrees of vertical, and then the turn torque is skipped.
		Vector3 verticalForward = new Vector3 (0.0f, cachedTransform.forward.y, 0.0f);
		Vector3 forward = new Vector3 (cachedTransform.forward.x, cachedTransform.forward.y, cachedTransform.forward.z);
		verticalForward.Normalize ();
		
		float verticalAngle = Vector3.Angle (forward, verticalForward);
		if (verticalAngle > minVerticalRotationAngle) 
			{
				Vector3 dirLook = new Vector3 (turnTo.x, 0.0f, turnTo.z);
				Vector3 _dirLook = new Vector3 (cachedTransform.forward.x, 0.0f, cachedTransform.forward.z);
				dirLook.Normalize ();
				
				// The unsigned angle between the flat heading and the flat turnTo direction gets
				// its sign from the cross product's y. The torque is then a spring on that angle
				// minus damping on the angular velocity.
				float aimAngle = Vector3.Angle (_dirLook, dirLook);
				
				Vector3 direction = Vector3.Cross (_dirLook, dirLook);
				if (direction.y > 0.0f) 
					aimAngle = aimAngle * -1f;
				
				cachedRigidbody.AddTorque (-Vector3.up * carSpecs.fakeTurnSpring * aimAngle - carSpecs.fakeTurnDamping * cachedRigidbody.angularVelocity);
				Debug.DrawLine (cachedTransform.position, cachedTransform.position + turnTo, Color.red);
			}
	}

	/// <summary>
	/// Releases both brakes and stores the pedal value for the sound logic. Torque per wheel is
	/// torque × wheel multiplier × input × torqueModifier, for example 1000 × 1 × 0.5 × 0.8 = 400.
	/// It also arms the release sound.
	/// </summary>
	public virtual void Accelerate(float accelerationMultiplier)
	{
		foreach (WheelCollider wheel in wheelColliders)
		{
			wheel.brakeTorque = 0.0f;
		}
		
		acceleratorPedalPosition = accelerationMultiplier;
		
		Wheel_Front.motorTorque = carSpecs.torque * carSpecs.FrontTorqueMultiplier * accelerationMultiplier * torqueModifier;
		Wheel_Rear.motorTorque = carSpecs.torque * carSpecs.RearTorqueMultiplier * accelerationMultiplier * torqueModifier;
		soundEngineReleaseReady = true;
	}
	
	/// <summary>
	/// The input's absolute value is used, so negative input brakes too. Rear brake torque is
	/// brakeForce × rearBrakeMultiplier × input, for example 300 × 0.5 × 1 = 150. The first Brake
	/// after an Accelerate plays the release clip.
	/// </summary>
	public virtual void Brake(float accelerationMultiplier)
	{
		acceleratorPedalPosition = 0;

		accelerationMultiplier = Mathf.Abs(accelerationMultiplier);
		Wheel_Front.brakeTorque = carSpecs.brakeForce * accelerationMultiplier;
		Wheel_Rear.brakeTorque = carSpecs.brakeForce * carSpecs.rearBrakeMultiplier * accelerationMultiplier;
		if (soundEngineReleaseReady)
			SoundEngineReleased();
	}

		
	/// <summary>
	/// Input is clamped to ±1 and applied as pitch torque about the local x axis: 1 × driverForce
	/// 100 × bodyTorqueModifier 1 = 100.
	/// </summary>
	public virtual void AddTorque(float _direction)
	{
		_direction = Mathf.Clamp (_direction, -1, 1);
		cachedRigidbody.AddRelativeTorque(Vector3.right * _direction * carSpecs.driverForce * bodyTorqueModifier, ForceMode.Force);
	}
	
	/// <summary>
	/// A grounded wheel loses its motor torque and steering and gets the full engine brake. A wheel
	/// in the air gets 10% of the brake and keeps its motor torque. Rear values are scaled by
	/// rearBrakeMultiplier.
	/// </summary>
	public virtual void Stop()
	{
		acceleratorPedalPosition = 0f;
		
		if (Wheel_Front.isGrounded) 
			{
				Wheel_Front.motorTorque = 0.0f;
				Wheel_Front.steerAngle = 0.0f;
				Wheel_Front.brakeTorque = carSpecs.engineBrake;
			} 
			else
				{
					Wheel_Front.brakeTorque = carSpecs.engineBrake * 0.1f;
				}
		if (Wheel_Rear.isGrounded) 
			{
				Wheel_Rear.motorTorque = 0.0f;
				Wheel_Rear.steerAngle = 0.0f;
				Wheel_Rear.brakeTorque = carSpecs.engineBrake * carSpecs.rearBrakeMultiplier;
			} 
			else
				{
					Wheel_Rear.brakeTorque = carSpecs.engineBrake * carSpecs.rearBrakeMultiplier * 0.1f;
				}
		if (soundEngineReleaseReady)
			SoundEngineReleased();
	}

    /// <summary>
    /// Only sets the requested state; the next Update plays the start or stop sounds. Asking for
    /// the current state triggers nothing.
    /// </summary>
    public void TurnEngine(bool _on)
	{
		if (_on)
			ChangeState(State.Running);
		else
			ChangeState (State.None);
	}
	
	/// <summary>
	/// Linear in the distance of forward speed from minSpeed, offset by minPitch and lowered by 0.5
	/// for each gear.
	/// </summary>
	private float VelocityPitch() 
	{
		return Mathf.Abs(cachedTransform.InverseTransformDirection (cachedRigidbody.velocity).z - minSpeed) * (maxPitch - minPitch)/(maxPitchAtVelocity - minPitch) + minPitch - currentGear * 0.5f ;
	} 
	
	// Prepare audio sources bypassing to default audio settings
	public void PrepareAudioSource(ref AudioSource _source, bool _loop)
	{
		// Pitch is reset to 1 each time, so a source prepared here loses any pitch set earlier.
		// Rolloff is linear between the configured distances.
		_source.playOnAwake = false;
		_source.loop = _loop;
		_source.pitch = 1;
		_source.rolloffMode = AudioRolloffMode.Linear;
		_source.minDistance = soundRollOffMinDistance;
		_source.maxDistance = soundRollOffMaxDistance;
	}
	
	//Simulates the engine turbo that is mostly noticiable at the first moments of use.
	public IEnumerator TurboBoost()
	{
		// Must be started as a coroutine. Torque is multiplied only when turbo is off, but every
		// call waits turboDuration and then restores the original torque, so overlapping calls end
		// the boost at the earliest pending wait.
		if (!turboIsEnabled) 
			{
				carSpecs.torque *= carSpecs.turboMultiplier;
				turboIsEnabled = true;
				if (engineTurbo != null) 
					{
						AudioSource turboSource = audioSourcePool.getAudioSource();
						PrepareAudioSource(ref turboSource, false);
						SoundManager.Instance.Play3DSound(engineTurbo, turboSource);
					}
			}
		yield return new WaitForSeconds(carSpecs.turboDuration);
		carSpecs.torque = originalTorqueValue;
		turboIsEnabled = false;
	}

	/// <summary>
	/// The body is made kinematic while it is moved so the jump carries no physics motion. Stop
	/// then applies engine braking.
	/// </summary>
	public void ResetAt(Vector3 _position, Quaternion _orientation)
	{
        cachedRigidbody.velocity = Vector3.zero;
        cachedRigidbody.angularVelocity = Vector3.zero;
        cachedRigidbody.isKinematic = true;
        cachedTransform.position = _position;
        cachedTransform.rotation = _orientation;
        cachedRigidbody.isKinematic = false;
        Stop();
	}

	/// <summary>
	/// Re-applies the COG position, for use after COG has moved.
	/// </summary>
	protected void ResetCenterOfMass() {
		cachedRigidbody.centerOfMass = COG.localPosition; 	// Set rigidbody center of mass
	}

    private void SoundEngineReleased()
    {
        // The flag is cleared first, so later Brake or Stop calls skip the clip until Accelerate
        // runs again. Each play takes a new pool source.
        soundEngineReleaseReady = false;
        AudioSource source = audioSourcePool.getAudioSource();
        PrepareAudioSource(ref source, false);        
        SoundManager.Instance.Play3DSound(engineReleaseHighRPM, source);
    }

    public Vector3 GetCurrentSpeed()
    {
        // Returns the world-space velocity vector, not a scalar speed.
        return cachedRigidbody.velocity;
    }

    public float GetMaxSpeed()
	{
        // Top speed is the time of the torque curve's last key, so the curve needs at least one
        // key.
        return carSpecs.torqueCurve.keys[carSpecs.torqueCurve.keys.Length - 1].time;
	}

    /*
     * This method checks whether a wheel is grounded
     */
	protected bool WheelIsGrounded(WheelCollider _wheel, Space _space, out RaycastHit _hit)
    {
        bool isGrounded = false;
        _hit = new RaycastHit();
        Vector3 direction = Vector3.zero;

        // Self casts along the wheel's own down axis, and any other space casts straight down in
        // world space.
        if (_space == Space.Self)
            direction = _wheel.transform.up * -1;
        else
            direction = Vector3.down;

        Ray ray = new Ray(_wheel.transform.position, direction);
		// The mask leaves out the wheel's own layer and Ignore Raycast, so the ray does not hit
		// the vehicle itself.
		int vehicleLayerMask = ~(1 << _wheel.gameObject.layer | 1 << LayerMask.NameToLayer ("Ignore Raycast"));
		isGrounded = Physics.Raycast(ray, out _hit, _wheel.radius + _wheel.suspensionDistance, vehicleLayerMask);

        return isGrounded;
    }

	protected float GetWheelDistanceFromFloor(WheelCollider _wheel)
	{
		float distance = float.MaxValue;
		RaycastHit hit;
		Vector3 direction = _wheel.transform.up * -1.0f;
		// The ray starts below the wheel at full suspension extension plus radius, has unlimited
		// length and tests all layers. With nothing below, the method returns float.MaxValue.
		Ray ray = new Ray(_wheel.transform.position + direction * (_wheel.radius + _wheel.suspensionDistance), direction);
		if (Physics.Raycast(ray, out hit))
			distance = hit.distance;
		
		return distance;
	}
}
