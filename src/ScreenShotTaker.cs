/*
 * Pressing the 1 key captures the screen once rendering has finished and writes it as a numbered
 * PNG in the folder above the data folder.
 */
using UnityEngine;
using System.Collections;


public class ScreenShotTaker : MonoBehaviour
{
	public int resolutionMultiplier = 1;
	
	private int count;
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			StartCoroutine (ScreenshotEncode());
			print ("ScreenShot Taken!");
		}
		
	}
	
	IEnumerator ScreenshotEncode() 
	{
		// wait for graphics to render
		yield return new WaitForEndOfFrame();


		Texture2D texture = new Texture2D(Screen.width*resolutionMultiplier,Screen.height*resolutionMultiplier, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0,0,Screen.width*resolutionMultiplier,Screen.height*resolutionMultiplier),0,0);
		texture.Apply();
		// Waits one frame between reading the pixels and encoding them.
		yield return 0;
		
		
		byte[] bytes = texture.EncodeToPNG();
		// count starts at 0 on each run, so files go testscreen-0.png, testscreen-1.png and so on,
		// and files from earlier runs are overwritten.
		System.IO.File.WriteAllBytes(Application.dataPath + "/../testscreen-" + count + ".png", bytes );
		
		count++;
		
		DestroyObject(texture);
	}
}
