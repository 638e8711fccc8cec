/*
 * Swaps the exSprite's sprite for each state using SpriteInfo entries, which are either atlas
 * elements or standalone textures. It relays touch down, up, move and cancel as events. Awake
 * rebuilds buttonNormal from the sprite's current setup, replacing any inspector value. The Enable
 * setter shows the disabled sprite or restores normal. Touch handlers do nothing while disabled,
 * except moves, which are always forwarded.
 */
using UnityEngine;

// Animation with visibility states
[AddComponentMenu("Bravo/GUI/SpriteButton")]
[RequireComponent (typeof(exSprite))]
public class SpriteButton : UIControl 
{
	public delegate 	void 						TouchHandler 			(InputManager.TouchCollision _collisionInfo);
	public delegate 	void						TouchDownHandler 		(InputManager.TouchCollision _collisionInfo);
	public delegate 	void 						TouchMoveHandler 		(InputManager.TouchCollision _collisionInfo, Vector3 _position);
	public delegate		void 						TouchCancelled			();
	
	public event TouchHandler onTouchUp;
	public event TouchDownHandler onTouchDown;
	public event TouchMoveHandler onTouchMoved;
	public event TouchCancelled onTouchCancelled;
	
	public SpriteInfo buttonNormal;
	public SpriteInfo buttonHover;
	public SpriteInfo buttonClick;
	public SpriteInfo buttonDisable;
	
	public AudioClip 				buttonClickSound;
	
	public enum ButtonState
	{
		Normal = 0,
		Hover,
		Click
	}
	
	private 		ButtonState 		currentState;
	private 		exSprite 		cachedSprite = null;
	
	/// <summary>
	/// Acts only when a named disabled sprite exists. The disabled look is applied directly rather
	/// than through setState, so currentState keeps its earlier value. Only atlas disabled sprites
	/// are shown.
	/// </summary>
	public override bool 	Enable{ 
		set{
			
			// When enable/disable always set the state to normal 
			base.Enable = value;
			
			// Only if not null and has name
			if( buttonDisable != null && buttonDisable.name != string.Empty ) 
			{
				if( Enable ) {
					setState( ButtonState.Normal );
				} else if( buttonDisable.atlas != null )
				{
					// Update the index
					int atlIndex = buttonDisable.atlas.GetIndexByName(buttonDisable.name);
					
					// For performance reasons, only set a new sprite when is actually visible
					if( atlIndex != -1 ) 
					{
						// update current texture
						if( cachedSprite == null )
						{
							// Covers a call made before Awake has cached the component.
							cachedSprite = gameObject.GetComponent<exSprite>();
						}
						
						cachedSprite.SetSprite ( buttonDisable.atlas, atlIndex, false );
						cachedSprite.ForceUpdateMesh(cachedSprite.meshFilter.sharedMesh);
					}
				}
			}
		}
	}
	
	public override void OnTouchDown( InputManager.TouchCollision _collisionInfo )
	{
		if( _controlEnable )
		{
			// The click sprite is shown before onTouchDown fires, so handlers see the pressed
			// look.
			setState(ButtonState.Click);
			
			// Fire event
			if ( onTouchDown != null ) onTouchDown( _collisionInfo );
		}
	}
	
	public override void OnTouchUp( InputManager.TouchCollision _collisionInfo )
	{
		if( _controlEnable )
		{
			// Order is normal sprite, then sound, then onTouchUp.
			setState( ButtonState.Normal );
			
			// Sound FXs
			if (buttonClickSound != null) { SoundManager.Instance.Play2DSound( buttonClickSound ); }
			
			// Fire event
			if ( onTouchUp != null ) { onTouchUp( _collisionInfo ); }
		}
	}
	
	public override void 	OnTouchCancelled()
	{
		if( _controlEnable )
		{
			// A cancel restores normal and raises onTouchCancelled, but plays no sound.
			setState( SpriteButton.ButtonState.Normal );
			
			// Fire event
			if ( onTouchCancelled != null ) { onTouchCancelled(); }
		}
	}
	
	public override void 	OnTouchMoved( InputManager.TouchCollision _collisionInfo, Vector3 _newPosition)
	{
		// Not gated by _controlEnable, so moves are forwarded even while disabled.
		base.OnTouchMoved ( _collisionInfo, _newPosition);

		// Fire event
		if ( onTouchMoved != null ) { onTouchMoved( _collisionInfo, _newPosition ); }
	}
		
	/// <summary>
	/// Raises the start event.
	/// </summary>
	void Awake()
	{
		currentState = ButtonState.Normal;
		// Cache the button texture
		cachedSprite = gameObject.GetComponent<exSprite>();

		// The inspector's buttonNormal is always discarded and rebuilt from the sprite as it is at
		// load.
		buttonNormal = new SpriteInfo();

		if( cachedSprite.useAtlas ) 
		{
			// Get the default texture name
			buttonNormal.name 			= cachedSprite.atlas.elements[cachedSprite.index].name;
			buttonNormal.textureGUID 	= cachedSprite.textureGUID;
			buttonNormal.atlas			= cachedSprite.atlas;
			buttonNormal.singleTexture	= null;
		} else {
			// Get the default texture name
			buttonNormal.singleTexture	= cachedSprite.renderer.material.mainTexture;

			if( buttonNormal.singleTexture != null ) {
				buttonNormal.name 			= cachedSprite.renderer.material.mainTexture.name;
				buttonNormal.textureGUID 	= cachedSprite.textureGUID;
				buttonNormal.atlas			= null;
			} else {
				// With no texture at all, buttonNormal is null. setState(Normal) then only
				// rebuilds the mesh and leaves currentState unchanged.
				buttonNormal = null;
			}
		}
	}

	/// <summary>
	/// Sets the state.
	/// </summary>
	/// <param name="_state">State.</param>
	public void setState( ButtonState _state )
	{
		if( cachedSprite == null )
		{
			cachedSprite = gameObject.GetComponent<exSprite>();
		}

		// Update the next texture
		bool stateChanged = false;

		// There is no Disabled state here. The disabled look is handled only by the Enable setter.
		switch( _state )
		{
		case ButtonState.Hover:
			stateChanged = setSpriteInfo( buttonHover );
			break;

		case ButtonState.Click:
			stateChanged = setSpriteInfo( buttonClick );
			break;			
			
		default:
			stateChanged = setSpriteInfo( buttonNormal );
			break;
		}

		// Save current state
		if( stateChanged )
		{
			currentState = _state;
		}
	}

	// Change the desired sprite
	private bool setSpriteInfo( SpriteInfo _sprite )
	{
		if( _sprite != null )
		{
			if( _sprite.atlas != null )
			{
				// Update the index
				int atlIndex = _sprite.atlas.GetIndexByName(_sprite.name);
			
				// For performance reasons, only set a new sprite when is actually visible
				if( atlIndex != -1 ) 
				{
					// update current texture
					cachedSprite.SetSprite ( _sprite.atlas, atlIndex, false );
					cachedSprite.ForceUpdateMesh(cachedSprite.meshFilter.sharedMesh);
					return true;
				}
			} else if( _sprite.singleTexture != null ){
				// renderer.material gives this renderer its own material instance, so the texture
				// swap affects only this button.
				cachedSprite.renderer.material.mainTexture = _sprite.singleTexture;
				cachedSprite.ForceUpdateMesh(cachedSprite.meshFilter.sharedMesh);
				return true;
			}
		}
		// The mesh is rebuilt even when nothing changed, and false leaves currentState untouched.
		cachedSprite.ForceUpdateMesh(cachedSprite.meshFilter.sharedMesh);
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
