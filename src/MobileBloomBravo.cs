/*
 * Applies a bloom effect to the camera image with four passes of one material: it shrinks the
 * image to quarter size, blurs it twice, then blends the blurred result over the source. The
 * material is built from bloomShader when the component is enabled and destroyed when it is
 * disabled.
 */
using UnityEngine;

[AddComponentMenu("BravoAssetsFX/Mobile Bloom")]
public class MobileBloomBravo : MonoBehaviour
{
	
	public Shader bloomShader;
	public Material materialBloom;
    public float intensity = 0.5f;

	RenderTextureFormat rtFormat = RenderTextureFormat.Default;
	
	/// <summary>
	/// A material already assigned in the inspector is kept; one is built from bloomShader only
	/// when the field is empty.
	/// </summary>
	void OnEnable ()
	{
		if (materialBloom == null)
		{
			materialBloom = new Material (bloomShader);
		}
	}
	
	void OnDisable ()
	{
		
		// Destroys whichever material is held, including one assigned in the inspector; clearing
		// the field lets the next OnEnable rebuild it from bloomShader.
		if (materialBloom)
		{
			DestroyImmediate (materialBloom);
			materialBloom = null;
		}
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		
		// Integer division: a 1023x767 source gives 255x191 temporaries with no depth buffer.
		RenderTexture rt4 = RenderTexture.GetTemporary (source.width/4, source.height/4, 0, rtFormat);
		RenderTexture rt42 = RenderTexture.GetTemporary (source.width/4, source.height/4, 0, rtFormat);

		// Only the w component carries a value: intensity 0.5 gives 0.5 and intensity 0.8 gives
		// 0.2.
		materialBloom.SetVector ("_Parameter", new Vector4 (0.0f, 0.0f, 0.0f,  (1.0f - intensity)));
		// prepare & downsample
		Graphics.Blit (source, rt4, materialBloom, 1);
		// blur it
		Graphics.Blit (rt4, rt42, materialBloom, 2);
		// The second blur pass writes back into rt4, so rt4 holds the final blurred image that is
		// bound as _Bloom below.
		Graphics.Blit (rt42, rt4, materialBloom, 3);

		
		materialBloom.SetTexture ("_Bloom", rt4);
		Graphics.Blit (source, destination, materialBloom, 0);

		RenderTexture.ReleaseTemporary (rt4);
		RenderTexture.ReleaseTemporary (rt42);
	}	
}
