/*
 * Gives the bike a timed jetpack. Initialize adds flight time, shows the remove button and enables
 * the component. The first Update after that gives an impulse, turns off gravity, sets mass to 1,
 * shows the model and lowers the camera's max speed, while FixedUpdate pushes the bike forward.
 * When the time runs out or the button is pressed, Update restores these settings and the HUD, and
 * a copy of the model is spawned through CrazyJetpack.
 */
using UnityEngine;

public class Jetpack : MonoBehaviour {

	public float initialForce;
	public float fowardForce;

	private Rigidbody bikeRidigbody;

	private Transform bikeTransform;

	public GameObject jetpackModel;

	private float originalMass;

	private float originalDuration;
	/// <summary>
	/// Seconds left; Initialize adds to it, so another pickup during flight extends the flight.
	/// </summary>
	private float duration;

	private bool enableAddForce = false;

	public AudioClip startSound;
	public AudioClip loopSound;
	public AudioClip endSound;


	private float cameraaOiginalMaxSpeed;

	void Awake() {
		jetpackModel.SetActive(false);

	}

	// Use this for initialization
	void Start () {
		bikeRidigbody = GetComponent<Rigidbody>();
		bikeTransform = bikeRidigbody.transform;
		originalMass = bikeRidigbody.mass;

		cameraaOiginalMaxSpeed = (FindObjectOfType(typeof(GameCamera)) as GameCamera).maxVelocity;

	}

	private bool firstTime = true;
	
	// Update is called once per frame
	void Update () {
		// This branch also runs on the frame after the remove button sets duration to 0, and it
		// disables the component, which stops FixedUpdate's push without resetting enableAddForce.
		if(duration <= 0) {
			
			firstTime = true;
			enabled = false;
			rigidbody.mass = originalMass;
			rigidbody.useGravity = true;
			
			bikeTransform.GetComponent<DaredevilBike>().SetBodyTorqueModifier(1);
			bikeTransform.GetComponent<DaredevilBike>().ToggleJetpack(false);
			
			jetpackModel.SetActive(false);

			RemoveJetpackButton();
			RemoveJetpack();

			if(GameMode.GetInstance().GetState() == GameMode.GameState.CAN_DIE && GameMode.GetInstance().modeType != GameMode.ModeType.BAIL_OUT) {
				GameMode.GetInstance().hud.EnableAcrobatics(true);
			}

			jetpackModel.audio.loop = false;
			// The model is hidden by now, so the end sound plays on a source of its own at the model's place.
			SoundManager.Instance.Play3DSound(endSound, jetpackModel.audio.minDistance, jetpackModel.audio.maxDistance, jetpackModel.transform.position);

			(FindObjectOfType(typeof(GameCamera)) as GameCamera).maxVelocity = cameraaOiginalMaxSpeed;

		}else {

			if(firstTime) {
				// The impulse is initialForce forward plus half of initialForce upward, in the
				// bike's own frame.
				bikeRidigbody.AddForce(bikeTransform.up*initialForce*0.5f + bikeTransform.forward*initialForce, ForceMode.Impulse);
			firstTime = false;
			bikeRidigbody.useGravity = false;
			bikeRidigbody.mass = 1;

			jetpackModel.SetActive(true);
			jetpackModel.animation.Play("Shake");

			jetpackModel.audio.loop = true;
							
			SoundManager.Instance.Play3DSound(startSound,jetpackModel.audio);
			SoundManager.Instance.Play3DSound(loopSound,startSound.length,jetpackModel.audio);

			(FindObjectOfType(typeof(GameCamera)) as GameCamera).maxVelocity = cameraaOiginalMaxSpeed/2.5f;

			}
			enableAddForce = true;
		}

		duration -= Time.deltaTime;

	
	}

	void FixedUpdate() {
		if(enableAddForce) {
			bikeRidigbody.AddForce(bikeTransform.forward*fowardForce, ForceMode.Force);
		}
	}

	public void Initialize(float _time) {
		
		duration += _time;
		

		// The button is shown and subscribed only when the jetpack is not already running, so
		// repeat pickups don't add the handler twice.
		if(!enabled) {
			BravoTransformMethods.BravoSetActiveRecursively(GameMode.GetInstance().hud.removeJetpackButton.gameObject, true);
			GameMode.GetInstance().hud.removeJetpackButton.onTouchUp += RemoveJetpackButton;
		}
		
		GameMode.GetInstance().hud.EnableAcrobatics(false);
		
		enabled = true;
		
		
	}

	/// <summary>
	/// The null default lets this run both as the touch handler and as a direct call from Update.
	/// </summary>
	private void RemoveJetpackButton(InputManager.TouchCollision _info = null) {
		GameMode.GetInstance().hud.removeJetpackButton.onTouchUp -= RemoveJetpackButton;
		GameMode.GetInstance().hud.removeJetpackButton.gameObject.SetActive(false);
		duration = 0;

	}

	public void RemoveJetpack() {
		GameObject jetpackInstance = Instantiate(jetpackModel,jetpackModel.transform.position, jetpackModel.transform.rotation) as GameObject;
		jetpackInstance.GetComponent<CrazyJetpack>().Initialize();


	}
}
