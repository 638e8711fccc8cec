/*
 * Draws an arrow at the screen edge that points toward a target when the target's renderer is
 * off-screen, and labels it with the driver's whole-unit distance to the target. It runs a line
 * from the screen centre through the target's screen point, cuts it against the four screen edges,
 * and places the arrow on the HUD camera at the cut nearest the target.
 */
using UnityEngine;

public class HUDIndicator : MonoBehaviour {
		
	public 	Transform 		target;
	public	Camera			MainCamera;
	public	Camera 			HUDCamera;
	public 	Transform 		arrow;

	public	BravoTextEx2D	distanceTetx;
	private Quaternion		distanceTextRotation;

	private Vector2 		screenSideLowerRight;
	private Vector2 		screenSideUpperRight;
	private Vector2 		screenSideLowerLeft;
	private Vector2 		screenSideUpperLeft;
	private Vector3 		inScreenCoordinates;
	private Vector2[] 		intersections = new Vector2[4];
	private Vector2 		origin;

	private bool			enableArrow = true;
	private Renderer		targetRenderer;
	private DaredevilDriver driver;

	// Use this for initialization
	void Start () {
		
		screenSideLowerRight 	= new Vector2(Screen.width 	, 0 			); 
		screenSideUpperRight 	= new Vector2(Screen.width 	, Screen.height	); 
		screenSideLowerLeft 	= new Vector2(0				, 0				); 
		screenSideUpperLeft 	= new Vector2(0				, Screen.height	); 
		origin 					= new Vector2(Screen.width * 0.5f 
												,Screen.height * 0.5f		);
		if (target != null)
		targetRenderer = target.renderer;

		driver = FindObjectOfType(typeof(DaredevilDriver)) as DaredevilDriver;
	
	}

	void Update () {

		if(targetRenderer != null && targetRenderer.isVisible == false && enableArrow)
		{
			
			if(arrow.gameObject.activeSelf == false)
			{
				arrow.gameObject.SetActive(true);
			}

			inScreenCoordinates = MainCamera.WorldToScreenPoint(target.position);
			// A target behind the camera has a negative z and its screen point mirrored through the
			// screen centre. Mirroring it back through the centre puts the arrow on the correct side.
			inScreenCoordinates = (Vector3)origin + (inScreenCoordinates - (Vector3)origin) * Mathf.Sign ((inScreenCoordinates).z);

			float minDistance = float.MaxValue;
			
			intersections[0] = CheckIntersection(screenSideLowerLeft, screenSideLowerRight);
			intersections[1] = CheckIntersection(screenSideLowerLeft, screenSideUpperLeft);
			intersections[2] = CheckIntersection(screenSideLowerRight, screenSideUpperRight);
			intersections[3] = CheckIntersection(screenSideUpperLeft, screenSideUpperRight);
			
			int finalintersection = 0;
			
			// The centre line crosses two opposite edges. The hit nearer the target's screen point
			// is on the target's side. A zero vector marks an edge with no hit.
			for(int i = 0; i < 4; i++)
			{
				if(intersections[i] != Vector2.zero)
				{
					float currentDistance = (intersections[i]                    - new Vector2(inScreenCoordinates.x,inScreenCoordinates.y)     ).sqrMagnitude;
					
					if(currentDistance <= minDistance)
					{
						finalintersection = i;
						minDistance = currentDistance;
					}
				}
			}
			
			// Places the arrow 300 units in front of the HUD camera.
			Vector3 arrowPosition    = HUDCamera.ScreenToWorldPoint(new Vector3(intersections[finalintersection].x, intersections[finalintersection].y, 300));
			
			arrow.position = arrowPosition;
			// Aims the arrow away from the HUD camera's centre, so it points outward at the edge.
			Vector3 lookUpPoint = arrowPosition + (arrowPosition - new Vector3(HUDCamera.transform.position.x,HUDCamera.transform.position.y,arrow.position.z));
			
			arrow.LookAt(lookUpPoint, -Vector3.forward);


			float distance = Vector3.Magnitude(driver.transform.position -  target.position);
			distanceTetx.SetText(GetFloatString(distance) + LocalizationManager.getInstance().GetText(ScorePoint.MeasureType.DISTANCE.ToString()));
			distanceTetx.transform.eulerAngles = Vector3.zero;
		}
		else
		{
			if(arrow.gameObject.activeSelf == true)
			{
				arrow.gameObject.SetActive(false);
			}
		}
	
	}

	void LateUpdate()
	{
		//Hack: To avoid the broken aspecto of constant rotation
		distanceTetx.transform.rotation = Quaternion.identity;
	}

	Vector2 CheckIntersection( Vector2 _pointA0, Vector2 _pointA1)
	{

		Vector2 intersect = BravoMaths.LineIntersection( _pointA0, _pointA1, origin,  new Vector2(inScreenCoordinates.x, inScreenCoordinates.y));

		// Hits off the screen rectangle return zero. There is a 0.1 pixel allowance on the right
		// and top edges.
		if(intersect.x - Screen.width > 0.1f || intersect.x < 0 || intersect.y-Screen.height > 0.1f || intersect.y <0 )
		{
			return new Vector2(0,0);
		}
		return intersect;
	}

	public void SetTarget(Transform _targetToFollow)
	{
		target = _targetToFollow;
		targetRenderer = target != null ? target.renderer : null;
	}

	public void ToggleArrow(bool _option)
	{
		enableArrow = _option;
	}
	/// <summary>
	/// Truncates to the integer part using the invariant format. For example, 123.7 becomes "123".
	/// </summary>
	private string GetFloatString(float _number)
	{
		string number = string.Empty;
		string[] numbers = _number.ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.');
		if(numbers.Length >1)
		{
			number = numbers[0];
		}
		else
		{
			number = _number.ToString();
		}
		return number;
	}

}
