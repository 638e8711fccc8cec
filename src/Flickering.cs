/*
 * Blinks this object's renderer: it stays visible for timeOn seconds and hidden for timeOff
 * seconds, starting in the state startVisible picks. Update switches once the deadline has passed.
 * EnableFlickering pauses or resumes the blinking and leaves the renderer as it is.
 */
using UnityEngine;

public class Flickering : MonoBehaviour {
	
	public float timeOn;
	public float timeOff;
	public bool startVisible=true;
	private bool flickeringEnabled = true;
	
	private float lastTimeToCheck;
	
	private Renderer myRenderer;
	
	void Awake(){
		myRenderer = renderer;	
	}
	
	// Use this for initialization
	void Start () {
		if(startVisible) {
			lastTimeToCheck = Time.time + timeOn;	
			myRenderer.enabled = true;
		}else{
			lastTimeToCheck = Time.time + timeOff;	
			myRenderer.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if(flickeringEnabled){
			if(myRenderer.enabled && Time.time > lastTimeToCheck) {
				myRenderer.enabled = false;	
				lastTimeToCheck = Time.time + timeOff;
			}
						
			// This second check sees the state just set, but that state's deadline lies ahead, so
			// each frame switches at most once unless timeOff is negative.
			if(!myRenderer.enabled && Time.time > lastTimeToCheck) {
				myRenderer.enabled = true;	
				lastTimeToCheck = Time.time + timeOn;
			}
		}
		
	}
	
	public void EnableFlickering(bool _option){
		flickeringEnabled = _option;	
	}
}
