/*
 * Adapts a camera, perspective or orthographic, to the screen's aspect ratio relative to a
 * reference resolution. Awake derives the reference horizontal and vertical field of view and the
 * reference orthographic size from the camera and originalW and originalH. Start then runs Fit
 * once, which keeps the width, the height, or whichever is more constrained.
 * GetOriginalOrtographicSize gives back the reference half-height.
 */
using UnityEngine;

public class FovFixer : MonoBehaviour {
	
	/// <summary>
	/// Reference resolution; its ratio and half-height (384 for 768) drive every later adjustment.
	/// </summary>
	public float originalW= 1024f;
	public float originalH= 768f;
	
	private float originalFovH;
	private float originalFovV;
	private float originalAspectRatio;
	private Camera cam;
	
	private int w;
	private int h;
	
	public enum ADJUST_MODE { FIXED_W, FIXED_H, FIXED_MINIMUM};
	public ADJUST_MODE adjustMode;
	
	private ADJUST_MODE previous_mode; 
	
	void Awake() {		
		//cache att
		cam = camera;
		
		if (cam == null) Debug.LogError("FovFixer needs a camera");
		
		//cache values
		originalAspectRatio = originalW/originalH;
		
		w = (int)originalW;
		h = (int)originalH;
		
		previous_mode = adjustMode;
		
		// stores current fov and calculated horizontal fov
		originalFovH = 2*Mathf.Atan(originalAspectRatio*Mathf.Tan(cam.fov/2*Mathf.Deg2Rad));
		originalFovV = cam.fov;
		// Half the reference height, so the view is originalH world units tall, one unit per
		// reference pixel.
		originalOrthoSize = originalH/2;
	}
	
	void Start() {
		Fit();
	}

	
	private void Fit() {
		w = Screen.width; h = Screen.height;
		previous_mode = adjustMode;

		float currentAspectRatio = (float)Screen.width/(float)Screen.height;
		
		if(camera.orthographic) {
			switch(adjustMode) {
				
			case ADJUST_MODE.FIXED_W:
				// Keeps the visible width: a 16:9 screen (1.778) against 4:3 (1.333) gives 384 /
				// 1.333 ≈ 288.
				cam.orthographicSize = originalOrthoSize / (currentAspectRatio / originalAspectRatio);
				break;
			case ADJUST_MODE.FIXED_H:
				cam.orthographicSize = originalOrthoSize;
				break;
			case ADJUST_MODE.FIXED_MINIMUM:
				// Only screens narrower than the reference shrink the size to keep the width;
				// wider screens keep the reference height, so the whole reference area stays in
				// view.
				if (currentAspectRatio < originalAspectRatio) {
					cam.orthographicSize = originalOrthoSize / (currentAspectRatio / originalAspectRatio);
				}else{
					cam.orthographicSize = originalOrthoSize; 	
				}
				break;
			}
		}else{
			switch(adjustMode) {
			case ADJUST_MODE.FIXED_W:
				// Finds the vertical FOV that keeps the reference horizontal FOV at the current
				// aspect, converted back to degrees.
				cam.fov = 2*Mathf.Atan(Mathf.Tan(originalFovH/2)/currentAspectRatio)*Mathf.Rad2Deg;
				break;
			case ADJUST_MODE.FIXED_H:
				cam.fov = originalFovV;
				break;
			case ADJUST_MODE.FIXED_MINIMUM:
				if (currentAspectRatio < originalAspectRatio) {
					cam.fov = 2*Mathf.Atan(Mathf.Tan(originalFovH/2)/currentAspectRatio)*Mathf.Rad2Deg;
				}else {
					cam.fov = originalFovV; 	
				}
				break;
			}
		}

	}
	
	//Devuelve el tamaño de caja que debe llevar la cámara
	public float GetOriginalOrtographicSize() {
		return originalOrthoSize;
	}
	

	void OnDrawGizmos() {
		Vector3 g = new Vector3(originalW, originalH, 1000);
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position + new Vector3(0, 0, g.z / 2), g);
	}
	
	private float originalOrthoSize;
	
}
