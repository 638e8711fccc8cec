/*
 * Routes the touches of each frame to the UIControl under them. Every touch read through
 * InputHandler is cast from the screen through the cameras onto the colliders, so a control whose
 * collider is disabled or whose object is inactive is never hit. A touch that begins on a control
 * stays with it: it raises OnTouchDown, then OnTouchMoved while the finger moves over it, and
 * OnTouchUp when the finger lifts over it. Lifting elsewhere or sliding off raises OnTouchCancelled
 * and frees the finger. The first manager lives across scene loads; a later one removes itself.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	/// <summary>
	/// What one finger touches: the control it began on and the last world point under it.
	/// </summary>
	public class TouchInfo
	{
		public Vector3 collPoint;
		public UIControl uicontrol;
	}

	/// <summary>
	/// Handed to the controls' handlers. It carries the touch's entry of touchInfo.
	/// </summary>
	public class TouchCollision
	{
		public TouchInfo touchInfo;

		public TouchCollision(TouchInfo _touchInfo)
		{
			touchInfo = _touchInfo;
		}
	}

	// Indexed by finger id
	public static TouchInfo[] touchInfo = CreateTouchInfo(10);

	private static InputManager instance;

	void Awake()
	{
		if (instance != null)
		{
			// Scenes may carry their own manager; the one already living keeps the input
			enabled = false;
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		Touch[] touches = InputHandler.Touches;
		for (int i = 0; i < InputHandler.TouchCount; i++)
		{
			Touch touch = touches[i];
			TouchInfo info = touchInfo[touch.fingerId];
			Ray ray;
			RaycastHit hit;
			UIControl hitControl = CastTouch(touch.position, out ray, out hit);

			if (touch.phase == TouchPhase.Began)
			{
				info.uicontrol = hitControl;
				if (hitControl != null)
				{
					info.collPoint = hit.point;
					// Later points of this finger are taken on the plane facing the ray at the hit
					hitControl.collisionPlane = new Plane(-ray.direction, hit.point);
					hitControl.touchesIds.Add(touch.fingerId);
					hitControl.UpdateMovableFinger();
					hitControl.OnTouchDown(new TouchCollision(info));
				}
			}
			else if (info.uicontrol == null)
			{
				// The finger began on nothing, or its control was destroyed: let it go
				info.uicontrol = null;
			}
			else if (touch.phase == TouchPhase.Moved && hitControl == info.uicontrol)
			{
				float distance;
				if (hitControl.collisionPlane.Raycast(ray, out distance))
				{
					info.collPoint = ray.GetPoint(distance);
				}
				hitControl.OnTouchMoved(new TouchCollision(info), info.collPoint);
			}
			else if (touch.phase == TouchPhase.Ended && hitControl == info.uicontrol)
			{
				info.collPoint = hit.point;
				hitControl.touchesIds.Remove(touch.fingerId);
				hitControl.OnTouchUp(new TouchCollision(info));
				info.uicontrol = null;
			}
			else if (touch.phase != TouchPhase.Stationary)
			{
				// Slid off the control, lifted elsewhere or cancelled by the system
				UIControl control = info.uicontrol;
				control.touchesIds.Remove(touch.fingerId);
				info.uicontrol = null;
				control.OnTouchCancelled();
			}
		}
	}

	/// <summary>
	/// Casts a screen point through every enabled camera and returns the control hit, if any. The
	/// camera drawn on top (the highest depth) wins, and each camera only hits the layers it draws.
	/// </summary>
	private UIControl CastTouch(Vector2 _screenPosition, out Ray _ray, out RaycastHit _hit)
	{
		UIControl control = null;
		Camera topCamera = null;
		_ray = new Ray();
		_hit = new RaycastHit();
		foreach (Camera camera in FindObjectsOfType(typeof(Camera)))
		{
			Ray ray = camera.ScreenPointToRay(_screenPosition);
			RaycastHit hit;
			if (camera.enabled && (topCamera == null || camera.depth > topCamera.depth) && Physics.Raycast(ray, out hit, Mathf.Infinity, camera.cullingMask & Physics.DefaultRaycastLayers))
			{
				UIControl hitControl = hit.collider.GetComponent<UIControl>();
				if (hitControl != null)
				{
					control = hitControl;
					topCamera = camera;
					_ray = ray;
					_hit = hit;
				}
			}
		}
		return control;
	}

	private static TouchInfo[] CreateTouchInfo(int _size)
	{
		TouchInfo[] info = new TouchInfo[_size];
		for (int i = 0; i < _size; i++)
		{
			info[i] = new TouchInfo();
		}
		return info;
	}
}
