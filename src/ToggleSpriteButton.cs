/*
 * A touch button that cycles through a list of sprite states, each taken from an atlas entry or a
 * single texture. Each touch release, while the control is enabled, moves to the next state,
 * wrapping to the first, applies its sprite, then raises onTouch and plays the click sound.
 * SetState can also pick a state by index or by name, and SetSpriteInfo draws it and reports
 * whether it could be shown.
 */
using UnityEngine;

[AddComponentMenu("Bravo/GUI/ToggleSpriteButton")]
[RequireComponent(typeof(exSprite))]
public class ToggleSpriteButton : UIControl
{
	public delegate void TouchHandler(SpriteInfo _spriteInfo, int _spriteIdx);
	public event TouchHandler onTouch;
	
	public SpriteInfo[] buttonStates;
	private exSprite cachedSprite;
	public int currentStateIndex { get; private set; }
	public int buttonStatesEditorSize;
	public AudioClip buttonClickSound;
	
	void Awake(){
		cachedSprite = gameObject.GetComponent<exSprite>();
	}
	
	void OnEnable(){
	
	}
	void OnDisable(){
		
	}
	
	/// <summary>
	/// Picks the first state with a matching name; an unknown name logs nothing and leaves the
	/// state as it was.
	/// </summary>
	public void SetState(string _state){
		for(int i = 0; i < buttonStates.Length; i++){
			if(buttonStates[i].name == _state){
				SetState(i);
				break;
			}
		}
		cachedSprite.ForceUpdateMesh(cachedSprite.meshFilter.sharedMesh);
	}
	
	public void SetState(int _stateIndex){
		if(buttonStates.Length > 0){
			// An out-of-range index only logs a warning; with an empty list nothing is logged.
			if(_stateIndex < buttonStates.Length && _stateIndex >= 0){
				if(SetSpriteInfo(buttonStates[_stateIndex])){
					// Through SetState alone, the index changes only when the sprite could be
					// applied.
					currentStateIndex = _stateIndex;
				}else{
					Debug.LogWarning ("ToggleButton.setState(" + _stateIndex + "): not defined index for sprite name " + buttonStates[_stateIndex].name + ".");
				}
			}else{
				Debug.LogWarning ("ToggleButton.setState(" + _stateIndex + "): out of defined States.");
			}
		}
		cachedSprite.ForceUpdateMesh(cachedSprite.meshFilter.sharedMesh);
	}
	
	public string GetCurrentState(){
		return buttonStates[currentStateIndex].name;
	}
	
	private bool SetSpriteInfo(SpriteInfo _sprite){
		
		if(_sprite != null){
			if(_sprite.atlas != null){ //atlas
				// An atlas takes priority over singleTexture; if the atlas lacks the name, this
				// returns false and does not fall back to the texture.
				int index = _sprite.atlas.GetIndexByName(_sprite.name);
				if(index != -1){
					if(cachedSprite == null) 
						cachedSprite = gameObject.GetComponent<exSprite>();
					cachedSprite.SetSprite(_sprite.atlas, index, false);
					return true;
				}
			}else if(_sprite.singleTexture != null ) {
				if(cachedSprite == null) 
					cachedSprite = gameObject.GetComponent<exSprite>();
				cachedSprite.renderer.material.mainTexture = _sprite.singleTexture;
				// The size is the texture's pixel size times the sprite's current scale.
				cachedSprite.width = _sprite.singleTexture.width * cachedSprite.scale.x;
				cachedSprite.height = _sprite.singleTexture.height * cachedSprite.scale.y;
				return true;
			}
			
		}
		
		return false;
	}

	public override void OnTouchUp (InputManager.TouchCollision _collisionInfo){
		if(!_controlEnable){
			return;
		}
		// Wraps around: with 3 states, index 2 becomes 0. The index is set before SetState, so it
		// moves on even when the sprite cannot be shown.
		currentStateIndex = (currentStateIndex + 1) % buttonStates.Length;
		SetState(currentStateIndex);
		if(onTouch != null){
			onTouch (buttonStates[currentStateIndex], currentStateIndex);	
		}
		if(buttonClickSound != null){
			SoundManager.Instance.Play2DSound(buttonClickSound);
		}
	}
	
}
