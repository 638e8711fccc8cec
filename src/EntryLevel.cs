/*
 * Shows the level intro panel: it slides up into view, fills in the world, level and best score,
 * and sets three helmet toggles from the saved star state. Close slides it down and deactivates it
 * after a second.
 */
using UnityEngine;
using System.Collections;

public class EntryLevel : MonoBehaviour 
{
	public BravoText worldName;
	public BravoText levelName;
	public BravoText bestScore;	
	//Level Data
	public ToggleSpriteButton helmet1;
	public ToggleSpriteButton helmet2;
	public ToggleSpriteButton helmet3;
	public GameObject bailOutIcon;

	public void Open()
	{
		BravoTransformMethods.BravoSetActiveRecursively(gameObject, true);
		iTween.MoveFrom(gameObject, iTween.Hash(
			"position", transform.position + Vector3.down * 500,
		    "time", 1.0f, 
		    "delay", 0.3f));

		worldName.SetKey(Blackboard.Instance.currentWorld);
		levelName.SetText(SaveData.GetRelativeLevelNumber(Blackboard.Instance.currentWorld, Application.loadedLevelName));
		if(GameMode.GetInstance().modeType != GameMode.ModeType.BAIL_OUT)
		{
			bailOutIcon.gameObject.SetActive(false);
		}	
		if(Blackboard.Instance.saveData.levelsData.ContainsKey(Application.loadedLevelName) == true)
		{
			LevelData data = Blackboard.Instance.saveData.levelsData[Application.loadedLevelName];

			int score = data.mainScore;
			// A saved score of zero counts as having no previous score.
			if( score > 0)
			{
				bestScore.SetText(score);
				// All helmets start in state 1. Each earned star switches one to state 0. For
				// example, TwoStars clears helmets 1 and 2.
				helmet1.SetState(1);
				helmet2.SetState(1);
				helmet3.SetState(1);


				if(data.state == LevelData.LEVEL_STATE.OneStar)
				{
					helmet1.SetState(0);
				}
				if(data.state == LevelData.LEVEL_STATE.TwoStars)
				{
					helmet1.SetState(0);
					helmet2.SetState(0);
				}
				if(data.state == LevelData.LEVEL_STATE.ThreeStars)
				{
					helmet1.SetState(0);
					helmet2.SetState(0);
					helmet3.SetState(0);
				}
			}
			else
			{
				DisablePreviousScore();
			}
		}

		else
		{
			DisablePreviousScore();
		}
	}
	public void Close()
	{
		if(gameObject.activeSelf == true)
		{
			// Cancels any unfinished slide-in from Open before sliding down.
			iTween.Stop(gameObject);
			iTween.MoveTo(gameObject, transform.position + Vector3.down * 300, 1.5f);
			// The object is deactivated after 1 s, so the 1.5 s slide never finishes.
			StartCoroutine(CloseCoroutine(1.0f));
		 }
	}
	
	private IEnumerator CloseCoroutine(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		gameObject.SetActive(false);
	}
	
	public void DisablePreviousScore()
	{
		bestScore.SetText(0);
		helmet1.SetState(1);
		helmet2.SetState(1);
		helmet3.SetState(1);
	}
	
}
