/*
 * Sets up one world tile on the world selection screen. Start names it after its world number,
 * shows its title and star count, and picks UnlockWorld or LockWorld from the saved unlock state
 * or unlockAllLevels. A premium world also needs the game purchased, or enough stars in worlds 1
 * and 2 together with the postedOnfacebook flag. An open tile loads the scene named after the
 * object when touched; a premium tile that stays closed can instead open unlockWorldPopUp.
 */
using UnityEngine;

public class WorldInfo : MonoBehaviour
{
	public int worldNumber;
	public BravoText worldName;
	public BravoText worldNumberText;
	public BravoText currentStars;
	public GameObject clouds;
	public GameObject smallWave;
	public MeshButton[] worldButton;
	
	public bool isPremium;
	public GameObject premiumLockObject;
	public ParticleSystem newWorldUnlocked;
	public UnlockWorldPopUp unlockWorldPopUp;
	
	private int starsCount;
	private int maxStars;
	private int levelsOnThisWorld = 1;
	
	// Use this for initialization
	void Start ()
	{
		
		if (worldNumber == 0)
			Debug.LogError("You have forgotten to add the corret world number to:" + gameObject.name + "  Remember 0 IS NOT A WORLD NUMBER");
		
		// HandleWorldButtononTouch loads this name as a scene, for example "LevelSelectionWorld2".
		gameObject.name = "LevelSelectionWorld" + worldNumber;
		worldName.SetKey(Blackboard.Instance.levelsDefinition[worldNumber - 1].worldName);
		worldNumberText.SetText(worldNumber);
		levelsOnThisWorld = Blackboard.Instance.levelsDefinition[worldNumber - 1].numberOfLevelsInThisWorld;
		
		if (Blackboard.Instance.unlockAllLevels)
		{
			UnlockWorld();
		}
		else
		{
			if (!Blackboard.Instance.saveData.IsWorldUnlocked(worldNumber))
			{
				LockWorld();
			}
			else
			{
				UnlockWorld();
			}
		}
	}
	
	void HandleWorldButtononTouch (InputManager.TouchCollision _collisionInfo)
	{
		SceneLoader.LoadScene(gameObject.name, false);
	}
	
	void UnlockWorldEvent (InputManager.TouchCollision _collisionInfo)
	{
		unlockWorldPopUp.Open();
	}
	public void UnlockWorld ()
	{
		// The star threshold counts only worlds 1 and 2, whatever this world's own number.
		bool postedHelmets = (Blackboard.Instance.saveData.GetCurrentStarsInWorld(1) + Blackboard.Instance.saveData.GetCurrentStarsInWorld(2)) >= Blackboard.Instance.helmetsTuUnlockWorld;
		bool postedOnFacebook = Blackboard.Instance.saveData.postedOnfacebook;
		bool unlockWorld =  Blackboard.Instance.saveData.gamePurchased ||  (postedHelmets && postedOnFacebook);
		
		// Non-premium worlds always open here; premium worlds need unlockWorld or unlockAllLevels.
		if ((isPremium && unlockWorld)  || Blackboard.Instance.unlockAllLevels || !isPremium)
		{
			ConfigureStars();
			
			RetireClouds();
			
			if (smallWave != null)
				smallWave.animation.Play();
			
			foreach (MeshButton button in worldButton)
			{
				button.onTouch += HandleWorldButtononTouch;
			}
			transform.FindChild("Locked").gameObject.SetActive(false);
			
			// Moves the tile 30 units up and back over 2 seconds each way, looping.
			iTween.MoveTo(gameObject, iTween.Hash("position", transform.position + Vector3.up * 30, "time", 2f, "easetype", iTween.EaseType.easeInOutSine, "looptype" , iTween.LoopType.pingPong));
		}
		// This runs after the block above, so a premium world opened only by unlockAllLevels, with
		// no purchase, gets the pop-up handler as well as the scene handler.
		if (isPremium && unlockWorld)
		{
			premiumLockObject.SetActive(false);
		}
		else if (isPremium && !Blackboard.Instance.saveData.gamePurchased)
		{
			foreach (MeshButton button in worldButton)
			{
				button.onTouch += UnlockWorldEvent;
			}
		}
	}
	
	public void LockWorld ()
	{
		bool postedHelmets = (Blackboard.Instance.saveData.GetCurrentStarsInWorld(1) + Blackboard.Instance.saveData.GetCurrentStarsInWorld(2)) >= Blackboard.Instance.helmetsTuUnlockWorld;
		bool postedOnFacebook = Blackboard.Instance.saveData.postedOnfacebook;

		bool unlockWorld = Blackboard.Instance.saveData.gamePurchased || (postedHelmets && postedOnFacebook);
		
		if (isPremium && unlockWorld)
		{
			premiumLockObject.SetActive(false);
		}
		// The buttons get the pop-up handler only for a premium world that is still closed and has
		// a pop-up assigned; in every other case this tile's collider is turned off.
		if (isPremium && unlockWorldPopUp != null && !unlockWorld)
		{
			foreach (MeshButton button in worldButton)
			{
				button.onTouch += UnlockWorldEvent;
			}
		}
		else
		{
			collider.enabled = false;
		}
	}
	
	private void ConfigureStars ()
	{
		starsCount = Blackboard.Instance.saveData.GetCurrentStarsInWorld(worldNumber);
		// 15 stars in a 10-level world shows "15/30".
		currentStars.SetText(starsCount.ToString() + "/" + (levelsOnThisWorld*3).ToString());
	}
	
	private void RetireClouds ()
	{
		for (int i = 0; i < clouds.transform.GetChildCount(); i++)
		{
			// The integer Random.Range leaves out its upper bound, so this is 0 or 1. Each cloud
			// goes 150 units right or left with equal odds, starts after 0.2 to 0.4 seconds and
			// takes 5.5 seconds.
			int _random = Random.Range(0, 2);
			Vector3 moveTo = Vector3.zero;
			if (_random == 1)
			{
				moveTo = Vector3.right * 150;
			}
			else
			{
				moveTo = Vector3.left * 150;
			}
			float delay = Random.Range(0.2f, 0.4f);
			GameObject cloud = clouds.transform.GetChild(i).gameObject;
			iTween.MoveTo(cloud, iTween.Hash("position", cloud.transform.localPosition + moveTo, "islocal", true, "time", 5.5f, "delay", delay));
			cloud.animation.Play();
		}
	}
	
	public void NewLevelUnlocked ()
	{
		newWorldUnlocked.gameObject.SetActive(true);
	}
}
