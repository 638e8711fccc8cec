/*
 * Couples two wheel colliders on one axle: each frame it measures how far each suspension is
 * compressed and pushes the parent rigidbody at the two wheel positions in opposite directions
 * along their up axes to resist body roll.
 */
using UnityEngine;

public class AntiRollBars : MonoBehaviour {

	public WheelCollider WheelL;
	public WheelCollider WheelR;
	private Rigidbody _carChasis;
	public float AntiRoll = 5000.0f;
 
	private Transform WheelLTransform;
	private Transform WheelRTransform;
	
	
	public void Awake()
	{
		_carChasis = transform.parent.GetComponent<Rigidbody>();
		WheelLTransform = WheelL.transform;
		WheelRTransform = WheelR.transform;
	}
 
	public void Update ()
	{
		WheelHit hit;
		// Travel stays 1.0 for an airborne wheel; when grounded it is the hit point's depth below
		// the wheel centre, minus the radius, as a fraction of suspension distance.
		float travelL = 1.0f;
		float travelR = 1.0f;

		bool groundedL = WheelL.GetGroundHit(out hit);
		if (groundedL)
        	travelL = (-WheelLTransform.worldToLocalMatrix.MultiplyPoint3x4(hit.point).y - WheelL.radius) / WheelL.suspensionDistance;
     
		bool groundedR = WheelR.GetGroundHit(out hit);
		if (groundedR)
			travelR = (-WheelRTransform.worldToLocalMatrix.MultiplyPoint3x4(hit.point).y - WheelR.radius) / WheelR.suspensionDistance;
     
		// Example: travelL 0.2, travelR 0.6 and AntiRoll 5000 give -2000, so the left wheel is
		// pushed up by 2000 and the right down by 2000; nothing is applied unless both wheels
		// touch ground.
		float antiRollForce = (travelL - travelR) * AntiRoll;

		if(groundedL && groundedR)
		_carChasis.AddForceAtPosition(WheelLTransform.up * -antiRollForce, WheelLTransform.position); 
		
		if(groundedL && groundedR)
		_carChasis.AddForceAtPosition(WheelRTransform.up * antiRollForce, WheelRTransform.position);
	}
}
