/*
 * Camera effect that blurs a half-resolution copy of the frame, then combines it with the full
 * frame in a vignette shader that also applies a fish-eye distortion. Shockwave spikes the
 * distortion strength. Each rendered frame then eases it back toward the strengthX/strengthY
 * values captured in OnEnable.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
[RequireComponent (typeof(Camera))]
[AddComponentMenu ("Image Effects/Mobile/Mobile Vignetting")]
public class MobileVignetting : MonoBehaviour {
	public float intensity = 0.375f;
	public float blur = 0.1f;
	public float blurSpread = 1.5f;
	public float contrast = 1f;
	public float strengthX = 0.2f;
	public float strengthY = 0.2f;
    private Vector2 intialFishEyeStrength;
    private Vector2 fishEyeStrength;

	public Shader vignetteShader;
	private Material vignetteMaterial;
	
	public Shader separableBlurShader;
	private Material separableBlurMaterial;
	private RenderTexture halfRezColor;
	
	void OnEnable() {
		if (halfRezColor == null) {
			// Sized from the screen at enable time, so a later resolution change keeps the old
			// size until the component is re-enabled.
			halfRezColor = new RenderTexture(Screen.width / 2, Screen.height / 2, 0);
		}
		if (vignetteMaterial == null) {
			vignetteMaterial = new Material(vignetteShader);
		}
		if (separableBlurMaterial == null) {
			separableBlurMaterial = new Material(separableBlurShader);
		}

        fishEyeStrength = new Vector2(strengthX, strengthY);
        // Remembered as the resting strength that OnRenderImage eases back to after a Shockwave.
        intialFishEyeStrength = fishEyeStrength;
	}
	
	void OnDisable() {
		if (halfRezColor) {
			DestroyImmediate(halfRezColor);
			halfRezColor = null;
		}
		if (vignetteMaterial) {
			DestroyImmediate(vignetteMaterial);
			vignetteMaterial = null;
		}
		if (separableBlurMaterial) {
			DestroyImmediate(separableBlurMaterial);
			separableBlurMaterial = null;
		}
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination)
    {
        // Moves a fraction deltaTime*5 of the remaining gap each frame. At 60 fps that is about
        // 0.083, so a shockwave value of 100 drops to about 91.7 after one frame when resting at
        // 0.2.
        fishEyeStrength = Vector3.Lerp(fishEyeStrength, intialFishEyeStrength, Time.deltaTime * 5);
        float widthOverHeight = 1f * source.width / (1f * source.height);
        float oneOverBaseSize = 1f / 512f;
        // Horizontal blur step in UV units, scaled down by aspect ratio: with blurSpread 1.5 and a
        // 16:9 frame, 1.5/512/1.778 is about 0.00165.
        separableBlurMaterial.SetVector ("offsets", new Vector4 (blurSpread * oneOverBaseSize / widthOverHeight, 0f, 0f, 0f));

        Graphics.Blit(source, halfRezColor, separableBlurMaterial);


        vignetteMaterial.SetVector("_FishEyeIntensity", new Vector2(fishEyeStrength.x * widthOverHeight * oneOverBaseSize, fishEyeStrength.y * oneOverBaseSize));
		vignetteMaterial.SetFloat ("_Contrast", contrast);	
		vignetteMaterial.SetFloat ("_Intensity", intensity);	
		vignetteMaterial.SetFloat ("_Blur", blur);	
		vignetteMaterial.SetTexture ("_VignetteTex", halfRezColor);	
		Graphics.Blit (source, destination, vignetteMaterial);
    }

    public void Shockwave()
    {
        fishEyeStrength = new Vector2(100, 100);
    }
}
