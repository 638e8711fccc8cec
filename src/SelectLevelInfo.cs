/*
 * Sets up one level tile. It names the tile after its overall level number, shows the number
 * within its world, and reads the saved state to show stars or a lock. A playable tile registers
 * with SelectLevel. When the selector has a clipping set, every exPlane child is added to it.
 */
using UnityEngine;

public class SelectLevelInfo : MonoBehaviour
{
	public GameObject goldBackground;
	public GameObject lockedObject;
	public ToggleSpriteButton[] starsButton;
	public exSpriteFont levelNumber;
	
	private SelectLevel selectLevel;
	
	public virtual void SetConfiguration (int _myLevelNumeber, int _world, SelectLevel _selectLevel)
	{
		selectLevel = _selectLevel;
		name = "Level" + _myLevelNumeber;
		levelNumber.text = SaveData.GetRelativeLevelNumber(Blackboard.Instance.levelsDefinition[_world - 1].worldName, "Level" + _myLevelNumeber).ToString();
		levelNumber.ForceUpdateMesh(levelNumber.meshFilter.mesh);
		
		goldBackground.gameObject.SetActive(false);
		
		// A level with no saved entry, or in the Locked state, is passed -1 and shown locked
		// unless all levels are unlocked.
		if (Blackboard.Instance.saveData.levelsData.ContainsKey("Level" + _myLevelNumeber))
		{
			switch (Blackboard.Instance.saveData.levelsData["Level" + _myLevelNumeber].state)
			{
			case LevelData.LEVEL_STATE.Locked:
				ConfigureStars(-1);
				break;
			case LevelData.LEVEL_STATE.OneStar:
				ConfigureStars(1);
				break;
			case LevelData.LEVEL_STATE.TwoStars:
				ConfigureStars(2);
				break;
			case LevelData.LEVEL_STATE.ThreeStars:
				// The gold background shows only for three stars; it is hidden above for every
				// other case.
				goldBackground.gameObject.SetActive(true);
				ConfigureStars(3);
				break;
			case LevelData.LEVEL_STATE.NoStar:
				ConfigureStars(0);
				break;
			default:
				ConfigureStars(-1);
				break;
			}
		}
		else
		{
			ConfigureStars(-1);
		}
		
		if (_selectLevel.clipping != null)
		{
			exPlane[] planes = GetComponentsInChildren<exPlane>();
		
			foreach (exPlane plane in planes) 
			{
				if(plane != null)
				{
					_selectLevel.clipping.AddPlane(plane);
				}
			}
		}
	}
	
	void ConfigureStars (int _numberOfStars)
	{
		// A tile is playable when its state gave 0 or more stars, or when unlockAllLevels is set;
		// in that case a locked level gets -1 and every star is set to state 0.
		if (_numberOfStars >= 0 || Blackboard.Instance.unlockAllLevels)
		{
			if (starsButton != null)
			{
				for (int i = 0; i < starsButton.Length; i++)
				{
					if (starsButton[i] != null)
					{
						// The first _numberOfStars stars get state 1: two stars on a row of three
						// gives 1, 1, 0.
						if (i < _numberOfStars)
						{
							starsButton[i].SetState(1);
						}
						else
						{
							starsButton[i].SetState(0);
						}
					}
				}	
				
			}
			lockedObject.SetActive(false);
			collider.enabled = true;
			// selectLevel must already be set here, which SetConfiguration does on its first line.
			selectLevel.RegisterButton(GetComponent<MeshButton>());
		}
		else
		{
			foreach (ToggleSpriteButton stars in starsButton)
			{
				stars.gameObject.SetActive(false);
			}
			lockedObject.SetActive(true);
			collider.enabled = false;
		}
	}
}
