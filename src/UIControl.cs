using System.Collections.Generic;
using UnityEngine;

public abstract class UIControl : MonoBehaviour
{
	public virtual bool Enable{get{
			return _controlEnable;
		}set{
			_controlEnable = value;
		}}
		
	[HideInInspector] public Vector3 relativeHitPosition;
	
	
	protected Transform myTransform;
	protected bool _controlEnable = true;
	
	[HideInInspector] public List<int> touchesIds = new List<int>(5);
	[HideInInspector] public Plane collisionPlane = new Plane(Vector3.zero, 0);
	
	void Awake() {
		 myTransform = transform;
	}

	// Use this for initialization
	void Start () 
	{
		
	}
	
	public void UpdateMovableFinger(){
		if(touchesIds.Count > 0) relativeHitPosition = this.transform.position - InputManager.touchInfo[touchesIds[0]].collPoint;
	}
	
	
	/// <summary>
	/// Raises the touch down event.
	/// </summary>
	/// <param name="_collisionInfo">_collision info.</param>
	public virtual void OnTouchDown (InputManager.TouchCollision _collisionInfo)
	{
		
	}
	
	/// <summary>
	/// Raises the touch moved event.
	/// </summary>
	/// <param name="_collisionInfo">_collision info.</param>
	/// <param name="_newPosition">_new position.</param>
	public virtual void OnTouchMoved (InputManager.TouchCollision _collisionInfo, Vector3 _newPosition)
	{
		
	}
	
	/// <summary>
	/// Raises the touch up event.
	/// </summary>
	/// <param name="_collisionInfo">_collision info.</param>
	public virtual void OnTouchUp (InputManager.TouchCollision _collisionInfo)
	{
		
	}
	
	/// <summary>
	/// Raises the touch cancelled event.
	/// </summary>
	public virtual void OnTouchCancelled ()
	{
		
	}
	
}
