/*
 * A button with no visual states that needs only a BoxCollider for touches. While enabled, touch
 * down and touch up each play the click clip and raise their own event. A full press therefore
 * plays the clip twice when one is set.
 */
using UnityEngine;

// Necesita de un collider para poder interactuar con los eventos

[RequireComponent (typeof (BoxCollider))]
[AddComponentMenu("Bravo/GUI/MeshButton")]
public class MeshButton : UIControl
{
	public delegate void TouchHandler (InputManager.TouchCollision _collisionInfo);
	public event TouchHandler onTouch;

	public delegate void TouchDownHandler (InputManager.TouchCollision _collisionInfo);
	public event TouchDownHandler onTouchDown;

	// variable con el sonido del pulsado
	public AudioClip 	buttonClickSound;

	public enum ButtonState
	{
		normal = 0,
		hover,
		click
	}

	public override void OnTouchUp( InputManager.TouchCollision _collisionInfo)
	{
		// While the control is disabled, touches are ignored entirely: no sound and no event.
		if( _controlEnable )
		{
			// Sound FXs
			if (buttonClickSound != null) SoundManager.Instance.Play2DSound(buttonClickSound);

			// Fire event
			if ( onTouch != null )		onTouch(_collisionInfo);
		}

	}

	public override void OnTouchDown( InputManager.TouchCollision _collisionInfo)
	{
		if( _controlEnable )
		{
			// Sound FXs
			if (buttonClickSound != null) SoundManager.Instance.Play2DSound(buttonClickSound);

			// FIRE EVENT
			if ( onTouchDown != null )	onTouchDown(_collisionInfo);
		}
	}

}
