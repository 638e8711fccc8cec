/*
 * Passes each rendered camera frame through a material made from vignetteShader, with no
 * parameters set from script. The material is built in OnEnable and released with DestroyImmediate
 * in OnDisable, so OnRenderImage relies on that order.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
[RequireComponent (typeof(Camera))]
[AddComponentMenu ("Image Effects/Contrast And Vignetting")]
public class VignettingPostProcess : MonoBehaviour {

	public Shader vignetteShader;
	private Material vignetteMaterial;
	private RenderTexture halfRezColor;
	
	void OnEnable() {
		if (vignetteMaterial == null) {
			vignetteMaterial = new Material(vignetteShader);
		}
	}
	
	void OnDisable() {
		if (vignetteMaterial) {
			DestroyImmediate(vignetteMaterial);
			vignetteMaterial = null;
		}
	}
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
        Graphics.Blit (source, destination, vignetteMaterial);
    }
}
