/*
 * Plays a named animation on the required exSpriteAnimation for each press state and raises
 * onTouch when a press completes. Start caches the animation component and sets the state to
 * normal. A touch down plays the click animation. A touch up returns to normal and then fires the
 * event, while a cancel returns to normal without firing it. setState depends on the component
 * cached in Start, so it must not run before Start.
 */
using UnityEngine;

// Animation with visibility states
[RequireComponent (typeof(exSpriteAnimation))]
[AddComponentMenu("Bravo/GUI/AnimatedSpriteButton")]
/// <summary>
/// Animated sprite button.
/// </summary>
public class AnimatedSpriteButton : UIControl 
{
	public delegate 	void 						TouchHandler (InputManager.TouchCollision _collisionInfo);
	public event TouchHandler onTouch;

	public enum ButtonState
	{
		normal = 0,
		hover,
		click
	}
	
	public string 	buttonNormalName = string.Empty;
	public string 	buttonHoverName = string.Empty;
	public string 	buttonClickName = string.Empty;

	public AudioClip 	buttonClickSound;
	
	/// <summary>
	/// Updated only when the requested state has a non-empty animation name, so getState reports
	/// the last state that actually started playing.
	/// </summary>
	private 		ButtonState 		currentState;
	private 		exSpriteAnimation 	cachedAnimation = null;
	
	/// <summary>
	/// Raises the start event.
	/// </summary>
	void Start()
	{
		currentState = ButtonState.normal;
		// Cache the button texture
		cachedAnimation = gameObject.GetComponent<exSpriteAnimation>();
	}
	
	/// <summary>
	/// Sets the state.
	/// </summary>
	/// <param name="_state">State.</param>
	public void setState( ButtonState _state )
	{
		string animToPlay = string.Empty;
		switch(_state)
		{
		case ButtonState.normal:
			animToPlay = buttonNormalName;
			break;
			
		case ButtonState.hover:
			animToPlay = buttonHoverName;
			break;
			
		case ButtonState.click:
			animToPlay = buttonClickName;
			break;
		}
		
		// All three names default to empty, which means no animation is configured. For example,
		// with buttonHoverName left empty, setState(hover) only logs a warning and currentState
		// stays at its old value.
		if( animToPlay != string.Empty )
		{
			cachedAnimation.Play(animToPlay);
			currentState = _state;
		}
		else
		{
			Debug.LogWarning("AnimatedSpriteButton.setState(" + _state + "): not defined State.");
		}
	}
	
	/// <summary>
	/// Gets the state.
	/// </summary>
	/// <returns>The state.</returns>
	public ButtonState getState()
	{
		return currentState;
	}

	public void OnActivate()
	{
		setState(ButtonState.normal);
	}

	public void OnDeactivate()
	{
		// Stops playback but leaves currentState as it was. OnActivate brings back the normal
		// animation.
		cachedAnimation.Stop();
	}

	public override void OnTouchDown( InputManager.TouchCollision _collisionInfo )
	{
		setState(ButtonState.click);
	}
	
	public override void OnTouchUp( InputManager.TouchCollision _collisionInfo )
	{
		// The state is reset before the event fires, so a handler that calls getState already sees
		// normal.
		setState(ButtonState.normal);

		// Fire event
		if ( onTouch != null )		onTouch(_collisionInfo);
	}

	public override void 	OnTouchCancelled()
	{
		// A cancelled touch restores the normal look but never raises onTouch, so only a completed
		// press counts.
		setState( AnimatedSpriteButton.ButtonState.normal );
	}
}
