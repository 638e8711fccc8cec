/*
 * Slows the object's default animation clip to 3% speed, and each frame moves the light sphere's
 * noise texture offset along a sine of time.
 */
using UnityEngine;

public class OvniFinalBoss : MonoBehaviour {

	public GameObject lightSphere;

	private Renderer lightSphereRenderer;
	// Use this for initialization
	void Awake () {
		if(animation[animation.clip.name]!=null) {
		animation[animation.clip.name].speed *= .03f;
		}

		lightSphereRenderer = lightSphere.renderer;

	}
	
	// Update is called once per frame
	void Update () {
		lightSphereRenderer.material.SetTextureOffset("_NoiseTex", new Vector2(Mathf.Sin(Time.time),Mathf.Sin(Time.time)));
	}
}
