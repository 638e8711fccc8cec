/*
 * Swaps the exSpriteBorder's border layout and atlas element for each state, plays a click sound
 * and raises onTouch on release. Awake records the sprite's current atlas element as the normal
 * texture, applies the normal state and syncs Enable with the component's enabled flag. OnEnable
 * and OnDisable then keep the two in step. Visuals only change in atlas mode, and currentState
 * follows only the changes that were applied. Hover is reachable only through setState.
 */
using UnityEngine;

// Animation with visibility states
[AddComponentMenu("Bravo/GUI/SpriteBorderButton")]
[RequireComponent (typeof(exSpriteBorder))]

public class SpriteBorderButton : UIControl 
{
	public delegate 	void 						TouchHandler (InputManager.TouchCollision _collisionInfo);
	public event 		TouchHandler 				onTouch;
	
	public exGUIBorder 				buttonNormal;
	public exGUIBorder 				buttonHover;
	public exGUIBorder 				buttonClick;
	public exGUIBorder 				buttonDisable;

	public string 					buttonNormalTextureName;
	public string 					buttonHoverTextureName;
	public string 					buttonClickTextureName;
	public string 					buttonDisableTextureName;

	public AudioClip 				buttonClickSound;
	
	public enum ButtonState
	{
		Normal = 0,
		Hover,
		Click,
		Disabled
	}
	
	private 		ButtonState 		currentState;
	private 		exSpriteBorder 		cachedSprite = null;
	
	/// <summary>
	/// The base flag always changes, but the visuals switch only when a named disabled border is
	/// configured. Otherwise the sprite keeps whatever look it had.
	/// </summary>
	public override bool 	Enable{ 
		set{
			// When enable/disable always set the state to normal 
			base.Enable = value;

			// Only if not null and has name
			if( buttonDisable != null && buttonDisable.name != string.Empty ) 
			{
				if( Enable ) {
					setState(ButtonState.Normal);
				} else {
					setState(ButtonState.Disabled);
				}
			}
		}
	}

	public override void OnTouchDown( InputManager.TouchCollision _collisionInfo )
	{
		// Touches are ignored while disabled, so the disabled look is not replaced by the click
		// look.
		if( _controlEnable ){
			setState(ButtonState.Click);
		}
	}
	
	public override void OnTouchUp( InputManager.TouchCollision _collisionInfo )
	{
		if( _controlEnable ){
			setState( ButtonState.Normal );

			// Sound FXs
			if (buttonClickSound != null) { SoundManager.Instance.Play2DSound( buttonClickSound );}
			
			// Fire event
			if ( onTouch != null ) { onTouch( _collisionInfo ); }
		}
	}
	
	public override void 	OnTouchCancelled()
	{
		if( _controlEnable ){
			setState( SpriteBorderButton.ButtonState.Normal );
		}
	}
	
	/// <summary>
	/// Raises the start event.
	/// </summary>
	void Awake()
	{
		currentState = ButtonState.Normal;
		// Cache the button texture
		cachedSprite = gameObject.GetComponent<exSpriteBorder>();
		
		// In atlas mode, the element at the sprite's current index becomes the normal texture, so
		// the look set up in the scene is the resting state.
		if( cachedSprite.useAtlas ) 
		{
			// Get the default texture name
			buttonNormalTextureName = cachedSprite.atlas.elements[cachedSprite.index].name;
		} else if( cachedSprite != null && cachedSprite.renderer != null && cachedSprite.renderer.material != null && cachedSprite.renderer.material.mainTexture != null ){
			// Outside atlas mode only a name is recorded. ChangeElement acts only in atlas mode,
			// so states never change the visuals here.
			buttonNormalTextureName = cachedSprite.renderer.material.mainTexture.name;
		} else if( cachedSprite == null ){
			Debug.LogError( "Hay un cachedSprite a null en un SpriteBorderButton que no esta bien");
		} else if( cachedSprite.renderer == null ){
			Debug.LogError( "Hay un cachedSprite.renderer a null en un SpriteBorderButton que no esta bien");
		} else if( cachedSprite.renderer.material == null ){
			Debug.LogError( "Hay un cachedSprite.renderer.material a null en un SpriteBorderButton que no esta bien");
		} else  {
			Debug.LogError( "Hay un cachedSprite.renderer.material.mainTexture a null en un SpriteBorderButton que no esta bien");
		}
			
		// Applies the normal border and texture so the mesh matches buttonNormal from the start.
		setState (currentState);

		// Awake runs before OnEnable, so both set Enable when an enabled object loads.
		Enable = this.enabled;
	}

	void OnEnable()
	{
		Enable = true;
	}

	void OnDisable()
	{
		Enable = false;
	}

	/// <summary>
	/// Sets the state.
	/// </summary>
	/// <param name="_state">State.</param>
	public void setState( ButtonState _state )
	{
		if( cachedSprite == null )
		{
			cachedSprite = gameObject.GetComponent<exSpriteBorder>();
		}

		// currentState changes only when ChangeElement applied something, so getState matches what
		// is drawn.
		bool stateChanged = false;

		switch(_state)
		{
		case ButtonState.Hover:		stateChanged = ChangeElement(buttonHover, buttonHoverTextureName); 		break;
		case ButtonState.Click:		stateChanged = ChangeElement(buttonClick, buttonClickTextureName); 		break;
		case ButtonState.Disabled:	stateChanged = ChangeElement(buttonDisable, buttonDisableTextureName); 	break;
		// Normal and any unlisted value fall back to the normal border.
		default:					stateChanged = ChangeElement(buttonNormal, buttonNormalTextureName); 	break;
		}

		// Save current state
		if( stateChanged )
		{
			currentState = _state;
		}
	}

	// Change the desired element
	private bool ChangeElement( exGUIBorder _border, string _textureName )
	{
		// Needs both a border and atlas mode. Otherwise nothing changes and false is returned.
		if( _border != null && cachedSprite.useAtlas )
		{
			cachedSprite.SetBorder( _border, cachedSprite.atlas, cachedSprite.atlas.GetIndexByName( _textureName ));
			// meshFilter.mesh gives this object its own mesh instance, so other objects sharing
			// the original mesh are not redrawn.
			cachedSprite.ForceUpdateMesh(cachedSprite.meshFilter.mesh);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Gets the state.
	/// </summary>
	/// <returns>The state.</returns>
	public ButtonState getState()
	{
		return currentState;
	}
}
