/*
 * Drives the end-of-level results panel, which stays hidden until one of two Open overloads is
 * called. The failure overload runs FailedAnimation; the success overload runs OpenAnimation,
 * which hands off to ScoreActionsAnimation to count up each score item, pop stars as thresholds
 * are crossed, then play the record or global-score reveal. Button handlers are wired only while
 * enabled, and the shop check runs at most once per panel: either after the score count-up or when
 * Next is pressed. A static counter shared across instances spaces out how often the shop actually
 * appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameOver : MonoBehaviour
{
public BravoText worldName;
public BravoText levelName;
public ScoreAction scoreAction;
public BravoText totalScore;
public BravoText globalScore;
public GameObject failed;
public GameObject helmets;
public GameObject star1;
public GameObject star2;
public GameObject star3;
public GameObject highScore;
public GameObject levelUnlocked;
public SpriteButton selectLevel;
public SpriteButton retryButton;
public SpriteButton nextButton;
public exSpriteBorder background;
public GameObject area1;
public GameObject area2;
public GameObject worldNameLevelName;
public GameObject upperFlag;
public GameObject lowerFlag;
public GameObject gameOverCircle;
public GameObject facebookParent;
public GameObject facebookLogin;
public GameObject facebookLeaderboard;
public GameObject facebookPostScores;
public GameObject globalScoreObj;
public GameObject highScoreObj;
public GameObject totalScoreObj;
public GameObject buttons;
public AudioClip starAppearSound;
public AudioClip levelUnlockedSound;
public AudioClip highScoreSound;
public AudioClip gameOverSound;
public AudioClip pointAddedSound;
public AudioClip winJingle;
public AudioClip lostJingle;
public DareDevilSHop dareDevilShop;

private bool newRecord = false;
private bool nextLevelUnlocked = false;
private bool shopOpened = false;
/// <summary>
/// Static, so the countdown survives scene reloads and new panel instances; zero means the next
/// eligible check opens the shop and reloads the counter.
/// </summary>
private static int openShopCounter = 0;
/// <summary>
/// Set only by the failure path, so pressing Next after a failure never triggers the shop check.
/// </summary>
private bool gameOver = false;

void Awake()
{
	// The panel starts hidden; callers reveal it through Open.
	gameObject.SetActive(false);
}

void OnEnable()
{
	// Handlers are added here and removed in OnDisable, so repeated enable/disable cycles never
	// stack duplicate subscriptions.
	selectLevel.onTouchUp += HandleSelectLevelonTouchUp;
	retryButton.onTouchUp += HandleRetryButtononTouchUp;
	nextButton.onTouchUp += HandleNextButtononTouchUp;
}

void OnDisable()
{
	selectLevel.onTouchUp -= HandleSelectLevelonTouchUp;
	retryButton.onTouchUp -= HandleRetryButtononTouchUp;
	nextButton.onTouchUp -= HandleNextButtononTouchUp;
}
	
	public void Open(bool _failed)
	{
		gameOver = true;
		
		// The coroutine runs on GameMode's MonoBehaviour rather than this one, which Awake leaves
		// inactive.
		GameMode.GetInstance().StartCoroutine(FailedAnimation());
	}

	IEnumerator FailedAnimation()
	{
		background.gameObject.SetActive(false);
		facebookLeaderboard.SetActive(false);
		facebookLogin.SetActive(false);

		BravoTransformMethods.BravoSetActiveRecursively(upperFlag, true);
		// MoveFrom starts the flag 1500 units to the left and slides it back to its placed
		// position; the lower flag mirrors this from the right.
		iTween.MoveFrom(upperFlag, upperFlag.transform.position + Vector3.left * 1500f, 0.6f);

		yield return new WaitForSeconds(0.3f);

		BravoTransformMethods.BravoSetActiveRecursively(lowerFlag, true);
		iTween.MoveFrom(lowerFlag, lowerFlag.transform.position + Vector3.right * 1500f, 0.6f);

		yield return new WaitForSeconds(0.3f);

		GameMode.GetInstance().hud.ToggleVisualPoints(false);

		gameOverCircle.SetActive(true);

		BravoTransformMethods.BravoSetActiveRecursively(failed, true);
		// Shrinks the circle from ten times its size to normal.
		iTween.ScaleFrom(gameOverCircle, Vector3.one * 10f, 4.545f);
		SoundManager.Instance.Play2DSound(gameOverSound);

		iTween.ScaleFrom(failed, iTween.Hash("scale", Vector3.one * 0.01f, "time", 1f, "easetype", iTween.EaseType.easeOutBounce));
		
		yield return new WaitForSeconds(0.5f);

		retryButton.transform.parent.gameObject.SetActive(true);

		string nextLevel = SaveData.GetNextLevel(Application.loadedLevelName);
		nextButton.gameObject.SetActive(true);

		// Reduces to "next level has no save entry or is locked".
		if (!Blackboard.Instance.saveData.levelsData.ContainsKey(nextLevel) || 
		    (Blackboard.Instance.saveData.levelsData.ContainsKey(nextLevel) && Blackboard.Instance.saveData.levelsData[nextLevel].state == LevelData.LEVEL_STATE.Locked))
		{
			// When the returned count is nonzero, the Next button loses its collider, turns gray
			// and its child label shows that count; when it is zero, the label is hidden and the
			// button keeps its normal state.
			int retriesLeft = GameMode.GetInstance().CanSkipLevel();
			
			if (retriesLeft != 0)
			{
				nextButton.collider.enabled = false;
				nextButton.GetComponent<exSprite>().color = Color.gray;
				nextButton.transform.GetChild(0).GetComponent<BravoTextEx2D>().SetText(retriesLeft);
			}
			else
			{
				nextButton.transform.GetChild(0).gameObject.SetActive(false);
			}
		}
		else
		{
			nextButton.transform.GetChild(0).gameObject.SetActive(false);
		}
		
		iTween.MoveFrom(retryButton.transform.parent.gameObject, retryButton.transform.parent.position + Vector3.down * 600f, 0.6f);
	}

	public void Open(Dictionary<ScorePoint.PointTypes, ScorePoint> _scorePoints, LevelInfo _levelInfo, LevelData _levelData, string _levelName, bool _newRecord, bool _nextLevelUnlocked)
	{			
		newRecord = _newRecord;
		nextLevelUnlocked = _nextLevelUnlocked;

		GameMode.GetInstance().StartCoroutine(OpenAnimation(_scorePoints, _levelInfo, _levelData, _levelName));
	}

	IEnumerator OpenAnimation(Dictionary<ScorePoint.PointTypes, ScorePoint> _scorePoints, LevelInfo _levelInfo, LevelData _levelData, string _levelName)
	{
		BravoTransformMethods.BravoSetActiveRecursively(background.gameObject, true);

		// Starting from zero x-scale makes the background grow horizontally while keeping its
		// height.
		iTween.ScaleFrom(background.gameObject, new Vector3(0f, background.transform.localScale.y, background.transform.localScale.z), 0.5f);

		yield return new WaitForSeconds(0.3f);

		BravoTransformMethods.BravoSetActiveRecursively(upperFlag, true);
		iTween.MoveFrom(upperFlag, upperFlag.transform.position + Vector3.left * 1500f, 0.3f);

		yield return new WaitForSeconds(0.15f);

		BravoTransformMethods.BravoSetActiveRecursively(lowerFlag, true);
		iTween.MoveFrom(lowerFlag, lowerFlag.transform.position + Vector3.right * 1500f, 0.3f);

		yield return new WaitForSeconds(0.15f);
		
		GameMode.GetInstance().hud.ToggleVisualPoints(false);
		SoundManager.Instance.Play2DSound(winJingle);

		BravoTransformMethods.BravoSetActiveRecursively(facebookParent, true);
		area2.SetActive(true);
		globalScoreObj.SetActive(false);
		highScoreObj.SetActive(false);
		BravoTransformMethods.BravoSetActiveRecursively(totalScoreObj.gameObject, true);
		iTween.MoveFrom(area2, area2.transform.position + Vector3.up * 400f, 0.6f);

		yield return new WaitForSeconds(0.4f);

		area1.SetActive(true);
		// The ScoreAction here is only a template; clones of it are made per score item, so the
		// original stays hidden.
		scoreAction.gameObject.SetActive(false);
		iTween.MoveFrom(area1, area1.transform.position + Vector3.up * 400f, 0.6f);

		yield return new WaitForSeconds(0.4f);

		helmets.SetActive(true);
		helmets.transform.FindChild("OnHelmets").gameObject.SetActive(true);
		star1.SetActive(false);
		star2.SetActive(false);
		star3.SetActive(false);
		iTween.MoveFrom(helmets, helmets.transform.position + Vector3.up * 300f, 0.6f);

		yield return new WaitForSeconds(0.2f);

		BravoTransformMethods.BravoSetActiveRecursively(worldNameLevelName.gameObject, true);
		worldName.SetKey(Blackboard.Instance.currentWorld);
		levelName.SetText(SaveData.GetRelativeLevelNumber(Blackboard.Instance.currentWorld, _levelName));
		iTween.MoveFrom(worldNameLevelName, worldNameLevelName.transform.position + Vector3.up * 300f, 0.3f);

		BravoTransformMethods.BravoSetActiveRecursively(buttons, true);
		// The skip-count label is only meaningful on the failure screen.
		nextButton.transform.GetChild(0).gameObject.SetActive(false);
		iTween.MoveFrom(buttons, buttons.transform.position + Vector3.down * 400f, 0.4f);

		yield return new WaitForSeconds(0.4f);
		
		// Resets the total so the count-up starts from zero.
		totalScore.SetText("" + 0);

		StartCoroutine(ScoreActionsAnimation(_scorePoints, _levelInfo));
	}

	IEnumerator ScoreActionsAnimation(Dictionary<ScorePoint.PointTypes, ScorePoint> _scorePoints, LevelInfo _levelInfo)
	{
		int accumulatedScore = 0;
		int count = 0;

		foreach (KeyValuePair<ScorePoint.PointTypes, ScorePoint> scorePoint in _scorePoints)
		{
			// Each score item gets its own clone of the template, spawned at the template's
			// position.
			ScoreAction copiedAction = Instantiate(scoreAction, scoreAction.transform.position, scoreAction.transform.rotation) as ScoreAction;
			BravoTransformMethods.BravoSetActiveRecursively(copiedAction.gameObject, true);

			foreach (exPlane plane in copiedAction.GetComponentsInChildren<exPlane>())
			{
				// Registering every plane with area1's clipping keeps the clone masked to that
				// area while it slides in and out.
				area1.GetComponent<exClipping>().AddPlane(plane);
			}

			copiedAction.InitializeScoreAction(scorePoint.Value.GetScoreType().ToString(), scorePoint.Value.GetValue(), 
				scorePoint.Value.GetMeasureType(), scorePoint.Value.GetScore());

			accumulatedScore += scorePoint.Value.GetScore();

			iTween.MoveFrom(copiedAction.gameObject, copiedAction.transform.position + Vector3.down * 200f, 0.35f);

			yield return new WaitForSeconds(0.35f);

			// These two tweens form a pulse: grow to 1.3 over 0.2s, then return to 1 after a 0.2s
			// delay.
			iTween.ScaleTo(copiedAction.gameObject, iTween.Hash("scale", Vector3.one * 1.3f, "time", 0.2f));
			iTween.ScaleTo(copiedAction.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "delay", 0.2f));

			yield return new WaitForSeconds(0.2f);

			SoundManager.Instance.Play2DSound(pointAddedSound);
			totalScore.SetText(accumulatedScore.ToString());
			iTween.ShakePosition(totalScore.transform.parent.gameObject, Vector3.one * 15f, 0.3f);

			// Thresholds are checked after every item and activeSelf stops a star replaying. One
			// item can cross several: with star points 100/250/400 and items 150 then 300, the
			// first reaches 150 and shows star1, the second reaches 450 and shows star2 then star3
			// in sequence.
			if (accumulatedScore >= _levelInfo.star1Points && !star1.activeSelf)
			{
				yield return StartCoroutine(StarAnimation(star1));

				// Next only appears once the first star is earned.
				nextButton.gameObject.SetActive(true);
				
				PlayWinParticles();

				if (nextLevelUnlocked)
				{
					StartCoroutine(NextLevelUnlocked());
				}
			}

			if (accumulatedScore >= _levelInfo.star2Points && !star2.activeSelf)
			{
				yield return StartCoroutine(StarAnimation(star2));
				PlayWinParticles();
			}

			if (accumulatedScore >= _levelInfo.star3Points && !star3.activeSelf)
			{
				yield return StartCoroutine(StarAnimation(star3));
				PlayWinParticles();
			}

			yield return new WaitForSeconds(0.8f);

			iTween.MoveTo(copiedAction.gameObject, copiedAction.transform.position + Vector3.up * 300f, 0.6f);

			// The last item waits the full 0.6s of its exit move before the record or global
			// reveal; earlier items overlap the next entry.
			if (count == _scorePoints.Count - 1)
			{
				yield return new WaitForSeconds(0.6f);
			}
			else
			{
				yield return new WaitForSeconds(0.3f);
			}

			count++;
		}
		
		if (newRecord)
		{
			// NewRecordAnimation starts GlobalScoreAnimation without waiting for it, so this yield
			// returns before the global score finishes animating.
			yield return StartCoroutine(NewRecordAnimation(accumulatedScore));
		}
		else
		{
			yield return StartCoroutine(GlobalScoreAnimation());
		}

		// Skipped when Next was already pressed and ran the shop check.
		if (!shopOpened)
		{
			OpenShop(Application.loadedLevelName);
		}
	}

	IEnumerator StarAnimation(GameObject _star)
	{
		// Only the star object itself is shown here; its children are switched on after the pop,
		// camera shake and sound.
		_star.SetActive(true);

		iTween.ScaleFrom(_star, Vector3.one * 3f, 0.3f);

		yield return new WaitForSeconds(0.2f);

		// Guards the shake when no main camera exists.
		if (Camera.mainCamera != null)
		{
			Camera.mainCamera.GetComponent<GameCamera>().Shake(0.05f);
		}
		SoundManager.Instance.Play2DSound(starAppearSound);

		yield return new WaitForSeconds(0.1f);

		BravoTransformMethods.BravoSetActiveRecursively(_star, true);
	}

	IEnumerator NextLevelUnlocked()
	{
		BravoTransformMethods.BravoSetActiveRecursively(levelUnlocked, true);

		iTween.ScaleFrom(levelUnlocked, Vector3.one * 4f, 0.4f);

		yield return new WaitForSeconds(0.3f);

		SoundManager.Instance.Play2DSound(levelUnlockedSound);
	}

	IEnumerator NewRecordAnimation(int _score)
	{
		BravoTransformMethods.BravoSetActiveRecursively(highScore, true);
		string points = _score.ToString();
		string worldName = LocalizationManager.getInstance().GetText(Blackboard.Instance.currentWorld);
		string levelNumber = levelName.GetText();
		// Fills the localized post template by replacing the score, world and level placeholders
		// with the score, translated world name and displayed level name.
		string postMessage = LocalizationManager.getInstance().GetText("FACEBOOK_POST_SCORES_MSG", new string[]{"[SCORE]", "[WORLD]", "[LEVEL]"}, new string[]{points, worldName, levelNumber});
		facebookPostScores.GetComponent<FacebookPost>().postMessage = postMessage;
		iTween.ScaleFrom(highScore, iTween.Hash("scale", Vector3.one * 3f, "time", 0.3f));

		yield return new WaitForSeconds(0.3f);

		SoundManager.Instance.Play2DSound(starAppearSound);
		iTween.ShakePosition(area2, Vector3.one * 10f, 0.3f);

		yield return new WaitForSeconds(0.3f);

		SoundManager.Instance.Play2DSound(highScoreSound);

		StartCoroutine(GlobalScoreAnimation());
	}

	IEnumerator GlobalScoreAnimation()
	{
		// Both score rows slide to offsets from area1, four and three units down, and four units
		// toward the camera.
		iTween.MoveTo(totalScoreObj, area1.transform.position + Vector3.back * 4f + Vector3.down * 4f, 0.5f);
		iTween.MoveTo(highScoreObj, area1.transform.position + Vector3.back * 4f + Vector3.down * 3f, 0.5f);

		yield return new WaitForSeconds(0.5f);

		// Reparenting waits until the 0.5s tweens end, so the rows follow area1 from then on
		// without disturbing the moves.
		totalScoreObj.transform.parent = area1.transform;
		highScoreObj.transform.parent = area1.transform;

		BravoTransformMethods.BravoSetActiveRecursively(globalScoreObj, true);
		globalScore.SetText(Blackboard.Instance.saveData.globalScore);
		iTween.ScaleFrom(globalScoreObj, iTween.Hash("scale", Vector3.one * 3f, "time", 0.3f));

		yield return new WaitForSeconds(0.3f);

		iTween.ShakePosition(area2, Vector3.one * 10f, 0.3f);
		SoundManager.Instance.Play2DSound(starAppearSound);
	}

	private void HandleNextButtononTouchUp (InputManager.TouchCollision _collisionInfo)
	{
		bool shopShown = false;

		// shopShown is true only when the shop is shown, in which case the level load below is
		// skipped.
		if (!shopOpened && !gameOver)
		{
			shopShown = OpenShop(Application.loadedLevelName);
		}

		if (!shopShown)
		{
			GameMode.GetInstance().LoadNextLevel();
		}
	}
	
	private void HandleRetryButtononTouchUp (InputManager.TouchCollision _collisionInfo)
	{
		GameMode.GetInstance().RetryGame();
	}
	
	private void HandleSelectLevelonTouchUp (InputManager.TouchCollision _collisionInfo)
	{
		GameMode.GetInstance().ReturnToSelectLevel();
	}

	private void PlayWinParticles()
	{
		// Prefers a BrakeZoneTrigger in the scene, falls back to a Dartboard, and does nothing
		// when neither exists.
		if (FindObjectOfType(typeof(BrakeZoneTrigger)) != null)
		{
			(FindObjectOfType(typeof(BrakeZoneTrigger)) as BrakeZoneTrigger).PlayWinParticles();
		}
		else if(FindObjectOfType(typeof(Dartboard)) != null)
		{
			(FindObjectOfType(typeof(Dartboard)) as Dartboard).PlayWinParticles();
		}
	}

	private bool OpenShop(string _levelName)
	{
		bool shopShown = false;
		
		// Levels 1 to 5 and owners of the purchased game are exempt from the shop.
		if (!Blackboard.Instance.saveData.gamePurchased && 
		    (_levelName != "Level1" && _levelName != "Level2" && _levelName != "Level3" &&
		 _levelName != "Level4" && _levelName != "Level5"))
		{
			// Marks the check done for this panel whether or not the shop appears. With the
			// Blackboard counter at 3, the first eligible check opens the shop and reloads 3, the
			// next three just decrement to 0, and the fourth opens it again.
			shopOpened = true;

			if (openShopCounter == 0)
			{
				openShopCounter = Blackboard.Instance.openShopCounter;
				dareDevilShop.Open();
				shopShown = true;
			}
			else
			{
				openShopCounter--;
			}
		}
		else
		{
			// Marked done even when exempt, so the check is never repeated for this panel.
			shopOpened = true;
		}

		return shopShown;
	}

}
