/*
 * Lets the player turn a prop by dragging its editable icon, within angle limits, and remembers
 * the pose in a static table keyed by the parent's name, so the pose survives a scene reload. In
 * the default mode, each vertical drag event steps a target rotation by axisRotation, and Update
 * eases toward it. In rotary mode, while the touch is held, Update aims the prop straight at the
 * pointer. Reaching a limit calls Stop, which plays an error sound and flashes the rim colour red.
 * Touch handlers are hooked up in OnEnable, and the pose is saved on release.
 */
using UnityEngine;

public class UserRotableObject2 : MonoBehaviour
{
	/// <summary>
	/// Parents that share a name share one saved pose. The last one released wins.
	/// </summary>
	public static System.Collections.Generic.Dictionary<string, Quaternion> rotableObjectRotations = new System.Collections.Generic.Dictionary<string, Quaternion>();	
	private Vector3 previousPosition = new Vector3();
	private IntroCamera introCamera;
	private Quaternion targetQuaternion;
	private Quaternion originalRotation;
	private Color originalRimColor;
	/// <summary>
	/// Reference direction for rotary mode. The pointer angle is measured from it.
	/// </summary>
	private Vector3 originalEulerUp;
	private float currentTime = 1; 
	private bool rotationEnable = false;
	private bool upperLimit = false;
	private bool lowerLimit = false;

	//Editable stats
	public float rotationAcceleration = new float();
	public float upperAngleLimit;
	public float lowerAngleLimit;
	public bool yOrientation = true;
	public SpriteButton editableIcon;
	public AudioClip moveObjectLoopSound;
	public AudioClip moveErrorSound;
	public Vector3 axisRotation;
	public bool isRotary = false;
	public Renderer rendereToChangeColor;

	void Start () 
	{
		introCamera = FindObjectOfType(typeof(IntroCamera)) as IntroCamera;
		originalRotation = transform.localRotation;
		if(!yOrientation)
		{
			originalEulerUp = transform.forward;
		}
		else
		{	
			originalEulerUp = transform.up;
		}
		// Only the object's own renderer is checked for a _RimColor property. A renderer assigned
		// in the inspector is read directly and must be set when the object has no renderer.
		if(renderer != null)
		{
			rendereToChangeColor = renderer;
			if(renderer.material.HasProperty("_RimColor"))
			{
				originalRimColor = renderer.material.GetColor("_RimColor");
			}
			
		}
		else
		{
			if(rendereToChangeColor == null)
			{
				Debug.LogError("You have forgotten to refernce the desired renderes to 'rendereToChangeColor'");		
			}
			
			originalRimColor = rendereToChangeColor.material.GetColor("_RimColor");
		}
		// Restores the pose from an earlier visit, which overrides the rotation captured in
		// originalRotation above.
		if(UserRotableObject2.rotableObjectRotations.ContainsKey(transform.parent.name))
		{
			transform.localRotation = UserRotableObject2.rotableObjectRotations[transform.parent.name];
		}
		targetQuaternion = transform.localRotation;
	}
	
	void OnEnable()
	{
		editableIcon.onTouchUp += OnTouchUp;
		editableIcon.onTouchDown += OnTouchDown;
		editableIcon.onTouchMoved  += OnTouchMoved;
		editableIcon.onTouchCancelled += OnTouchCancelled;
	}

	void OnDisable()
	{
		editableIcon.onTouchUp -= OnTouchUp;
		editableIcon.onTouchDown -= OnTouchDown;
		editableIcon.onTouchMoved  -= OnTouchMoved;
		editableIcon.onTouchCancelled -= OnTouchCancelled;
	}
		
	void Update () 
	{
		if(isRotary == false)
		{
			// Moves at most rotationAcceleration degrees per second toward the target. For
			// example, at 90 and 60 fps, that is 1.5 degrees per frame.
			transform.localRotation = Quaternion.RotateTowards(transform.localRotation, targetQuaternion, rotationAcceleration * Time.deltaTime);
		}
		else
		{
			if(rotationEnable == true)
			{
				Vector3 ray =  Camera.mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Mathf.Abs((Camera.mainCamera.transform.position.z))));
				Vector3 rayDirection = (ray - Camera.mainCamera.transform.position).normalized;	
				
				// Ray–plane intersection with the z = 0 plane: t = dot(n, planePoint − rayPoint) /
				// dot(n, dir). The line below slides the point onto that plane.
				float distancePlaneRay = Vector3.Dot(-Vector3.forward, Vector3.zero - ray) / Vector3.Dot(-Vector3.forward, rayDirection);
				ray += rayDirection * distancePlaneRay;

				Vector3 direction = ray - transform.position;
				float sign = BravoMaths.AngleDir(direction, originalEulerUp, Vector3.forward);
				float angle = Vector3.Angle(originalEulerUp, direction) ;
				// The signed angle is clamped to the range from −lowerAngleLimit to
				// upperAngleLimit. With limits of 30 and 60, a pointer at −45 degrees gives −30.
				float resultAngle = BravoMaths.ClampAngle(angle * sign, -lowerAngleLimit, upperAngleLimit);
			
				// Stop runs once as the pointer reaches a limit, not again while it stays there.
				bool wasAtLimit = upperLimit || lowerLimit;
				upperLimit = resultAngle == upperAngleLimit;
				lowerLimit = resultAngle == -lowerAngleLimit;
				if ((upperLimit || lowerLimit) && !wasAtLimit)
				{
					Stop();		
				}
				
				if(yOrientation)
				{
					transform.localRotation = originalRotation * Quaternion.AngleAxis(-resultAngle, Vector3.forward);
				}
				else
				{
					transform.localRotation = originalRotation * Quaternion.AngleAxis(resultAngle, Vector3.right);
				}

			}
			
		}
		// Once the ride starts, editing ends for good. Both the icon and this component are
		// destroyed.
		if(GameMode.GetInstance().GetState() == GameMode.GameState.RIDDING)
		{
			Destroy(editableIcon.gameObject);
			Destroy(this);
		}
		currentTime += Time.deltaTime;
	}

	public void OnTouchDown(InputManager.TouchCollision _collisionInfo)
	{

		introCamera.editingObject = true;
		previousPosition = Vector3.zero;
		audio.clip = moveObjectLoopSound;
		audio.loop = true;
		audio.Play();
		if(isRotary)
		{
			rotationEnable = true;
		}
	}
	public void OnTouchUp(InputManager.TouchCollision _collisionInfo)
	{
		introCamera.editingObject = false;
		audio.loop = false;
		// Loop is only cleared, so the current pass of the clip finishes instead of being cut off.
		SaveRotation();
		if(isRotary)
		{
			rotationEnable = false;
		}
	}
	public void OnTouchCancelled()
	{
		introCamera.editingObject = false;
		audio.loop = false;
		SaveRotation();
		if(isRotary)
		{
			rotationEnable = false;
		}
	}
	public void OnTouchMoved(InputManager.TouchCollision _collisionInfo, Vector3 _newPosition)
	{
		if (isRotary == false)
		{	
			// A zero previous position means no earlier sample, so the first move event only
			// records the position.
			if(previousPosition != Vector3.zero)
			{
				Vector3 direction = _newPosition - previousPosition;
				Vector3 nextRotation = Vector3.zero;
				if(direction.normalized.y > 0)
				{
					nextRotation = transform.localRotation.eulerAngles + axisRotation * -1;
				}
				else if(direction.normalized.y < 0)
				{
					nextRotation = transform.localRotation.eulerAngles + axisRotation * 1;
				}
				// The step is measured on the chosen axis only. For example, with axisRotation
				// (0,0,1) and a current z of 10, dragging up gives a z of 9 and a magnitude of 9.
				float nextMagnitude = Vector3.Scale(nextRotation,axisRotation).magnitude;
				float signPosition = BravoMaths.AngleDir(transform.right, Vector3.left, Vector3.forward);
				
				// This returns before previousPosition is updated, so the next event compares
				// against the older sample.
				if(nextMagnitude == 0)
				{
					return;
				}
				//Rotating system, the object is able to rotate to 90ª but when it goes to 0 it will start to rotate again.
				if(direction.normalized.y > 0)
				{
					// The code treats signPosition as −1 or 1. Hitting the upper limit snaps the
					// target to it and blocks further upward steps until a downward step clears
					// the flag.
					if(!upperLimit && signPosition == -1 && nextMagnitude < upperAngleLimit)
					{
						upperLimit = true;
						SetTargetQuaternionLimited(upperAngleLimit);
						Stop();
					}
					if(!upperLimit)
					{
						SetTargetQuaternion(nextRotation);
						lowerLimit = false;
						
						if(!audio.isPlaying)
						{
							audio.Play();
						}
					}
					
				}
				else if(direction.normalized.y < 0)
				{
					if(!lowerLimit)
					{
						
						// The limit test depends on which limit is larger, because that decides
						// which side the object sits on when it passes lowerAngleLimit.
						if(lowerAngleLimit < upperAngleLimit && signPosition == 1 && nextMagnitude > lowerAngleLimit ||
						  lowerAngleLimit > upperAngleLimit && signPosition == -1 && nextMagnitude > lowerAngleLimit)
						{
							
							lowerLimit = true;
							SetTargetQuaternionLimited(lowerAngleLimit);
							Stop();
						}
					}
					if(!lowerLimit)
					{
						SetTargetQuaternion(nextRotation);
						upperLimit =false;
						if(!audio.isPlaying)
						{
							audio.Play();
						}
					}
				}
			}
		previousPosition = _newPosition;
		}
	}
// For objects that only have on starting point and one form  (one open and one close, like the drawer) we use a custom euler Angle
	private void SetTargetQuaternionLimited(float _limit)
	{
		// axisRotation must be 0 or 1 per component. The original angles are kept on the other
		// axes. For example, original (0,90,0), axis (0,0,1) and limit 45 give (0,90,45).
		Vector3 euler = Vector3.one - axisRotation;
		euler = Vector3.Scale(originalRotation.eulerAngles, euler);
		euler = euler + (axisRotation * _limit);
		targetQuaternion = Quaternion.Euler(euler);	
	}
	private void SetTargetQuaternion(Vector3 _euler)
	{
		Vector3 euler = Vector3.one - axisRotation;
		euler = Vector3.Scale(originalRotation.eulerAngles, euler);
		_euler = euler + (Vector3.Scale(axisRotation,_euler));
		targetQuaternion = Quaternion.Euler(_euler);
	}

	private void Stop() 
	{
		SoundManager.Instance.Play2DSound(moveErrorSound);
		
		currentTime = 0;
		audio.Stop();
		// An existing iTween component means a flash is still running, so no second one starts.
		if(GetComponent<iTween>() == null)
		{
		//Blinks the object if he has reach a limit
		iTween.ValueTo(gameObject, iTween.Hash("from", 
			originalRimColor
			, "to", Color.red
			, "time", 0.3f
			, "onupdate", "ChangeColor"));

		// This starts after the 0.3 s red tween and returns to the original colour over 0.5 s.
		iTween.ValueTo(gameObject, iTween.Hash("from", Color.red
			, "to", originalRimColor
			, "delay", 0.3f
			, "time", 0.5f
			, "onupdate", "ChangeColor"));
		}

	}
	private void SaveRotation()
	{
		string name = transform.parent.name;
		// Without rotary mode the object may still be easing, so the pose it is heading for is kept.
		Quaternion rotation = isRotary ? transform.localRotation : targetQuaternion;
		if(!UserRotableObject2.rotableObjectRotations.ContainsKey(name))
		{
			UserRotableObject2.rotableObjectRotations.Add(name,rotation);
		}
		else
		{
			UserRotableObject2.rotableObjectRotations[name] = rotation;
		}
	}
	/// <summary>
	/// iTween calls this by name through "onupdate", so renaming it stops the flash.
	/// </summary>
	private void ChangeColor(Color _newColor)
	{
		rendereToChangeColor.material.SetColor("_RimColor", _newColor);
	}
}
