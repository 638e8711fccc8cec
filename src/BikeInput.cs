/*
 * Each frame CaptureInput turns keys, the public button flags or device tilt into two axes kept
 * between -1 and 1, ramping them at smooth units per second. FixedUpdate then applies the axes to
 * the bike. A positive vertical axis accelerates, a negative one brakes and zero stops the bike.
 * The horizontal axis always moves the driver, and adds torque only below the bike's angular
 * velocity limit.
 */
using UnityEngine;

public class BikeInput : MonoBehaviour 
{
	public DaredevilBike bike;
	public float smooth;
	public bool accelerate;
	public bool brake;
	public bool leanForward;
	public bool leanBackward;
	public AnimationCurve accelerometerFilterCurve;
	private Rigidbody bikeRigidbody;
	private Driver driver;
	private float verticalAxis;
	private float horizontalAxis;
	
	private int accelerometerSignBasedOnOrientation = 1;
	
	// Use this for initialization
	void Start () 
	{
		if (bike == null)
		{
			bike = GameObject.FindGameObjectWithTag("Player").GetComponent<DaredevilBike>();
		}
		bikeRigidbody = bike.gameObject.rigidbody;
		// When several tagged objects carry a Driver, the last one found is kept.
		GameObject[] allDrivers = GameObject.FindGameObjectsWithTag("Driver");
		foreach (GameObject gameObj in allDrivers)
		{
			Driver driverScript = gameObj.GetComponent<Driver>();
			if (driverScript != null)
			{
				driver = driverScript;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		CaptureInput();
	}
	
	void FixedUpdate()
	{
		if (verticalAxis > 0)
		{
			bike.Accelerate(verticalAxis);
		}
		else if (verticalAxis < 0)
		{
			bike.Brake(verticalAxis);
		}
		else
		{
			bike.Stop();
		}
		
		if (horizontalAxis > 0)
		{
			driver.MoveDriver(horizontalAxis);
			// Positive input adds torque only while the z angular velocity stays above
			// -maxAngularVelocity.z; negative input below mirrors this against
			// +maxAngularVelocity.z.
			if (bikeRigidbody.angularVelocity.z > -bike.carSpecs.maxAngularVelocity.z)
			{
				bike.AddTorque(horizontalAxis);
			}
		}
		else if (horizontalAxis < 0)
		{ 
			driver.MoveDriver(horizontalAxis);
			if (bikeRigidbody.angularVelocity.z < bike.carSpecs.maxAngularVelocity.z)
			{
				bike.AddTorque(horizontalAxis);
			}
		}
		else
		{
			driver.MoveDriver(horizontalAxis);
		}
	}
	
	void CaptureInput()
	{
		// These locals shadow the fields, so either a held key or a set flag counts as pressed.
		bool accelerate = this.accelerate || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow);
		bool brake = this.brake || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow);
		bool leanForward = this.leanForward || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow);
		bool leanBackward = this.leanBackward || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow);
		
		if (accelerate)
		{
			AccelerateButtonPressed();
		}
		if (brake)
		{
			BrakeButtonPressed();
		}
		// With neither pressed, the axis decays toward zero and snaps to it once within one step.
		// With smooth 2 at 0.02 s a step is 0.04, so a value of 0.03 would overshoot to -0.01 and
		// is set to 0 instead.
		if ((!accelerate && !brake))
		{
			verticalAxis += -Mathf.Sign(verticalAxis) * smooth * Time.deltaTime;
			if (Mathf.Abs(verticalAxis) <= smooth * Time.deltaTime)
			{
				verticalAxis = 0;
			}
		}
		
		// In accelerometer mode the lean keys and flags are ignored.
		if (!Blackboard.Instance.saveData.controlWithAccelerometer)
		{
			if (leanForward)
			{
				LeanForwardButtonPressed();
			}
			
			if (leanBackward)
			{
				LeanBackwardButtonPressed();
			}
		}
		
		if (!Blackboard.Instance.saveData.controlWithAccelerometer && !leanForward && !leanBackward)
		{
			horizontalAxis += -Mathf.Sign(horizontalAxis) * smooth * Time.deltaTime;
			if (Mathf.Abs(horizontalAxis) <= smooth * Time.deltaTime)
			{
				horizontalAxis = 0;
			}
		}
		
		if (Blackboard.Instance.saveData.controlWithAccelerometer)
		{
			// Tilt, shaped by the curve, replaces the axis every frame with no ramp.
			horizontalAxis = accelerometerFilterCurve.Evaluate(Input.acceleration.x) * accelerometerSignBasedOnOrientation;
		}
	}
	
	public void AccelerateButtonPressed()
	{
		// Clamped at 1. With a 0.04 step, the axis reaches 1 from 0 in 25 calls.
		var goalVerticalAxis = verticalAxis + smooth * Time.deltaTime;
		if(goalVerticalAxis >= 1.0f)
		{
			verticalAxis = 1.0f;
		}
		else
		{
			verticalAxis += smooth * Time.deltaTime;
		}
	}
	
	public void BrakeButtonPressed()
	{
		var goalVerticalAxis = verticalAxis - smooth * Time.deltaTime;
		if(goalVerticalAxis <= -1.0f)
		{
			verticalAxis = -1.0f;
		}
		else
		{
			verticalAxis -= smooth * Time.deltaTime;
		}
	}
	
	public void LeanForwardButtonPressed()
	{
		var goalHorizontalAxis = horizontalAxis + smooth * Time.deltaTime;
		if(goalHorizontalAxis >= 1.0f)
		{
			horizontalAxis = 1.0f;
		}
		else
		{
			horizontalAxis += smooth * Time.deltaTime;
		}
	}
	
	public void LeanBackwardButtonPressed()
	{ 
		var goalHorizontalAxis = horizontalAxis - smooth * Time.deltaTime;
		if(goalHorizontalAxis <= -1.0f)
		{
			horizontalAxis = -1.0f;
		}
		else
		{
			horizontalAxis -= smooth * Time.deltaTime;
		}
	}
}
