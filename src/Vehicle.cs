/*
 * Drives a four-wheel Rigidbody vehicle through WheelColliders and keeps its engine, ambient and
 * impact sounds in step with that motion. TurnEngine only records a requested state. The next
 * Update sees the change, runs the exit hook of the old state and the enter hook of the new one,
 * and then, while Running, updates the wheel models and engine pitch every frame. FixedUpdate,
 * also only while Running, refreshes the speed-based torqueModifier and applies drag and airborne
 * forces. Accelerate, Steer and Stop are called from outside and turn that shared state into wheel
 * torque, steering and braking. Sounds play through SoundManager on sources taken from an
 * AudioSourcePool built in Awake.
 */
using UnityEngine;
using System.Collections;

/**
 *	Vehicle class
 *
 *	Contains configuration and methods to control a vehicle
 *
 */
public class Vehicle : MonoBehaviour
{
    //Fisics variables
    private const float MIN_RIGIDBODY_VELOCITY = 1.0f;
    /// <summary>
    /// Passed to the AudioSourcePool built in Awake; the engine, ambient, turbo and collision
    /// sounds all draw their sources from that pool.
    /// </summary>
    private const int MAX_AUDIO_SOURCES = 4;

    //Sound and fisics variables
    public VehicleSoundsBank soundsBank;
    /// <summary>
    /// Looked up on the same GameObject in Awake and may be null; it is only used to hide the arrow
    /// when the engine stops.
    /// </summary>
    private DirectionArrow directionArrow;

    //Car editor variables
    public bool ShowCarVars;

    //Wheel set up - inspector
    public WheelCollider Wheel_FL;
    /// <summary>
    /// All four colliders must be assigned: Awake packs them into wheelColliders, and the physics,
    /// steering and sound code also reads each one directly.
    /// </summary>
    public WheelCollider Wheel_FR;
    public WheelCollider Wheel_RR;
    public WheelCollider Wheel_RL;

    /// <summary>
    /// Its local position becomes the Rigidbody's centre of mass in Awake and in resetCenterOfMass,
    /// which only lines up when COG's parent is the vehicle's own transform.
    /// </summary>
    public Transform COG;

    /// <summary>
    /// These are visual wheels only. OnRunningUpdate spins them from the collider rpm and moves
    /// them onto the ground every frame, and Stop straightens the front pair.
    /// </summary>
    public Transform WheelModelFL;
    public Transform WheelModelFR;
    public Transform WheelModelRR;
    public Transform WheelModelRL;

    public bool digitalAcceleration = false;

    /// <summary>
    /// Set from outside; while true the fixed update cuts the curve torque to a quarter.
    /// </summary>
    [HideInInspector]
    public bool usingBackDrive = false;

    //Specifications struct instance - allows editing in inspector
    public CarSpecs carSpecs;

    //Arrays of Wheels sets
    protected Transform[] wheelTransforms;
    /// <summary>
    /// Order is FL, FR, RR, RL. The low-speed friction check inspects only element 0 and then
    /// rewrites every element.
    /// </summary>
    protected WheelCollider[] wheelColliders;

    //Variables for calculations
    protected Rigidbody cachedRigidbody;
    protected Transform cachedTransform;
    /// <summary>
    /// Scales the torque curve result on every fixed step. Awake sets it to 1; it is protected, so
    /// subclasses can change it.
    /// </summary>
    protected float torqueFactor;
    private float verticalAxis;
    /// <summary>
    /// Written in OnRunningFixedUpdate and read by Accelerate, so acceleration uses the value from
    /// the last fixed step. It stays 0 until the vehicle has run one fixed step while Running.
    /// </summary>
    private float torqueModifier;
    private bool turboIsEnabled = false;
    /// <summary>
    /// The torque captured in Awake. TurboBoost resets carSpecs.torque to this value, so any change
    /// to carSpecs.torque made after Awake is lost when a boost ends.
    /// </summary>
    private float originalTorqueValue;
    private float steerModifier = 1.0f;
    /// <summary>
    /// Accumulated spin angle of a front model, kept in [0, 360) so that each frame it can be
    /// combined with the steer angle into a fresh localRotation.
    /// </summary>
    private float wheelFLRotation = 0;
    private float wheelFRRotation = 0;
    private float dragForce;
    /// <summary>
    /// Steer applies its turning torque only when the forward direction is more than this many
    /// degrees away from straight vertical.
    /// </summary>
    private float minVerticalRotationAngle = 15f;
    private WheelHit wheelHit;
    /// <summary>
    /// Rebuilt on every fixed step: it is zero when grounded and otherwise a vertical force scaled
    /// by height above the ground.
    /// </summary>
    private Vector3 forceOnJumps;

    [HideInInspector]
    public AudioSourcePool audioSourcePool;

    //Audios
    AudioClip turnOnEngine;
    AudioClip turnOffEngine;
    AudioClip engineIdle;
    AudioClip engineThrotle;
    AudioClip engineClutch;
    AudioClip engineTurbo;
    AudioClip ambientSound;

    /// <summary>
    /// A single source carries the turn-on, idle, throttle, clutch and turn-off sounds in turn, and
    /// OnRunningUpdate checks its current clip to tell which phase it is in.
    /// </summary>
    AudioSource engineSoundSource;
    AudioSource driftSoundSource;
    /// <summary>
    /// Null until the engine first starts and set back to null when it stops, so the next start
    /// either reuses a source or fetches one.
    /// </summary>
    AudioSource ambientalSoundSource;

    //Sound variables
    public float steerDeathZone = 5.0f;
    /// <summary>
    /// A band index from 0 to maxGear - 1 used for throttle pitch; it resets to 0 whenever the
    /// throttle loop restarts.
    /// </summary>
    int currentGear;
    /// <summary>
    /// When false, pitch follows overall speed instead of restarting in each gear band, and no
    /// clutch sound plays.
    /// </summary>
    private bool allowChangeGear;
    public int soundRollOffMinDistance = 50;
    public int soundRollOffMaxDistance = 250;
    float maxPitchAtVelocity = 20f;
    /// <summary>
    /// Throttle pitch is blended between minPitch and maxPitch and then clamped to that range.
    /// </summary>
    float maxPitch = 1.5f;
    float minPitch = 0.7f;
    /// <summary>
    /// Forward speed, measured along local z, that separates the idle clip (at or below) from the
    /// throttle clip (above); reversing counts as below.
    /// </summary>
    float minSpeed = 1;
    /// <summary>
    /// Number of equal speed bands that the time of the torque curve's last key is split into for
    /// engine pitch.
    /// </summary>
    const int maxGear = 5;

    /// <summary>
    /// currentState is the last requested state and previousState is the one Update last handled;
    /// the two differ for at most one Update.
    /// </summary>
    protected Vehicle.State currentState = Vehicle.State.None;
    protected Vehicle.State previousState = Vehicle.State.None;

    //Carspecs struct
    [System.Serializable]
    public class CarSpecs
    {
        /// <summary>
        /// Chooses which axle gets motor torque in Accelerate and which wheels must be grounded for
        /// drag to apply.
        /// </summary>
        public enum WheelDriveType
        {
            Front,
            Rear,
            All
        }

        /// <summary>
        /// Base motor torque; TurboBoost multiplies it in place and later resets it.
        /// </summary>
        public float torque = 1000f;
        public float FrontTorqueMultiplier = 1.0f;
        public float RearTorqueMultiplier = 1.0f;
        /// <summary>
        /// Sampled at forward speed on every fixed step. The time of its last key also sets the top
        /// of the engine pitch range, so the curve needs at least one key.
        /// </summary>
        public AnimationCurve torqueCurve;
        public WheelDriveType WheelDrive;

        public float turboMultiplier = 2.0f;
        public float turboDuration = 2.0f;
        /// <summary>
        /// Degrees passed to Steer are clamped to plus or minus this value before the speed
        /// modifier is applied.
        /// </summary>
        public float maxSteerAngle = 30f;
        /// <summary>
        /// Steering scale reached at speedToMaxAngleMultiplier forward speed; the scale is 1 at
        /// rest and changes linearly with speed.
        /// </summary>
        public float maxSteerAnlgleMultiplier = 0.75f;
        public float speedToMaxAngleMultiplier = 30f;
        public float brakeForce = 300f;
        /// <summary>
        /// Fraction of engineBrake applied to the rear wheels in Stop; with the defaults that is
        /// 150 at the front and 75 at the rear.
        /// </summary>
        public float rearBrakeMultiplier = 0.5f;
        public float engineBrake = 150f;
        /// <summary>
        /// Spring and damping of the extra yaw torque that Steer adds toward its target direction.
        /// </summary>
        public float fakeTurnSpring = 500f;
        public float fakeTurnDamping = 1000f;
        /// <summary>
        /// Multiplied by the square of forward speed to give the drag force.
        /// </summary>
        public float dragCoefficent = 100f;
        public float backDriveAcceleration = -0.6f;
        /// <summary>
        /// Negative, so the airborne force points down; it is scaled by a height factor of at most
        /// 1.
        /// </summary>
        public float forceOnJumps = -100f;
        public float accelerometerImpulseModifier = 2500;

        public float crashedDrag = 1f;
    }

    // State changes
    protected enum State
    {
        /// <summary>
        /// Only Running has enter, exit, update and fixed-update handlers; the other states do
        /// nothing here.
        /// </summary>
        Running,
        Damaged,
        Dead,
        None
    }

    /// <summary>
    /// Caches components and picks each clip once, so a vehicle keeps the same randomly chosen
    /// sounds for its whole lifetime.
    /// </summary>
    protected virtual void Awake()
    {
        torqueFactor = 1.0f;

        wheelColliders = new WheelCollider[] { Wheel_FL, Wheel_FR, Wheel_RR, Wheel_RL };
        wheelTransforms = new Transform[] { WheelModelFL, WheelModelFR, WheelModelRL, WheelModelRR };
        // Requires a Rigidbody on this GameObject and an assigned COG, or Awake fails at the next
        // line.
        cachedRigidbody = rigidbody;
        cachedRigidbody.centerOfMass = COG.localPosition;
        cachedTransform = transform;

        // Captured before any turbo can change the torque.
        originalTorqueValue = carSpecs.torque;

        // Audios
        audioSourcePool = new AudioSourcePool(MAX_AUDIO_SOURCES, gameObject, true);
        directionArrow = GetComponent<DirectionArrow>();

        // Without a bank, every clip field stays null.
        if (soundsBank != null)
        {
            turnOnEngine = soundsBank.getEngineTurnOn();
            turnOffEngine = soundsBank.getEngineTurnOff();
            engineThrotle = soundsBank.getEngineThrotle();
            engineIdle = soundsBank.getEngineIdle();

            engineClutch = soundsBank.getEngineChangeGear();
            engineTurbo = soundsBank.getEngineTurbo();
            ambientSound = soundsBank.getAmbient();
        }
    }

    protected virtual void Start()
    {
        // The engine source is reserved once here and kept; the start, stop, idle and throttle
        // sounds all replay on it.
        engineSoundSource = audioSourcePool.getAudioSource();

        // previousState is already None, so this causes no transition and the engine stays off
        // until TurnEngine(true).
        ChangeState(Vehicle.State.None);
    }

    // Check for state changes and invoke appropiate enter-exit functions
    protected virtual void Update()
    {
        // The exit hook of the old state runs before the enter hook of the new one. previousState
        // is updated afterwards, so each change is handled only once.
        if (previousState != currentState)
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

        switch (currentState)
        {
            // Normal logic here
            case State.Running:
                OnRunningUpdate();
                break;
        }
    }

    /// <summary>
    /// Only the Running state has physics work; the other states apply no forces.
    /// </summary>
    private void FixedUpdate()
    {
        switch (currentState)
        {
            // Normal FixedUpdate logic here
            case State.Running:
                OnRunningFixedUpdate();
                break;
        }
    }

    /// <summary>
    /// Picks an impact sound by the squared magnitude of the summed impact force: above 500 plays a
    /// heavy hit, between 100 and 500 a medium hit, and anything lower is silent. Each hit takes a
    /// fresh pool source configured without looping.
    /// </summary>
    protected virtual void OnCollisionEnter(Collision collision)
    {
        if (soundsBank == null)
            return;

        if (collision.impactForceSum.sqrMagnitude > 500)
        {
            AudioClip clip = soundsBank.getHeavyHit();
            if (clip != null)
            {
                AudioSource source = audioSourcePool.getAudioSource();

                //configur source
                PrepareAudioSource(ref source, false);

                SoundManager.Instance.Play3DSound(clip, source);
            }
        }
        else if (collision.impactForceSum.sqrMagnitude > 100)
        {
            if (collision.impactForceSum.sqrMagnitude < 500)
            {
                AudioClip clip = soundsBank.getMediumHit();
                if (clip != null)
                {
                    AudioSource source = audioSourcePool.getAudioSource();

                    //configur source
                    PrepareAudioSource(ref source, false);

                    SoundManager.Instance.Play3DSound(clip, source);
                }
            }
        }
    }

    /// <summary>
    /// Only records the request; the enter and exit hooks run in the next Update.
    /// </summary>
    private void ChangeState(State _state)
    {
        currentState = _state;
    }

    /// <summary>
    /// Plays the turn-off clip on the engine source; that is why the later stop leaves the source
    /// alone when it already holds turnOffEngine.
    /// </summary>
    private void OnRunningExit()
    {
        if (turnOffEngine != null)
        {
            PrepareAudioSource(ref engineSoundSource, false);

            SoundManager.Instance.Play3DSound(turnOffEngine, engineSoundSource);
        }

        // Stops the ambient loop only if the held source still carries the ambient clip, then
        // drops the reference.
        if (ambientSound != null && ambientalSoundSource != null && ambientalSoundSource.clip == ambientSound)
        {

            ambientalSoundSource.loop = false;
            ambientalSoundSource.Stop();
            ambientalSoundSource = null;
        }

        // Cuts a looping idle or throttle clip while leaving the turn-off clip started above
        // playing.
        if (engineSoundSource != null && engineSoundSource.isPlaying && engineSoundSource.clip != turnOffEngine)
        {
            engineSoundSource.loop = false;
            engineSoundSource.Stop();
        }

        // Removes motor torque and steering and applies the engine brake.
        Stop();

        // Deactivate direction arrow
        if (directionArrow != null)
        {
            directionArrow.ActivateDirectionArrow(false);
        }
    }

    /// <summary>
    /// Starts the turn-on clip on the engine source; OnRunningUpdate waits for it to finish before
    /// switching to idle or throttle.
    /// </summary>
    private void OnRunningEnter()
    {
        // Start engine
        if (turnOnEngine != null)
        {
            PrepareAudioSource(ref engineSoundSource, false);

            SoundManager.Instance.Play3DSound(turnOnEngine, engineSoundSource);
        }


        if (ambientSound != null)
        {
            // If it has the same sound, use it
            if (ambientalSoundSource == null || (ambientalSoundSource != null && ambientalSoundSource.clip != ambientSound))
            {
                // Taken from the pool only when no source holds the ambient clip yet; a source
                // kept from an earlier start is reused.
                ambientalSoundSource = audioSourcePool.getAudioSource();
            }

            // Set to loop, so the ambient sound runs until OnRunningExit stops it.
            PrepareAudioSource(ref ambientalSoundSource, true);

            SoundManager.Instance.Play3DSound(ambientSound, ambientalSoundSource);
        }
    }

    /// <summary>
    /// Recomputes torqueModifier from the curve, then applies drag and the airborne force together
    /// in one AddForce call.
    /// </summary>
    private void OnRunningFixedUpdate()
    {
        // Update torque depending on current speed and torque factor
        // This makes for a smoother acceleration
        torqueModifier = carSpecs.torqueCurve.Evaluate(cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z) * torqueFactor;

        // Example: a curve value of 0.8 with torqueFactor 1 gives 0.8, or 0.2 in reverse.
        if (usingBackDrive)
        {
            torqueModifier *= 0.25f; //if going back, reduce torque (back is really slow)
        }

        // Drag applies only while every driven wheel is grounded. Its size is dragCoefficent times
        // forward speed squared, for example 100 × 10 × 10 = 10000 at a speed of 10.
        switch (carSpecs.WheelDrive)
        {
            //apply "drag" or "air resistance" for the given wheels
            case CarSpecs.WheelDriveType.Front:
                if (Wheel_FL.isGrounded && Wheel_FR.isGrounded)
                {
                    dragForce = carSpecs.dragCoefficent * cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z * cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z;
                }
                else
                {
                    dragForce = 0f;
                }
                break;
            case CarSpecs.WheelDriveType.Rear:
                if (Wheel_RL.isGrounded && Wheel_RR.isGrounded)
                {
                    dragForce = carSpecs.dragCoefficent * cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z * cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z;
                }
                else
                {
                    dragForce = 0f;
                }
                break;
            case CarSpecs.WheelDriveType.All:
                if (Wheel_FL.isGrounded && Wheel_FR.isGrounded && Wheel_RL.isGrounded && Wheel_RR.isGrounded)
                {
                    dragForce = carSpecs.dragCoefficent * cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z * cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z;
                }
                else
                {
                    dragForce = 0f;
                }
                break;
        }

        // Starts as a unit up vector that is scaled below, and is zeroed when the vehicle is
        // grounded.
        forceOnJumps = Vector3.up;
        // Counts as airborne when both front wheels or both rear wheels are off the ground.
        if ((!Wheel_FL.isGrounded && !Wheel_FR.isGrounded) || (!Wheel_RL.isGrounded && !Wheel_RR.isGrounded)) // Check if the front or the rear wheels are both off the ground
        {
            RaycastHit vehicleRayHit;
            float distanceToGround = 0f;
            // If the ray misses, distanceToGround stays 0 and no jump force is added.
            if (Physics.Raycast(cachedTransform.position, Vector3.down, out vehicleRayHit, Mathf.Infinity))
            {
                // Height above the hit minus 1.6, clamped to 0..1. At 2.1 above the ground this
                // gives 0.5, so the default -100 yields a force of (0, -50, 0).
                distanceToGround = Mathf.Abs(cachedTransform.position.y - vehicleRayHit.point.y) - 1.6f;

                if (distanceToGround < 0)
                {
                    distanceToGround = 0;
                }

                if (distanceToGround > 1)
                {
                    distanceToGround = 1;
                }
            }

            forceOnJumps *= carSpecs.forceOnJumps * distanceToGround;

            // While airborne, the body turns toward the same heading with pitch and roll removed,
            // moving Time.deltaTime * 2 of the way each step; inside FixedUpdate that is the fixed
            // timestep.
            Vector3 hTargetForwardVector = new Vector3(cachedTransform.forward.x, 0f, cachedTransform.forward.z);
            hTargetForwardVector.Normalize();
            cachedRigidbody.MoveRotation(Quaternion.Lerp(rigidbody.transform.rotation, Quaternion.LookRotation(hTargetForwardVector), Time.deltaTime * 2));
        }
        else
        {
            forceOnJumps = Vector3.zero;
        }

        // Drag is signed by the direction of local z, so it opposes both forward and reverse
        // travel.
        cachedRigidbody.AddForce(-dragForce * cachedTransform.forward * Mathf.Sign(cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z) + forceOnJumps);
    }

    //Here we update the wheel models offsets (to match the wheel colliders when the bike crashes) and their rotations
    private void OnRunningUpdate()
    {
        //first, rotations - just to make the wheels more or less with the planned frame rate needed to simulate
        WheelModelRL.Rotate(Vector3.right, (Wheel_RL.rpm / 60f) * 360 * Time.deltaTime, Space.Self);
        // rpm / 60 × 360 gives degrees per second, so 120 rpm turns a model 720° per second, about
        // 14.4° in a 0.02 s frame. The rear models are rotated relatively.
        WheelModelRR.Rotate(Vector3.right, (Wheel_RR.rpm / 60f) * 360 * Time.deltaTime, Space.Self);

        // The front models keep their own spin angle because their rotation is rebuilt each frame
        // from spin and steer angle; Mathf.Repeat keeps that angle in [0, 360).
        wheelFLRotation = Mathf.Repeat(wheelFLRotation + Time.deltaTime * Wheel_FL.rpm * 360 / 60, 360);
        WheelModelFL.localRotation = Quaternion.Euler(wheelFLRotation, Wheel_FL.steerAngle, 0);

        wheelFRRotation = Mathf.Repeat(wheelFRRotation + Time.deltaTime * Wheel_FR.rpm * 360 / 60, 360);
        WheelModelFR.localRotation = Quaternion.Euler(wheelFRRotation, Wheel_FR.steerAngle, 0);

        //and now, let's find wheel positions, using raycasts so the bike works on non-flat surfaces
        RaycastHit wheelRayHit;
        // Each model sits one radius above the raycast hit on the Default layer, within suspension
        // distance plus radius. With no hit it hangs at full suspension travel, and with the
        // collider disabled it sits 0.25 above the collider.
        if (Wheel_FL.enabled)
        {
            if (Physics.Raycast(Wheel_FL.transform.position, -Wheel_FL.transform.up, out wheelRayHit, Wheel_FL.suspensionDistance + Wheel_FL.radius, 1 << LayerMask.NameToLayer("Default")))
            {
                WheelModelFL.position = wheelRayHit.point + Wheel_FL.transform.up * Wheel_FL.radius;
            }
            else
            {
                WheelModelFL.position = Wheel_FL.transform.position - Wheel_FL.transform.up * Wheel_FL.suspensionDistance;
            }
        }
        else
        {
            WheelModelFL.position = Wheel_FL.transform.position + Vector3.up * 0.25f;
        }

        if (Wheel_FR.enabled)
        {
            if (Physics.Raycast(Wheel_FR.transform.position, -Wheel_FR.transform.up, out wheelRayHit, Wheel_FR.suspensionDistance + Wheel_FR.radius, 1 << LayerMask.NameToLayer("Default")) && Wheel_FR.enabled)
            {
                WheelModelFR.position = wheelRayHit.point + Wheel_FR.transform.up * Wheel_FR.radius;
            }
            else
            {
                WheelModelFR.position = Wheel_FR.transform.position - Wheel_FR.transform.up * Wheel_FR.suspensionDistance;
            }
        }
        else
        {
            WheelModelFR.position = Wheel_FR.transform.position + Vector3.up * 0.25f;
        }

        if (Wheel_RL.enabled)
        {
            if (Physics.Raycast(Wheel_RL.transform.position, -Wheel_RL.transform.up, out wheelRayHit, Wheel_RL.suspensionDistance + Wheel_RL.radius, 1 << LayerMask.NameToLayer("Default")) && Wheel_RL.enabled)
            {
                WheelModelRL.position = wheelRayHit.point + Wheel_RL.transform.up * Wheel_RL.radius;
            }
            else
            {
                WheelModelRL.position = Wheel_RL.transform.position - Wheel_RL.transform.up * Wheel_RL.suspensionDistance;
            }
        }
        else
        {
            WheelModelRL.position = Wheel_RL.transform.position + Vector3.up * 0.25f;
        }

        if (Wheel_RR.enabled)
        {
            if (Physics.Raycast(Wheel_RR.transform.position, -Wheel_RR.transform.up, out wheelRayHit, Wheel_RR.suspensionDistance + Wheel_RR.radius, 1 << LayerMask.NameToLayer("Default")) && Wheel_RR.enabled)
            {
                WheelModelRR.position = wheelRayHit.point + Wheel_RR.transform.up * Wheel_RR.radius;
            }
            else
            {
                WheelModelRR.position = Wheel_RR.transform.position - Wheel_RR.transform.up * Wheel_RR.suspensionDistance;
            }
        }
        else
        {
            WheelModelRR.position = Wheel_RR.transform.position + Vector3.up * 0.25f;
        }

        // And now, let us play that cool sound! - if the car is over a certain speed, once the turn-on clip has played
        bool turningOn = engineSoundSource.clip == turnOnEngine && engineSoundSource.isPlaying;
        // While the turn-on clip plays, nothing else touches the engine source. After that,
        // forward speed above minSpeed selects the throttle clip and anything else selects idle.
        if (!turningOn && cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z > minSpeed)
        {
            // The throttle loop restarts when another clip is on the source or the source has
            // stopped, and the gear resets to 0.
            if (engineSoundSource.clip != engineThrotle || !engineSoundSource.isPlaying)
            {
                PrepareAudioSource(ref engineSoundSource, true);

                SoundManager.Instance.Play3DSound(engineThrotle, engineSoundSource);
                currentGear = 0;
            }
            else if (engineSoundSource.clip == engineThrotle)
            {
                // The last key's time serves as top speed for pitch; with a time of 50, each of
                // the 5 gear bands covers 10 units of speed.
                float lenghtPerGear = (carSpecs.torqueCurve[carSpecs.torqueCurve.keys.Length - 1]).time / maxGear;
                // Integer division picks the band, for example speed 23 gives gear 2; speeds
                // beyond the last band stay at gear 4.
                int checkGear = (int)(cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z / lenghtPerGear);
                checkGear = (checkGear < maxGear) ? checkGear : maxGear - 1;
                bool changeGear = false;
                if (currentGear != checkGear)
                {
                    currentGear = checkGear;
                    changeGear = true;
                }

                // Speed is capped just under the last key time so the modulo stays within the top
                // band. At speed 23 with 10-wide bands, velocityInGear is 0.3.
                float velocityModular = (cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z > carSpecs.torqueCurve[carSpecs.torqueCurve.keys.Length - 1].time) ? carSpecs.torqueCurve[carSpecs.torqueCurve.keys.Length - 1].time - 0.1f : cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z;
                float velocityInGear = (velocityModular % lenghtPerGear) / lenghtPerGear;
                // An exact band boundary yields 0 and is treated as 1, so pitch is at its maximum
                // there.
                velocityInGear = (velocityInGear > 0) ? velocityInGear : 1; //flush last gear

                if (!allowChangeGear)
                {
                    // Without gear changes, pitch follows the whole speed range instead: 23 / 50 =
                    // 0.46, capped at 1.
                    velocityInGear = (cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z) / (carSpecs.torqueCurve[carSpecs.torqueCurve.keys.Length - 1].time);
                    velocityInGear = (velocityInGear > 1) ? 1 : velocityInGear;
                }

                // Linear blend: with 0.3 this is 0.7 × 0.7 + 1.5 × 0.3 = 0.94.
                float pitch = minPitch * (1 - velocityInGear) + maxPitch * (velocityInGear);

                if (changeGear && allowChangeGear)
                {
                    // The clutch sound plays over the loop as a one-shot on the same source.
                    engineSoundSource.PlayOneShot(engineClutch);
                    changeGear = false;
                }

                pitch = Mathf.Clamp(pitch, minPitch, maxPitch);

                engineSoundSource.pitch = pitch;
            }
        }
        else if (!turningOn)
        {
            // Idle restarts only when another clip is on the source, so a running idle loop is not
            // restarted every frame.
            if (engineSoundSource.clip != engineIdle)
            {
                PrepareAudioSource(ref engineSoundSource, true);

                SoundManager.Instance.Play3DSound(engineIdle, engineSoundSource);
            }
        }

        // A squared speed below 1 means a speed below 1 unit per second; sideways stiffness is
        // then raised to 1 on every wheel.
        if (cachedRigidbody.velocity.sqrMagnitude < MIN_RIGIDBODY_VELOCITY) //static handling while the bike is not moving - increase stiffness of sideways friction
        {
            // Only the first collider is checked; if its stiffness is already at least 1, nothing
            // is rewritten.
            if (wheelColliders[0].sidewaysFriction.stiffness < 1f)
            {
                foreach (WheelCollider w in wheelColliders)
                {
                    // sidewaysFriction is a struct returned by value, so a whole new curve copying
                    // the other four values must be assigned back.
                    WheelFrictionCurve curve = new WheelFrictionCurve();
                    curve.asymptoteSlip = w.sidewaysFriction.asymptoteSlip;
                    curve.asymptoteValue = w.sidewaysFriction.asymptoteValue;
                    curve.extremumSlip = w.sidewaysFriction.extremumSlip;
                    curve.extremumValue = w.sidewaysFriction.extremumValue;
                    curve.stiffness = 1.0f;
                    w.sidewaysFriction = curve;
                }
            }
        }
    }

    //In the car we need to handle front wheels rotation at the same time that the complete car - that's why we'll handle it here
    public void Steer(float degrees, Vector3 turnTo, bool inverse)
    {
        // The scale is 1 at rest and falls linearly with forward speed; with the defaults it is
        // 0.75 at speed 30 and 0.5 at speed 60.
        steerModifier = (carSpecs.maxSteerAnlgleMultiplier - 1) * ((cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z - carSpecs.speedToMaxAngleMultiplier) / carSpecs.speedToMaxAngleMultiplier) + carSpecs.maxSteerAnlgleMultiplier;

        // Clamping happens before scaling, so with the defaults at speed 30 the wheels turn at
        // most 22.5°.
        if (degrees > carSpecs.maxSteerAngle)
        {
            degrees = carSpecs.maxSteerAngle;
        }

        if (degrees < -carSpecs.maxSteerAngle)
        {
            degrees = -carSpecs.maxSteerAngle;
        }

        //We should check speed and reduce the maximum steer angle according to it - the faster the car is, the lower the turns will be - this will allow the player to turn smarter on high speed, but gradually becoming useless when the bike goes slower
        Wheel_FR.steerAngle = degrees * steerModifier;
        Wheel_FL.steerAngle = degrees * steerModifier;

        //Let's aply a fake torque force to make the rotations far more responsive
        Vector3 hTargetForwardVector = new Vector3(0, cachedTransform.forward.y, 0);
        Vector3 hMyForwardVector = new Vector3(cachedTransform.forward.x, cachedTransform.forward.y, cachedTransform.forward.z);
        hTargetForwardVector.Normalize();

        float verticalAngle = Vector3.Angle(hMyForwardVector, hTargetForwardVector);

        //this ensures we don't apply useless rotations on the bike, which would move it down towards the ground
        if (verticalAngle > minVerticalRotationAngle)
        {
            // Finds the horizontal angle from the current heading to turnTo, signed by the cross
            // product so left and right turns push in opposite directions.
            Vector3 hTargetToLocal = new Vector3(turnTo.x, 0, turnTo.z);
            Vector3 hMyDirectionVector = new Vector3(cachedTransform.forward.x, 0, cachedTransform.forward.z);
            hTargetToLocal.Normalize();
            float angle = Vector3.Angle(hMyDirectionVector, hTargetToLocal);

            Vector3 cross = Vector3.Cross(hMyDirectionVector, hTargetToLocal);
            if (cross.y > 0)
            {
                angle *= -1;
            }

            // Spring torque proportional to that angle, damped by the current angular velocity on
            // all axes.
            cachedRigidbody.AddTorque(-Vector3.up * carSpecs.fakeTurnSpring * angle - carSpecs.fakeTurnDamping * cachedRigidbody.angularVelocity);

            //some debug
            Debug.DrawLine(cachedTransform.position, cachedTransform.position + turnTo, Color.red);
        }
    }

    //Accelerate as needed
    public void Accelerate(float accelerationMultiplier)
    {
        // Clears braking on all four wheels, then sets motor torque on the driven axle only. For
        // example, torque 1000, multiplier 1, input 0.5 and torqueModifier 0.8 give 400 per wheel.
        float _accelerationMod = accelerationMultiplier;

        foreach (WheelCollider w in wheelColliders)
        {
            w.brakeTorque = 0;
        }

        if (carSpecs.WheelDrive == CarSpecs.WheelDriveType.Front || carSpecs.WheelDrive == CarSpecs.WheelDriveType.All)
        {
            Wheel_FR.motorTorque = carSpecs.torque * carSpecs.FrontTorqueMultiplier * _accelerationMod * torqueModifier;
            Wheel_FL.motorTorque = carSpecs.torque * carSpecs.FrontTorqueMultiplier * _accelerationMod * torqueModifier;
        }

        if (carSpecs.WheelDrive == CarSpecs.WheelDriveType.Rear || carSpecs.WheelDrive == CarSpecs.WheelDriveType.All)
        {
            Wheel_RL.motorTorque = carSpecs.torque * carSpecs.RearTorqueMultiplier * _accelerationMod * torqueModifier;
            Wheel_RR.motorTorque = carSpecs.torque * carSpecs.RearTorqueMultiplier * _accelerationMod * torqueModifier;
        }
    }

    /// <summary>
    /// Zeros motor torque and steering and applies engineBrake, scaled by rearBrakeMultiplier at
    /// the rear. The front models are straightened because their yaw otherwise comes from the steer
    /// angle.
    /// </summary>
    public void Stop()
    {
        Wheel_FL.motorTorque = 0;
        Wheel_FL.steerAngle = 0;
        Wheel_FL.brakeTorque = carSpecs.engineBrake;

        Wheel_FR.motorTorque = 0;
        Wheel_FR.steerAngle = 0;
        Wheel_FR.brakeTorque = carSpecs.engineBrake;

        Wheel_RL.motorTorque = 0;
        Wheel_RL.steerAngle = 0;
        Wheel_RL.brakeTorque = carSpecs.engineBrake * carSpecs.rearBrakeMultiplier;

        Wheel_RR.motorTorque = 0;
        Wheel_RR.steerAngle = 0;
        Wheel_RR.brakeTorque = carSpecs.engineBrake * carSpecs.rearBrakeMultiplier;

        WheelModelFL.localEulerAngles = new Vector3(WheelModelFL.localEulerAngles.x, 0, WheelModelFL.localEulerAngles.z);
        WheelModelFR.localEulerAngles = new Vector3(WheelModelFR.localEulerAngles.x, 0, WheelModelFR.localEulerAngles.z);
    }

    /// <summary>
    /// Requests Running or None; the engine sounds and braking follow in the next Update.
    /// </summary>
    public void TurnEngine(bool _on)
    {
        if (_on)
        {
            ChangeState(Vehicle.State.Running);
        }
        else
        {
            ChangeState(Vehicle.State.None);
        }
    }

    private float VelocityPitch()
    {
        return ((Mathf.Abs(cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z - minSpeed) * (maxPitch - minPitch))) / (maxPitchAtVelocity - minPitch) + minPitch - currentGear * 0.5f;
    }

    /// <summary>
    /// Resets pitch to 1 and sets linear rolloff between soundRollOffMinDistance and
    /// soundRollOffMaxDistance. The source is passed by ref but never replaced, so callers keep the
    /// same object.
    /// </summary>
    public void PrepareAudioSource(ref AudioSource _source, bool _loop)
    {
        _source.playOnAwake = false;
        _source.loop = _loop;
        _source.pitch = 1f;
        _source.rolloffMode = AudioRolloffMode.Linear;
        _source.minDistance = soundRollOffMinDistance;
        _source.maxDistance = soundRollOffMaxDistance;
    }

    /// <summary>
    /// A coroutine, so it must be run with StartCoroutine. It multiplies torque by turboMultiplier
    /// (1000 becomes 2000 with the defaults), waits turboDuration seconds, then restores the torque
    /// captured in Awake. A call made during an active boost does not multiply again.
    /// </summary>
    public IEnumerator TurboBoost()
    {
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
    /// Clears both velocities and toggles isKinematic around the teleport, so the body starts at
    /// the new pose at rest, then applies Stop.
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
    /// Reapplies COG's local position as the centre of mass, exactly as Awake does.
    /// </summary>
    protected void resetCenterOfMass()
    {
        cachedRigidbody.centerOfMass = COG.localPosition;
    }
}
