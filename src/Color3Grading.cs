/*
 * A camera image effect: each rendered frame is copied through a material built from
 * gradingShader, which is made when the component is enabled and destroyed when it is disabled.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
[RequireComponent (typeof(Camera))]
[AddComponentMenu ("Image Effects/Color 3 Grading")]
public class Color3Grading : MonoBehaviour {

	public Shader gradingShader;
	private Material gradingMaterial;
	
	void OnEnable() {
		if (gradingMaterial == null) {
			gradingMaterial = new Material(gradingShader);
		}
	}
	
	void OnDisable() {
		if (gradingMaterial) {
			DestroyImmediate(gradingMaterial);
			gradingMaterial = null;
		}
	}
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit (source, destination, gradingMaterial);
	}
}
