/*
 * Draws a straight beam of length rayLenght from a child transform along its forward axis every
 * frame, and scrolls the material's noise texture to animate it. Toggle stops both the redraw and
 * the rendering, and an optional clip plays on the object's animation at start.
 */
using UnityEngine;

public class GodzillaRay : MonoBehaviour {

	public Transform lineRendererTransform;

	public AnimationClip animToPlay;

	private LineRenderer lineRenderer;
	public float rayLenght;

	private Material rayMaterial;

	private bool rayEnabled = true;

	void Start () {
		lineRenderer = lineRendererTransform.GetComponent<LineRenderer>();	
		rayMaterial = lineRenderer.material;


		if(animToPlay != null) {
			animation.clip = animToPlay;
			animation.Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(rayEnabled) {
			lineRenderer.SetPosition(0, lineRendererTransform.position);
			lineRenderer.SetPosition(1, lineRendererTransform.position + lineRendererTransform.forward*rayLenght);
		
			rayMaterial.SetTextureOffset("_NoiseTex", new Vector2(-Time.time,0));
		}
	}

	public void Toggle(bool _option) {
		rayEnabled = _option;
		lineRenderer.enabled = _option;
	}
}
