/*
 * Runs one level session as a singleton Unity component. Awake sets up the HUD copy, audio and
 * retry allowance. Start finds the bike, input, intro camera and driver, then either plays an
 * intro sequence or calls StartIntroEnds directly. From there, control moves through SetState:
 * MOVE_CAMERA once the intro camera ends, RIDDING on StartGame, FALLING on CrashBike, and END_GAME
 * from EndGame. Update drives the clock, the camera drag, the ragdoll-settle check and the
 * slow-rider object drops. Static fields outlive scene reloads, so a retry keeps introPlayed,
 * firstTime, retriesCounter and tutorialShowed until ResetStatics clears them on leaving the
 * level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameMode : MonoBehaviour
{
	public enum ModeType
	{
		JUMP = 0,
		BONE_BREAKER,
		BAIL_OUT,
		FRENCY,
		NONE
	}
	[HideInInspector]
	public ModeType modeType = ModeType.NONE;

	/// <summary>
	/// SetState has entry actions for every value except NONE, which reaches its default branch and
	/// logs an error; the field below starts at NONE without passing through SetState.
	/// </summary>
	public enum GameState
	{
		TUTORIAL,
		MOVE_CAMERA,
		RIDDING,
		CAN_DIE,
		FALLING,
		DRIVER_JUMP,
		LANDING,
		BRAKING,
		END_GAME,
		NONE
	}
	/// <summary>
	/// Change this only through SetState so the entry actions run once per transition.
	/// </summary>
	private GameState state = GameState.NONE;

	public GenericHud hud;

	public Rigidbody bikeRigidBody;
	public TextMesh clock;
	public LevelInfo levelInfo;
	public AudioClip modeSong;

	public int flipScore;
	public int wheelieScore;
	public int stoppieScore;
	public int acroabticScore;
	/// <summary>
	/// Upper limit on the total COINS score, enforced in AddPoints.
	/// </summary>
	public int allCoinsScore;
	/// <summary>
	/// Seconds to wait in FALLING before the ragdoll speed is checked; Update counts it down in
	/// place.
	/// </summary>
	public float fallingTime;

	/// <summary>
	/// Holds one ScorePoint per point type, created on the first AddPoints for that type; EndGame
	/// sums their scores.
	/// </summary>
	protected Dictionary<ScorePoint.PointTypes, ScorePoint> points = new Dictionary<ScorePoint.PointTypes, ScorePoint>();
	[HideInInspector]
	public bool isPaused = false;

	/// <summary>
	/// Seconds of riding below 4 units per second before antiCheatersMode switches on.
	/// </summary>
	public float timeToAvoidCheaters;
	public bool antiCheatersMode;
	public Rigidbody antiCheatObject;
	/// <summary>
	/// Shared timer: while the mode is off it measures slow riding; once the mode is on it measures
	/// the gap between dropped objects.
	/// </summary>
	private float antiCheatsTime;
	#region GameModeManagement
	protected float timeCounter;

	protected DaredevilDriver driver;
	protected BikeInput bikeInput;
	protected DaredevilBike bike;
	/// <summary>
	/// Grows every unpaused frame and is set back to zero by AddPoints and MultiplyPoints.
	/// </summary>
	protected float timeWithoutGettingPoints;

	private bool gameStarted;

	/// <summary>
	/// Returns the instance stored by the most recent Awake; before any Awake it logs an error and
	/// returns null.
	/// </summary>
	public static GameMode GetInstance()
	{
		if (gameMode == null)
		{
			Debug.LogError("GameMode Awake must be executed first");
		}

		return gameMode;
	}

	protected virtual void Awake()
	{
		Blackboard.Instance.SetResolutionByQuality(false);
		gameMode = this;

		// Init the prefab instance
		this.hud = (GenericHud)Instantiate(hud);

		// Search the level info component
		if (levelInfo == null)
		{
			levelInfo = FindObjectOfType(typeof(LevelInfo)) as LevelInfo;
		}

		Blackboard.Instance.LoadGame();
		MusicManager.Instance.SetVolume(Blackboard.Instance.saveData.musicVolume);
		ResetTimes();
		SoundManager.Instance.PrepareAudioSources();

		string introName = (levelInfo as DareDevilLevelInfo).introLevel;
		// With an unplayed intro, the intro scene is loaded on top and music is left alone;
		// StartIntroEnds starts the song later.
		if (!string.IsNullOrEmpty(introName) && !introPlayed)
		{
			Application.LoadLevelAdditive(introName);
		}
		else
		{
			if (Blackboard.Instance.saveData.musicVolume > 0.0f)
			{
				MusicManager.Instance.SetVolume(Blackboard.Instance.saveData.musicVolume, 1.0f);
				MusicManager.Instance.Play(modeSong);
			}
			else
			{
				MusicManager.Instance.SetVolume(Blackboard.Instance.saveData.musicVolume, 0.0f);
			}




			if (Blackboard.Instance.saveData.soundVolume > 0.0f)
			{
				SoundManager.Instance.SetVolume(Blackboard.Instance.saveData.soundVolume, 1.0f);
			}
			else
			{
				SoundManager.Instance.SetVolume(Blackboard.Instance.saveData.soundVolume, 0.0f);
			}
		}

		if (Blackboard.Instance.saveData.gamePurchased)
		{
			retriesLeftToSkipLevel = Blackboard.Instance.retriesSkipLevelGamePurchased;
		}
		else
		{
			retriesLeftToSkipLevel = Blackboard.Instance.retriesSkipLevelFreeVersion;
		}

		// retriesCounter is static, so it is seeded only on the first Awake after ResetStatics. A
		// retry reloads with firstTime false and keeps the decremented count; for example, an
		// allowance of 3 and two crashes leaves 1 after the reload.
		if (retriesCounter == 0 && firstTime)
		{
			retriesCounter = retriesLeftToSkipLevel;
		}

		if (firstTime)
		{
			firstTime = false;

			Dictionary<string, string> parameters = new Dictionary<string, string>()
			{
				{ "World", Blackboard.Instance.currentWorld },
				{ "Level", Application.loadedLevelName }
			};

			// The timed "Level" event opened here is closed in ResetStatics when the player leaves
			// the level.
			BravoFlurry.LogEventWithParameters("Level", parameters, true);
		}
	}

	private static bool firstTime = true;

	protected virtual void Start()
	{
		if (bike == null)
		{
			bike = GameObject.FindGameObjectWithTag("Player").GetComponent<DaredevilBike>();
		}

		if (bikeRigidBody == null)
		{
			bikeRigidBody = bike.GetComponent<Rigidbody>();
		}

		// Search the BikeInput component
		if (bikeInput == null)
		{
			bikeInput = FindObjectOfType(typeof(BikeInput)) as BikeInput;
		}

		// Search the IntroCamera component
		if (introCamera == null)
		{
			introCamera = FindObjectOfType(typeof(IntroCamera)) as IntroCamera;
		}

		// Search the DareDevilDriver
		driver = FindObjectOfType(typeof(DaredevilDriver)) as DaredevilDriver;

		hud.gameObject.SetActive(false);

		startTitle = GameObject.Find("Start");
		startTitle.SetActive(false);

		string introName = (levelInfo as DareDevilLevelInfo).introLevel;
		// This repeats Awake's test, and Awake does not touch introPlayed, so both take the same
		// branch. Setting introPlayed here makes a reloaded scene skip the intro. StartIntroEnds
		// is invoked by name after the sequence's duration.
		if (!string.IsNullOrEmpty(introName) && !introPlayed)
		{
			GameObject.Find("Sequence").GetComponent<USSequencer>().Play();
			float animationTime = GameObject.Find("Sequence").GetComponent<USSequencer>().Duration;

			Invoke("StartIntroEnds", animationTime);
			introPlayed = true;
		}
		else
		{
			StartIntroEnds();
		}
	}

	protected virtual void Update()
	{
		// Returning early while paused also freezes the clock and every timer below.
		if (isPaused)
		{
			return;
		}

		if (gameStarted && clock != null)
		{
			timeCounter += Time.deltaTime;
			clock.text = timeCounter.ToString() + "s";
		}

		// Dragging moves the intro camera along its path, using the drag's horizontal sign for
		// direction and its length for distance. For example, a touch from (100,200) to (130,210)
		// gives (30,10): x is positive, so it moves forward by about 31.6. On the first touch
		// frame the previous position is zero, so the position is only recorded.
		if (GetState() == GameState.MOVE_CAMERA && InputHandler.TouchCount > 0)
		{
			if (previousInputPosition != Vector2.zero)
			{
				Vector3 vector = InputHandler.Touches[0].position - previousInputPosition;

				if (vector.normalized.x > 0)
				{
					introCamera.MoveCameraOnPath(true, vector.magnitude);
				}
				else if (vector.normalized.x < 0)
				{
					introCamera.MoveCameraOnPath(false, vector.magnitude);
				}
			}

			previousInputPosition = InputHandler.Touches[0].position;
		}
		else
		{
			previousInputPosition = Vector2.zero;
		}

		if (bike != null)
		{
			// Holds the bike in place until riding starts.
			if (GetState() == GameState.MOVE_CAMERA || GetState() == GameState.NONE)
			{
				bike.Brake(10.0f);
			}
		}

		if (GetState() == GameState.FALLING)
		{
			if(fallingTime <= 0.0f)
			{
				// After fallingTime runs out, the level ends as game over once the first Rigidbody
				// under the Ragdoll object slows to 0.5 or less. EndGame switches to END_GAME, so
				// this fires only once.
				if(GameObject.FindGameObjectWithTag("Ragdoll").GetComponentInChildren<Rigidbody>().velocity.magnitude <= 0.5f)
				{
					EndGame(true, 0.0f);
				}
			}
			else
			{
				fallingTime -= Time.deltaTime;
			}
		}

		// Example with timeToAvoidCheaters 5: each frame spent riding under 4 units per second
		// adds to the timer. On the first slow frame after it passes 5, the mode turns on. Any
		// faster frame, or leaving RIDDING while the mode is off, resets the timer. Nothing in
		// this class turns the mode off.
		if (!antiCheatersMode && GetState() == GameState.RIDDING)
		{
			if (bikeRigidBody.velocity.magnitude < 4.0f)
			{
				if (antiCheatsTime > timeToAvoidCheaters)
				{
					antiCheatersMode = true;
				}

				antiCheatsTime += Time.deltaTime;
			}
			else
			{
				antiCheatsTime = 0.0f;
			}
		}
		else if (!antiCheatersMode)
		{
			antiCheatsTime = 0.0f;
		}

		if (antiCheatersMode && GetState() == GameState.RIDDING)
		{
			// The timer is not cleared when the mode turns on. If timeToAvoidCheaters is above 3,
			// the first drop therefore happens on the next riding frame; after that, one drops
			// every 3 seconds.
			if (antiCheatsTime > 3.0f)
			{
				// Released object
				Transform target = driver.transform;

				// The integer Random.Range overload returns -4 to 3, so the spawn point lands 7
				// units above the driver and up to 4 units to one side.
				Rigidbody instance = (Rigidbody)Instantiate(antiCheatObject, target.position + Vector3.up * 7.0f + Vector3.left * Random.Range(-4, 4), Quaternion.identity);
				// The velocity change is three times the offset from the spawn point to the
				// driver, so the object is thrown at the driver. A purely vertical offset of 7
				// gives 21 units per second downward.
				instance.AddForce(((target.position - instance.transform.position) ) * 3, ForceMode.VelocityChange);
				antiCheatsTime = 0.0f;
			}

			antiCheatsTime += Time.deltaTime;
		}

		timeWithoutGettingPoints += Time.deltaTime;
	}

	/// <summary>
	/// Vector2.zero means no touch was recorded on the previous frame.
	/// </summary>
	private Vector2 previousInputPosition = Vector2.zero;
	public virtual void SetState(GameState _newState)
	{
		// Setting the current state again does nothing, so entry actions never repeat.
		if (_newState != state)
		{
			state = _newState;
			switch (_newState)
			{
				case GameState.TUTORIAL:
					hud.entryLevel.Close();
					break;

				case GameState.MOVE_CAMERA:
					hud.entryLevel.Close();
					break;

				case GameState.CAN_DIE:
					// Stores the bike's tilt from vertical at this moment, then fades the music to
					// silence over 0.5 and plays this object's own AudioSource.
					bike.SetInitialAngle(Vector3.Angle(bike.transform.up, Vector3.up));

					iTween.Stop(MusicManager.Instance.gameObject);
					MusicManager.Instance.SetVolume(0.0f, 0.5f);
					audio.Play();
					break;

				case GameState.DRIVER_JUMP:
					bike.EnabledFollowParticles(false);
					break;

				case GameState.FALLING:
					bike.EnabledFollowParticles(false);
					hud.ToggleHudIndicator(false);
					GetInstance().hud.ToggleVisualPoints(false);
					hud.removeJetpackButton.gameObject.SetActive(false);
					audio.Stop();
					break;

				case GameState.LANDING:
					bike.ResetFlipAngles();
					hud.ToggleHudIndicator(false);
					break;

				case GameState.RIDDING:
					bike.ResetFlipAngles();
					break;

				case GameState.BRAKING:
					bike.EnabledFollowParticles(false);
					break;

				case GameState.END_GAME:
					bike.EnabledFollowParticles(false);
					EnableInput(false);
					break;

				default:
					// Reached for NONE.
					Debug.LogError("There is nto defined actions for state: " + _newState);
					break;
			}
		}
	}

	public GameState GetState()
	{
		return state;
	}


	public void AddPoints(ScorePoint.PointTypes _type, int _score)
	{
		// Counts as a value of 1.
		AddPoints(_type, 1.0f, _score);
	}

	/// <summary>
	/// Adds the points.
	/// </summary>
	/// <param name='_type'>
	/// The type of the score to be added.
	/// </param>
	/// <param name='_score'>
	/// Score to be added.
	/// </param>
	public virtual void AddPoints(ScorePoint.PointTypes _type, float _value, int _score, params GameObject[] _pointsSources)
	{
		// The first entry of a type is stored uncapped. Later COINS entries are clipped: with
		// allCoinsScore 1000, a current 950 and 100 added, the total of 1050 is over the limit, so
		// only 50 is added.
		if (!points.ContainsKey(_type))
		{
			ScorePoint newPoint = new ScorePoint(_type, _value, _score);
			points.Add(_type, newPoint);
		}
		else
		{
			if (_type == ScorePoint.PointTypes.COINS)
			{
				int totalScore = points[_type].GetScore() + _score;
				if (totalScore > allCoinsScore)
				{
					_score = allCoinsScore - points[_type].GetScore();
				}
			}
			points[_type].AddValue(_value, _score);
		}

		hud.AddVisualPoints(points[_type], bike.transform);
		timeWithoutGettingPoints = 0.0f;
	}

	public void MultiplyPoints(ScorePoint.PointTypes _type, int _multiplier)
	{
		// Types that were never added are ignored.
		if (points.ContainsKey(_type))
		{
			points[_type].Multiplier(_multiplier);
			hud.MultiplyVisualPoints(points[_type], _multiplier);
			timeWithoutGettingPoints = 0.0f;
		}
	}


	public Dictionary<ScorePoint.PointTypes, ScorePoint> GetPoints()
	{
		// Returns the live dictionary itself, so callers see and can change the session's scores.
		return points;
	}

	public void EnableInput(bool _enable)
	{
		// Searches the scene again instead of using the bikeInput field.
		BikeInput bikeInput = FindObjectOfType(typeof(BikeInput)) as BikeInput;
		if (bikeInput != null)
		{
			bikeInput.enabled = _enable;
		}
		else
		{
			Debug.LogError("No input founded to disable");
		}
	}

	public virtual void StartGame()
	{
		gameStarted = true;

		SetState(GameState.RIDDING);

		bikeInput.enabled = true;
		hud.EnableHudInput(true, true);
		hud.ExitEditMode();

		GameCamera gameCamera = Camera.mainCamera.GetComponent<GameCamera>();
		gameCamera.enabled = true;
		gameCamera.FocusOnPlayer(1.0f);

		// Set rider start position
		string animationName = driver.startAnimation.name.Replace("Idle", "Out");
		driver.animation.Play(animationName);
		StartCoroutine(DelayedStart(driver.animation.GetClip(animationName).length));
	}

	/// <summary>
	/// Calls other when the game starts when the animation ends
	/// </summary>
	IEnumerator DelayedStart(float _time)
	{
		yield return new WaitForSeconds(_time);
		driver.CenterDriver();
	}

	/// <summary>
	/// Reloads the same scene without ResetStatics, so the intro is skipped and the retry count and
	/// tutorial flag carry over.
	/// </summary>
	public virtual void RetryGame()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>()
		{
			{ "World", Blackboard.Instance.currentWorld },
			{ "Level", Application.loadedLevelName }
		};

		BravoFlurry.LogEventWithParameters("Retry", parameters, false);

		SoundManager.Instance.ForceSet(0.0f, 1.0f);
		MusicManager.Instance.ForceSet(Blackboard.Instance.saveData.musicVolume, 1.0f);
		MusicManager.Instance.SetVolume(Blackboard.Instance.saveData.musicVolume, 1.0f);

		if (Blackboard.Instance.saveData.levelWithAdsReatched)
		{
			//Show one interstitial every X levels
			DareDevilAds.ShowIntersitalSomeTimes(false);
		}

		ResetTimes();
		hud.DisableHud();
		hud.TogglePauseAndRetry(false);

		DareDevilAds.ForceRefreshProvider();
		DareDevilAds.CacheIntersitial(false);

		SceneLoader.LoadScene(Application.loadedLevelName, false, null);
	}

	public virtual void EndGame(bool _gameOver, float _delay)
	{
		// _gameOver true is the crash path, which shows only the plain game-over screen. False
		// means the level was finished, which scores and saves.
		gameStarted = false;

		SetState(GameState.END_GAME);
		string nextLevel = SaveData.GetNextLevel(Application.loadedLevelName);

		if (!_gameOver)
		{
			if ((levelInfo as DareDevilLevelInfo).finalCutscene != null)
			{
				(levelInfo as DareDevilLevelInfo).finalCutscene.gameObject.SetActive(true);
				(levelInfo as DareDevilLevelInfo).finalCutscene.Play();
			}

			int score = 0;

			foreach (KeyValuePair<ScorePoint.PointTypes, ScorePoint> _point in points)
			{
				score += _point.Value.GetScore();
			}

			string worldOfCurrentLevel = Blackboard.Instance.currentWorld;
			bool scoresNewRecord = Blackboard.Instance.saveData.AddPoints(score, Application.loadedLevelName, levelInfo, worldOfCurrentLevel);

			if (scoresNewRecord)
			{
				if (BravoFacebookManager.HasAccesToken && !string.IsNullOrEmpty(BravoFacebookManager.UserId))
				{
					hud.gameOverScreen.facebookLeaderboard.GetComponent<FacebookScores>().PostFacebookScores(Blackboard.Instance.saveData.globalScore);
				}

				if (GameCenterBinding.isGameCenterAvailable() && GameCenterBinding.isPlayerAuthenticated())
				{
					string leaderboard = Blackboard.Instance.GetWorldLeaderboardId(worldOfCurrentLevel);
					GameCenterBinding.reportScore(Blackboard.Instance.saveData.worldPoints[worldOfCurrentLevel], leaderboard);

					GameCenterBinding.reportScore(Blackboard.Instance.saveData.globalScore, Blackboard.Instance.GetWorldLeaderboardId("TOTAL"));
				}
			}


			bool unlockNextLevel;

			// Both checks must pass before UnlockLevel is called: the score must reach star1Points
			// and the next level must not be in levelsData yet. Because of short-circuiting,
			// UnlockLevel is never called otherwise.
			unlockNextLevel = (score >= levelInfo.star1Points && Blackboard.Instance.saveData.levelsData.ContainsKey(nextLevel) == false && Blackboard.Instance.saveData.UnlockLevel(nextLevel)) ? true : false;

			MusicManager.Instance.SetVolume(0.0f, 1.0f);


			StartCoroutine(hud.OpenGameOverScreen(points, levelInfo, null, Application.loadedLevelName, scoresNewRecord, unlockNextLevel, _delay));
		}
		else
		{
			StartCoroutine(hud.OpenGameOverScreen(_delay));
		}


		DareDevilAds.LuanchAdsFirstLevelTest(nextLevel, true);


		// The save runs on both paths.
		Blackboard.Instance.SaveGame();
	}


	public void ReturnToSelectLevel()
	{

		SoundManager.Instance.ForceSet(Blackboard.Instance.saveData.soundVolume, 1.0f);
		MusicManager.Instance.ForceSet(Blackboard.Instance.saveData.musicVolume, 1.0f);

		MusicManager.Instance.Stop();
		ResetTimes();
		ResetStatics();

		// The scene number is the current world's 1-based position in levelsDefinition. With
		// worlds A, B and C and current world B, it loads "LevelSelectionWorld2". A world that is
		// not found gives the count plus one.
		string world = Blackboard.Instance.currentWorld;
		if (string.IsNullOrEmpty(world))
		{
			world = "LevelSelectionWorld1";
		}
		else
		{
			int worldCounter = 1;
			foreach (Blackboard.LevelsDefinition _levelsDefinition in Blackboard.Instance.levelsDefinition)
			{
				if (_levelsDefinition.worldName == world)
				{
					break;
				}

				worldCounter += 1;
			}

			world = "LevelSelectionWorld" + worldCounter;
		}

		SceneLoader.LoadScene(world, false, null);
		// Cleared so the tutorial can show again on the next entry to a level.
		tutorialShowed = false;
	}

	public void LoadNextLevel()
	{
		ResetTimes();
		ResetStatics();

		DareDevilAds.ForceRefreshProvider();

		string nextLevel = SaveData.GetNextLevel(Application.loadedLevelName);

		// Is the first level of the next world?
		int indexCurrentWorld = Blackboard.Instance.GetWorldIndex(Blackboard.Instance.currentWorld);
		// Converts the next level's global number into its number inside the current world. With
		// worlds of 10 and 12 levels and current index 1, 10 is subtracted. A next level of 23
		// gives 13, which is above 12, so the next world is flagged if it exists and the main menu
		// loads.
		int totalLevelsOfPreviousPages = 0;
		for (int i = 0; i < indexCurrentWorld; ++i)
		{
			totalLevelsOfPreviousPages += Blackboard.Instance.levelsDefinition[i].numberOfLevelsInThisWorld;
		}


		int levelNumber = SaveData.GetLevelNumber(nextLevel) - totalLevelsOfPreviousPages;

		if (levelNumber > Blackboard.Instance.levelsDefinition[indexCurrentWorld].numberOfLevelsInThisWorld)
		{
			if (indexCurrentWorld < (Blackboard.Instance.levelsDefinition.Length - 1))
			{
				int indexNextWorld = indexCurrentWorld + 1;
				if (indexNextWorld < Blackboard.Instance.levelsDefinition.Length)
				{
					Blackboard.Instance.nextUnlockedWorld = indexNextWorld;
				}
			}

			SceneLoader.LoadScene("MainMenu", false, null);
		}
		else
		{
			DareDevilAds.CacheIntersitial(false);
			SceneLoader.LoadScene(nextLevel, false, null);
		}

		tutorialShowed = false;
	}

	public void CrashBike()
	{
		// The guard keeps the crash sequence from running twice, or after the level has ended.
		if (GetState() != GameState.FALLING &&
			GetState() != GameState.END_GAME)
		{
			bikeInput.enabled = false;
			SetState(GameState.FALLING);

			driver.BailOut();
			hud.EnableHudInput(false, false);

			GameCamera gameCamera = Camera.mainCamera.GetComponent<GameCamera>();
			gameCamera.maxZVariation = 1.0f;
			gameCamera.maxFovVariation = 1.0f;

			gameCamera.lookAtTarget = true;
			// The shake strength scales with the bike's speed: 20 units per second gives 0.2.
			gameCamera.Shake(bikeRigidBody.velocity.magnitude / 100);

			gameCamera.ChangeTarget(driver.instantiatedRagdoll.transform.GetChild(0).GetComponent<Rigidbody>());

			MusicManager.Instance.SetVolume(0.0f, 1.0f);
			SoundManager.Instance.SetPitch(1.0f, 0.6f, 1.0f, 0.0f, true);
			MusicManager.Instance.SetPitch(1.0f, 0.6f, 1.0f, 0.0f, true);

			bike.changePitch = false;

			// The count stops at zero and never goes below it.
			if (retriesCounter != 0)
			{
				retriesCounter--;
			}

			bikeRigidBody.interpolation = RigidbodyInterpolation.Interpolate;

			// These three calls run together. The FOV closes to 45 over 0.8, Slomo runs at 0.3 for
			// 1.5, and the FOV returns after a 1.6 delay, so the zoom-out starts about when the
			// slow motion ends.
			gameCamera.ChangeFov(Camera.mainCamera.fieldOfView, 45, 0.8f, 0.0f, true);

			StartCoroutine(Slomo(0.3f, 1.5f));

			gameCamera.ChangeFov(45, Camera.mainCamera.fieldOfView, 1.5f, 1.6f, false);

			SoundManager.Instance.SetPitch(0.6f, 1.0f, 0.6f, 1.5f, false);
			MusicManager.Instance.SetPitch(0.6f, 1.0f, 0.0f, 1.0f, false);
		}
	}

	public void JumpFromBike()
	{
		// The guard keeps the jump from happening twice or during a fall. The camera then follows
		// the driver's parent Rigidbody.
		if (GetState() != GameState.DRIVER_JUMP &&
			GetState() != GameState.FALLING)
		{
			bikeInput.enabled = false;
			SetState(GameState.DRIVER_JUMP);
			hud.EnableHudInput(false, false);

			driver.Jump(bike.transform.up);

			GameCamera gameCamera = Camera.mainCamera.GetComponent<GameCamera>();
			gameCamera.ChangeTarget(driver.transform.parent.GetComponent<Rigidbody>());
		}
	}

	public void CameraIntroEnds()
	{
		Tutorial tutorial = FindObjectOfType(typeof(Tutorial)) as Tutorial;

		hud.gameObject.SetActive(true);

		hud.TogglePauseAndRetry(true);

		// The tutorial shows once per level entry. After it closes, this path is not taken again
		// until tutorialShowed is cleared when the player leaves the level.
		if (tutorial == null || tutorialShowed)
		{
			hud.EnableAccelerateInput(true);
			BravoTransformMethods.BravoSetActiveRecursively(hud.editModeIcon.gameObject, true);
			SetState(GameState.MOVE_CAMERA);

			startTitle.SetActive(true);

			startTitle.animation.Play("In");

			// Reduce the animation speed
			startTitle.animation["In"].speed = 0.7f;

			startTitle.animation.PlayQueued("idle", QueueMode.CompleteOthers);
		}
		else
		{
			tutorialShowed = true;
			tutorial.Open(hud);
			SetState(GameState.TUTORIAL);
		}
	}

	/// <summary>
	/// Invoke calls this by its string name, so renaming it breaks the delayed call from Start.
	/// </summary>
	public void StartIntroEnds()
	{
		MusicManager.Instance.Play(modeSong);

		introCamera.gameObject.SetActive(true);
		introCamera.PlayIntro();

		bikeInput = FindObjectOfType(typeof(BikeInput)) as BikeInput;
		bikeInput.enabled = false;

		hud.ToggleHudIndicator(true);
		hud.vignetting.SetActive(true);

		hud.entryLevel.Open();

		if (GameObject.Find("CameraIntro") != null)
		{
			GameObject.Find("CameraIntro").SetActive(false);
		}
	}
	#endregion

	#region Editmode
	/// <summary>
	/// The tween runs on real time because it ignores the time scale. Example with 0.3 and 1.5:
	/// after 0.1 scaled seconds, physics steps at 0.001. The next wait is (1.5 + 0.2) * 0.3 = 0.51
	/// scaled seconds, about 1.7 real seconds at 0.3. Then the time scale tweens back to 1 over 0.3
	/// while the step returns to 0.02 at once.
	/// </summary>
	public IEnumerator Slomo(float _timeScale, float _slomoTime)
	{
		iTween.ValueTo(this.gameObject, iTween.Hash("from", Time.timeScale, "to", _timeScale, "onupdate", "ChangeTimeScale", "ignoretimescale", true, "time", 0.3f));
		yield return new WaitForSeconds(0.1f);

		Time.fixedDeltaTime = 0.001f;

		yield return new WaitForSeconds((_slomoTime + 0.2f) * _timeScale);

		iTween.ValueTo(this.gameObject, iTween.Hash("from", Time.timeScale, "to", 1f, "onupdate", "ChangeTimeScale", "ignoretimescale", true, "time", 0.3f));

		Time.fixedDeltaTime = 0.02f;
	}

	/// <summary>
	/// Returns the remaining skip count, not a yes or no.
	/// </summary>
	public int CanSkipLevel()
	{
		return retriesCounter;
	}

	/// <summary>
	/// iTween calls this by name on each update. While paused it forces 0, so a running tween
	/// cannot unpause the game.
	/// </summary>
	private void ChangeTimeScale(float _newValue)
	{
		if (!isPaused)
		{
			Time.timeScale = _newValue;
		}
		else
		{
			Time.timeScale = 0f;
		}
	}

	/// <summary>
	/// Resets the time.
	/// </summary>
	private void ResetTimes()
	{
		// Stops running tweens first; otherwise a running ChangeTimeScale tween could overwrite
		// the reset values.
		iTween.Stop(this.gameObject);
		Time.timeScale = 1.0f;
		Time.fixedDeltaTime = 0.02f;
	}
	#endregion

	private void ResetStatics()
	{
		introPlayed = false;
		firstTime = true;
		// Refills the count from this instance's allowance, which Awake chose from the purchase
		// flag.
		retriesCounter = retriesLeftToSkipLevel;
		UserRotableObject2.rotableObjectRotations.Clear();
		BravoFlurry.EndTimedEvent("Level");
	}

	private static GameMode gameMode;

	private GameObject startTitle;

	private static int retriesCounter = 0;

	private IntroCamera introCamera;

	private static bool introPlayed = false;

	private int retriesLeftToSkipLevel;

	private static bool tutorialShowed;
}
