/*
 * Shows splash sprites over the main menu the first time this runs in the process. On a first
 * execution it skips the menu and loads Level1 after two seconds. Otherwise it loads MainMenu
 * additively and plays splash2's animation. On later loads both splashes are hidden.
 */
using UnityEngine;

public class SplashMainMenu : MonoBehaviour {
	public exSprite splash1;
	public exSprite splash2;
	/// <summary>
	/// Static, so once cleared it stays false across scene reloads for the rest of the process.
	/// </summary>
	static bool firtsTime = true;
	
	// Use this for initialization
	void Awake () {
		if (!Blackboard.Instance.firstExecution)
		{
			Application.LoadLevelAdditive("MainMenu");
		}
	}
	
	void Start ()
	{
		if (firtsTime)
		{
			if (!Blackboard.Instance.firstExecution)
			{
				splash2.animation.Play();
			}
			else
			{
				Invoke("LoadLevel1", 2);
			}
			firtsTime = false;
		}
		else
		{
			splash1.gameObject.SetActive(false);
			splash2.gameObject.SetActive(false);
		}
	}
	
	void Update ()
	{
		// Meshes of active splashes are rebuilt every frame so their animated changes show.
		if (splash1.gameObject.activeSelf)
			splash1.ForceUpdateMesh(splash1.meshFilter.mesh);
		
		if (splash2.gameObject.activeSelf)
			splash2.ForceUpdateMesh(splash2.meshFilter.mesh);
	}
	
	void LoadLevel1 ()
	{
		// The current world is set to the first world before Level1 loads.
		Blackboard.Instance.currentWorld = Blackboard.Instance.levelsDefinition[0].worldName;
		Application.LoadLevel("Level1");
		Blackboard.Instance.firstExecution = false;
	}
}
