/*
 * Plays a lightning strike as a coroutine. It flashes the HUD overlay and tints the skybox white,
 * then for each beam in turn it activates the beam, plays a random thunder clip and reveals the
 * beam's children one every 0.06 seconds. After that the tint taken in Awake comes back, and the
 * children and beams are hidden again in the same order with the same delay.
 */
using UnityEngine;
using System.Collections;

public class Thunder : MonoBehaviour {

	public GameObject[] beams;
	public AudioClip[] thunderClips;
	public GameObject hudThunder;
	
	private Color originalSkyboxColor;
	
	public void Awake()	{
		// Captured once, so the tint restored after a strike is the one the skybox had when this
		// component woke.
		originalSkyboxColor = RenderSettings.skybox.GetColor("_Tint");
	}
	
	public void launchThunder() {
		StartCoroutine(launchThunderCoroutine());
	}
	
	private IEnumerator launchThunderCoroutine() {
		
		float time = 0.06f;
		
		iTween.FadeTo(hudThunder, iTween.Hash("alpha", 0.5f, "time", 0.2f));
		// Delayed 0.2 s, so the fade out starts just as the 0.2 s fade in ends.
		iTween.FadeTo(hudThunder, iTween.Hash("alpha", 0f, "time", 0.2f, "delay", 0.2f));
		
		for(int i =0; i < beams.Length; i++)
		{
			beams[i].SetActive(true);
			RenderSettings.skybox.SetColor("_Tint", Color.white);
			
			if(thunderClips.Length > 0)
				SoundManager.Instance.Play2DSound(thunderClips[Random.Range(0, thunderClips.Length)]);
			

			
			// A beam with 5 children takes 5 × 0.06 = 0.3 s to show all of them.
			var j = 0;
			while(j < beams[i].transform.GetChildCount())
			{
				yield return new WaitForSeconds(time);
				beams[i].transform.GetChild(j).gameObject.SetActive(true);
				j ++;
			}
		}
		
		RenderSettings.skybox.SetColor("_Tint", originalSkyboxColor);
		
		// Siguiente paso
		for(int i =0; i < beams.Length; i++){
			var j = 0;
			while(j < beams[i].transform.GetChildCount())
			{
				yield return new WaitForSeconds(time);
				beams[i].transform.GetChild(j).gameObject.SetActive(false);
				j ++;
			}
			
			yield return new WaitForSeconds(time);
			beams[i].SetActive(false);
			
		}		
		
	}
}
