/*
 * Test screen for one SpriteButton. Each touch down, cancel and up appends a timestamped line to
 * an on-screen text area, and the Reset button clears it.
 */
using UnityEngine;

public class ButtonTest : MonoBehaviour 
{
	public SpriteButton button;
	
	private string text = string.Empty;
	void Awake()
	{
		// Caps the frame rate at 40.
		Application.targetFrameRate = 40;
	}
	
	void OnEnable()
	{
		button.onTouchDown += HandleButtononTouchDown;
		button.onTouchCancelled += HandleButtononTouchCancelled;
		button.onTouchUp += HandleButtononTouchUp;
	}
	
	/// <summary>
	/// Removing the handlers here pairs with OnEnable, so re-enabling never adds them twice.
	/// </summary>
	void OnDisable()
	{
		button.onTouchDown -= HandleButtononTouchDown;
		button.onTouchCancelled -= HandleButtononTouchCancelled;
		button.onTouchUp -= HandleButtononTouchUp;
	}
	
	void OnGUI()
	{
		GUI.TextArea(new Rect(60, 0, 300, 800), text);
		if (GUI.Button(new Rect(450, 0, 100, 35), "Reset"))
		{
			text = string.Empty;
		}
	}
	
	void HandleButtononTouchDown (InputManager.TouchCollision _collisionInfo)
	{
		text += Time.time + "DOWN \n";
	}
	
	void HandleButtononTouchCancelled ()
	{
		text += Time.time + "CANCELLED \n";
	}
	
	void HandleButtononTouchUp (InputManager.TouchCollision _collisionInfo)
	{
		text += Time.time + "UP \n";
	}
}
