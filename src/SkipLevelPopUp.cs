/*
 * Pop-up that pauses the game to offer a level skip. Open shows it, subscribes the yes and no
 * handlers and stops time. No unsubscribes, restores time and hides it. Yes restores time, loads
 * the next level and logs the skip with the world and scene name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkipLevelPopUp : MonoBehaviour {
	public SpriteButton yes;
	public SpriteButton no;
	
	// Use this for initialization
	void Awake () {
		// Starts hidden, so it appears only through Open.
		gameObject.SetActive(false);
	}
	
	public void Open ()
	{
		gameObject.SetActive(true);
		
		yes.onTouchUp += HandleYesonTouchUp;
		no.onTouchUp += HandleNoonTouchUp;
		
		Time.timeScale = 0;
	}
	
	void HandleNoonTouchUp (InputManager.TouchCollision _collisionInfo)
	{
		yes.onTouchUp -= HandleYesonTouchUp;
		no.onTouchUp -= HandleNoonTouchUp;
		Time.timeScale = 1f;
		gameObject.SetActive(false);
	}
	
	void HandleYesonTouchUp (InputManager.TouchCollision _collisionInfo)
	{
		// Time scale is restored before loading, because it carries over into the next scene.
		Time.timeScale = 1f;
		
		GameMode.GetInstance().LoadNextLevel();
		
		Dictionary<string, string> talkingdata = new Dictionary<string, string>() 
		{{ 
	        "World", Blackboard.Instance.currentWorld
	    },{ 
	        "Level", Application.loadedLevelName
	    }};
		BravoFlurry.LogEventWithParameters("SkipLevel", talkingdata, false);
	}
}
