// A jump level (the start's Level1) from its start to its end, played on the engine stand-in with the
// bike moved and the triggers delivered here, as the physics engine would.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	static Level L { get { return Scenes.Level1; } }
	static GameMode Mode { get { return GameMode.GetInstance(); } }
	static GameMode.GameState State { get { return Mode.GetState(); } }
	static Camera HudCamera { get { return L.Hud.GetComponent<Camera>(); } }
	static GameOver Panel { get { return L.Hud.gameOverScreen; } }
	static DareDevilSaveData Saved { get { return new DataStore<DareDevilSaveData>().Retrieve(Environment.UserName); } }

	static int Score(ScorePoint.PointTypes type)
	{
		return Mode.GetPoints().ContainsKey(type) ? Mode.GetPoints()[type].GetScore() : 0;
	}

	static string Text(Component text) { return text.GetComponent<BravoText>().GetText(); }

	// Loads a level of world 1 (the start's Level1 under any name, with a shop in the results panel past Level1) and
	// runs its intro.
	static void Load(string level = "Level1")
	{
		if (level != "Level1") EngineHost.RegisterScene(level, () => AddShop(Scenes.BuildLevel1().gameMode.hud));
		Blackboard.Instance.currentWorld = "WORLD_1";
		Application.LoadLevel(level);
		Step(3f);
	}

	// Through the intro and the tutorial to the ride.
	static void StartRide(string level = "Level1")
	{
		Load(level);
		if (State == GameMode.GameState.TUTORIAL) Tap(L.tutorial.closeButton, HudCamera);
		Tap(L.Hud.accelerateButton, HudCamera);
	}

	static void AddShop(GenericHud hud)
	{
		DareDevilSHop shop = Scenes.Make("Shop", hud.transform).AddComponent<DareDevilSHop>();
		shop.shopPopUp = Scenes.Make("PopUp", shop.transform, Vector3.zero, false);
		shop.buyingLoading = Scenes.Make("Loading", shop.transform);
		shop.restorePurchases = Scenes.Button("Restore", shop.shopPopUp.transform, 0, 0);
		shop.close = Scenes.Button("Close", shop.shopPopUp.transform, 0, 0);
		shop.buyableElements = new ShopItem[0];
		hud.gameOverScreen.dareDevilShop = shop;
	}

	static void Press(Component button, bool down)
	{
		Input.SetMouse(HudCamera.WorldToScreenPoint(button.transform.position), down);
	}

	// One frame with the bike at x, y, pitched by angle degrees (positive: nose up), at speed along +x.
	static void Ride(float x, float y, float speed = 20f, float angle = 0f)
	{
		DaredevilBike bike = L.Bike;
		bike.transform.position = new Vector3(x, y, 0);
		bike.transform.rotation = Quaternion.Euler(0, 0, angle) * Quaternion.Euler(0, 90, 0);
		bike.rigidbody.velocity = new Vector3(speed, 0, 0);
		EngineHost.Step(1f / 60f);
	}

	static void Enter(Component trigger, Component other = null) { trigger.SendMessage("OnTriggerEnter", (other ?? L.Bike).collider); }

	// Into the braking zone, stopping at x (the perfect stop is 190..200), then the results.
	static void StopAt(float x)
	{
		Ride(150, 0.5f);
		Enter(L.brakeZone);
		if (x >= 190 && x <= 200) Enter(L.brakeZone.perfectZoneTrigger);
		Ride(x, 0.5f, 0f);
		Step(8f);
	}

	// Off the ramp into the pit (unsafe ground); the ragdoll comes to rest and the failure panel opens.
	static void Crash()
	{
		Ride(55, 0.5f);
		Ride(62, 3f);
		Ride(70, -9.5f);
		Step(0.5f);
		GameObject.FindGameObjectWithTag("Ragdoll").GetComponentInChildren<Rigidbody>().velocity = Vector3.zero;
		Step(6f);
	}

	static void SaveLevel(string level, LevelData.LEVEL_STATE state, int score)
	{
		Blackboard.Instance.saveData.levelsData[level] = new LevelData { name = level, state = state, mainScore = score };
		Blackboard.Instance.SaveGame();
	}

	[Fact]
	public void LevelStartShowsIntroEntryPanelAndTutorialThenDragMovesTheCameraAndAccelerateRides()
	{
		SaveLevel("Level1", LevelData.LEVEL_STATE.TwoStars, 1500);
		Blackboard.Instance.currentWorld = "WORLD_1";
		Application.LoadLevel("Level1");
		Step(0.5f);
		Assert.True(L.Hud.entryLevel.gameObject.activeInHierarchy && !L.Hud.gameObject.activeSelf);   // shown while the intro plays
		DaredevilBike bike = L.Bike;
		Assert.Equal(new Vector3(0, 0.5f, 0), bike.transform.position);
		Assert.Same(bike.transform, L.Driver.transform.parent);
		Assert.Equal(new[] { 0, 1400, 4800 }, new[] { L.levelInfo.star1Points, L.levelInfo.star2Points, L.levelInfo.star3Points });
		Assert.Equal(GameMode.GameState.NONE, State);
		for (int i = 0; i < 300 && State == GameMode.GameState.NONE; i++) Step();
		Assert.Equal(GameMode.GameState.TUTORIAL, State);
		Assert.True(L.tutorial.panel.activeInHierarchy);
		Assert.False(L.Hud.accelerateButton.gameObject.activeInHierarchy);
		EntryLevel entry = L.Hud.entryLevel;
		Assert.True(entry.gameObject.activeInHierarchy);
		Assert.Equal(new[] { "World 1", "1", "1500" }, new[] { Text(entry.worldName), Text(entry.levelName), Text(entry.bestScore) });
		Assert.Equal(new[] { 0, 0, 1 }, new[] { entry.helmet1, entry.helmet2, entry.helmet3 }.Select(h => h.currentStateIndex));

		// Dismissing the tutorial leads to MOVE_CAMERA
		Tap(L.tutorial.closeButton, HudCamera);
		Assert.Equal(GameMode.GameState.MOVE_CAMERA, State);
		Assert.False(L.tutorial.panel.activeInHierarchy);
		Assert.True(L.Hud.accelerateButton.gameObject.activeInHierarchy);
		Assert.True(L.Hud.pauseButton.gameObject.activeInHierarchy);
		Step(1.5f);
		Assert.False(entry.gameObject.activeInHierarchy);

		Vector3 before = L.camera.transform.position;
		for (int x = 700; x >= 300; x -= 20)
		{
			Input.SetMouse(new Vector3(x, 600, 0), true);
			Step();
		}
		Input.SetMouse(new Vector3(300, 600, 0), false);
		Step(0.5f);
		Assert.True(L.camera.transform.position.x > before.x + 1f);

		Tap(L.Hud.accelerateButton, HudCamera);
		Assert.Equal(GameMode.GameState.RIDDING, State);
		Assert.True(L.Hud.brakeButton.gameObject.activeInHierarchy);
	}

	[Fact]
	public void HudButtonsAndKeysBrakeAccelerateAndLeanAndTheSpeedometerFollowsSpeed()
	{
		StartRide();
		DaredevilBike bike = L.Bike;
		GenericHud hud = L.Hud;
		Press(hud.brakeButton, true);
		Step(0.2f);
		Assert.True(bike.brakeLight.activeSelf);
		Assert.True(bike.Wheel_Rear.brakeTorque > 0);
		Press(hud.brakeButton, false);
		Step(0.1f);
		Input.SetKey(KeyCode.W, true);
		Step(0.2f);
		Assert.False(bike.brakeLight.activeSelf);
		Assert.True(bike.Wheel_Rear.motorTorque > 0);
		Input.SetKey(KeyCode.W, false);

		Press(hud.leanFowardButton, true);
		Step(0.5f);
		Assert.Equal(15f, L.Driver.transform.localEulerAngles.x, 1);
		Assert.True(bike.rigidbody.angularVelocity.z < 0);
		Press(hud.leanFowardButton, false);
		Input.SetKey(KeyCode.A, true);
		Step(1f);
		Assert.Equal(345f, L.Driver.transform.localEulerAngles.x, 1);
		Input.SetKey(KeyCode.A, false);

		for (int i = 0; i < 5; i++) Ride(10 + i, 0.5f, 20f);
		float speed = bike.rigidbody.velocity.magnitude;
		Assert.True(speed > 5f);
		Assert.Equal(360f - 180f * speed / 40f, hud.speedOmeter.needleAxis.eulerAngles.z, 1);
	}

	// A take-off, a flip and a back-flip counted through AngleDir, an acrobatic held in the
	// air, a perfect landing, then the braking zone and a perfect stop ending the level won with its stars saved.
	[Fact]
	public void JumpScoresFlipsAcrobaticsAndPerfectLandingAndAPerfectStopWinsTheLevel()
	{
		StartRide();
		Ride(55, 0.5f);
		Ride(62, 3f);
		Assert.Equal(GameMode.GameState.CAN_DIE, State);
		Assert.True(L.Hud.acrobatic1.gameObject.activeSelf);
		Press(L.Hud.acrobatic1, true);
		for (int i = 1; i <= 37; i++) Ride(62 + i * 0.3f, 4f, 20f, -10f * i);
		Assert.True(L.Driver.animation["Acrobatic1"].enabled);
		Press(L.Hud.acrobatic1, false);
		Assert.Equal(500, Score(ScorePoint.PointTypes.FLIP));
		Assert.Equal(0, Score(ScorePoint.PointTypes.BACKFLIP));
		for (int i = 1; i <= 37; i++) Ride(75 + i * 0.3f, 4f, 20f, -370f + 10f * i);
		Assert.Equal(500, Score(ScorePoint.PointTypes.BACKFLIP));
		int acrobatics = Score(ScorePoint.PointTypes.ACROBATICS);
		Assert.InRange(acrobatics, 100, 200);
		Assert.Contains(L.Hud.visualPoints, p => p.gameObject.activeSelf && Text(p.scoreType) == "Flip" && Text(p.scoreText) == "x1");

		Enter(L.landingZone);
		Ride(95, 0.5f);
		Assert.Equal(GameMode.GameState.LANDING, State);
		Ride(96, 0.5f);
		Assert.Equal(GameMode.GameState.RIDDING, State);
		Assert.Equal(2000, Score(ScorePoint.PointTypes.PERFECT_ZONE_LANDING));
		Assert.False(L.Hud.acrobatic1.gameObject.activeSelf);
		Step(0.5f);
		Assert.Contains(L.Hud.visualPoints, p => p.gameObject.activeSelf && Text(p.scoreType) == "Perfect landing");

		StopAt(195);
		Step(6f);
		Assert.Equal(2000, Score(ScorePoint.PointTypes.PERFECT_ZONE_BRAKING));
		Assert.Equal(GameMode.GameState.END_GAME, State);
		Assert.True(Panel.star3.activeSelf);
		Assert.Equal(LevelData.LEVEL_STATE.ThreeStars, Saved.levelsData["Level1"].state);
		Assert.Equal(5000 + acrobatics, Saved.levelsData["Level1"].mainScore);
	}

	// A stop 10 m short of the perfect stop beats the saved record; the post message's tags are filled in.
	[Fact]
	public void WinningSavesScoreStarsAndNextLevelAndTheResultsShowRecordGlobalScoreAndPost()
	{
		Blackboard.Instance.saveData.worldPoints["WORLD_1"] = 20;
		SaveLevel("Level1", LevelData.LEVEL_STATE.OneStar, 20);
		StartRide();
		StopAt(180);
		int score = Mathf.RoundToInt(2000 / 11f);
		DareDevilSaveData saved = Saved;
		Assert.Equal(score, saved.levelsData["Level1"].mainScore);
		Assert.Equal(LevelData.LEVEL_STATE.OneStar, saved.levelsData["Level1"].state);
		Assert.Equal(LevelData.LEVEL_STATE.NoStar, saved.levelsData["Level2"].state);
		Assert.Equal(score, saved.globalScore);
		Assert.Equal(score, saved.worldPoints["WORLD_1"]);
		Assert.Equal(new[] { "reportScore WORLD_1_SCORE " + score, "reportScore TOTAL_SCORE " + score }, GameCenterBinding.log);

		ScoreAction row = UnityEngine.Object.FindObjectsOfType(typeof(ScoreAction)).Cast<ScoreAction>().Single(a => a.gameObject.activeSelf);
		Assert.Equal(new[] { "Braking", "10", "m", score.ToString() }, new[] { Text(row.actionName), Text(row.scoreAmount), Text(row.scoreUnit), Text(row.scorePoints) });
		Assert.Equal(score.ToString(), Text(Panel.totalScore));
		Assert.True(Panel.star1.activeSelf && !Panel.star2.activeSelf);
		Assert.True(Panel.highScore.activeInHierarchy && Panel.levelUnlocked.activeInHierarchy);
		Assert.Equal(score.ToString(), Text(Panel.globalScore));
		Assert.Equal("1", Text(Panel.levelName));
		Assert.Equal("I scored " + score + " points in World 1, level 1.", Panel.facebookPostScores.GetComponent<FacebookPost>().postMessage);
		Assert.Empty(IABAndroid.log);
	}

	// Landing in the pit, which is not safe ground.
	[Fact]
	public void CrashOnUnsafeGroundDropsTheRiderInSlowMotionAndOpensTheFailurePanel()
	{
		StartRide();
		Ride(55, 0.5f);
		Ride(62, 3f);
		Ride(70, -9.5f);
		Assert.Equal(GameMode.GameState.FALLING, State);
		Assert.False(L.bikeInput.enabled);
		Assert.False(L.Hud.accelerateButton.gameObject.activeSelf);
		GameObject ragdoll = GameObject.FindGameObjectWithTag("Ragdoll");
		Assert.True(ragdoll.activeInHierarchy);
		Assert.False(L.Driver != null && L.Driver.gameObject.activeInHierarchy);
		Step(0.4f);
		Assert.Equal(0.3f, Time.timeScale, 2);
		ragdoll.GetComponentInChildren<Rigidbody>().velocity = Vector3.zero;
		Step(6f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(GameMode.GameState.END_GAME, State);
		Assert.True(Panel.failed.activeInHierarchy && Panel.retryButton.gameObject.activeInHierarchy);
		Assert.False(Panel.background.gameObject.activeInHierarchy);
		Assert.False(Panel.nextButton.collider.enabled);
		Assert.Equal("4", Text(Panel.nextButton.transform.GetChild(0)));
		Assert.Equal(LevelData.LEVEL_STATE.NoStar, Saved.levelsData["Level1"].state);
		Assert.False(Saved.levelsData.ContainsKey("Level2"));
	}

	// At the world's last level, retry from the failure panel until no retry is left, then skip to the next
	// level, which opens the next world from the main menu.
	[Fact]
	public void RetryReloadsTheLevelAndSkippingTheLastLevelOfAWorldGoesToTheMenu()
	{
		StartRide("Level12");
		for (int left = 4; left > 0; left--)
		{
			Crash();
			Assert.Equal(left.ToString(), Text(Panel.nextButton.transform.GetChild(0)));
			Tap(Panel.retryButton, HudCamera);
			Step(3f);
			Assert.Equal("Level12", Application.loadedLevelName);
			Assert.Equal(GameMode.GameState.MOVE_CAMERA, State);   // the tutorial only once
			Tap(L.Hud.accelerateButton, HudCamera);
		}
		Crash();
		Assert.True(Panel.nextButton.collider.enabled);
		Assert.False(Panel.nextButton.transform.GetChild(0).gameObject.activeSelf);
		Tap(Panel.nextButton, HudCamera);
		Step();
		Assert.Equal("MainMenu", Application.loadedLevelName);
		MainMenu menu = (MainMenu)UnityEngine.Object.FindObjectOfType(typeof(MainMenu));
		Assert.True(menu.worlds[1].newWorldUnlocked.gameObject.activeSelf);
	}

	[Fact]
	public void PauseStopsTimeTogglesControlAndLooserModeSavedAndGoesBackToLevelSelection()
	{
		EngineHost.RegisterScene("LevelSelectionWorld1", () => Scenes.Make("LevelSelection"));
		StartRide();
		Pause pause = L.Hud.pauseScreen;
		Tap(L.Hud.pauseButton, HudCamera);
		Step(0.6f);
		Assert.True(pause.gameObject.activeInHierarchy && Mode.isPaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(L.Hud.brakeButton.gameObject.activeSelf);

		Tap(pause.control, HudCamera);
		Tap(pause.difficulty, HudCamera);
		Assert.True(Saved.controlWithAccelerometer && Saved.looserModeActivated);
		Assert.True(UnityEngine.Object.FindObjectOfType(typeof(AntiRollBars)) is AntiRollBars bars && bars.enabled);

		Tap(pause.continueButton, HudCamera);
		Step(0.6f);
		Assert.False(pause.gameObject.activeSelf || Mode.isPaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(L.Hud.brakeButton.gameObject.activeSelf);
		Assert.False(L.Hud.leanFowardButton.gameObject.activeSelf);

		Tap(L.Hud.pauseButton, HudCamera);
		Step(0.6f);
		Tap(pause.selectLevelButton, HudCamera);
		Step();
		Assert.Equal("LevelSelectionWorld1", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	// GameMode's coin cap and multipliers: coins stop adding at allCoinsScore (1000), a multiplier scales its item's
	// score and shows on its HUD point, and the saved score is the sum.
	[Fact]
	public void CoinsStopAtTheirCapAndAMultiplierScalesItsItem()
	{
		StartRide();
		for (int i = 0; i < 4; i++) Mode.AddPoints(ScorePoint.PointTypes.COINS, 300);
		Mode.AddPoints(ScorePoint.PointTypes.FLIP, 500);
		Mode.MultiplyPoints(ScorePoint.PointTypes.FLIP, 2);
		Mode.MultiplyPoints(ScorePoint.PointTypes.WHEELIE, 3);
		Step(0.5f);
		Assert.Contains(L.Hud.visualPoints, p => Text(p.scoreType) == "Coins" && Text(p.scoreText) == "x4");
		Assert.Contains(L.Hud.visualPoints, p => Text(p.scoreType) == "Flip" && p.multiplier.gameObject.activeSelf && Text(p.multiplier) == "x2");
		Assert.DoesNotContain(L.Hud.visualPoints, p => Text(p.scoreType) == "Wheelie");
		StopAt(195);
		Assert.Equal(1000 + 1000 + 2000, Saved.levelsData["Level1"].mainScore);
	}

	static bool WinOffersTheShop(string level)
	{
		StartRide(level);
		StopAt(180);
		Assert.True(Panel.star1.activeSelf);
		return Panel.dareDevilShop.shopPopUp.activeSelf;
	}

	// GameOver's shop counter: levels 1 to 5 and a purchased game are exempt; otherwise the first win offers the shop,
	// then every fourth (Blackboard's openShopCounter is 3).
	[Fact]
	public void TheShopIsOfferedOnTheFirstWinPastLevelFiveThenEveryFourthUnlessPurchased()
	{
		Assert.False(WinOffersTheShop("Level5"));
		Blackboard.Instance.saveData.gamePurchased = true;
		Blackboard.Instance.SaveGame();
		Assert.False(WinOffersTheShop("Level7"));
		Blackboard.Instance.saveData.gamePurchased = false;
		Blackboard.Instance.SaveGame();
		Assert.Equal(new[] { true, false, false, false, true }, Enumerable.Range(0, 5).Select(i => WinOffersTheShop("Level7")));
		Assert.Equal(2, IABAndroid.log.Count(e => e.StartsWith("init")));
	}

	// The failure panel's skip-level count: a purchased game has 3 retries (2 left after a failure) and Next waits;
	// with the next level open, Next is free, shows no count and loads it.
	[Fact]
	public void FailurePanelCountsPurchasedRetriesAndFreesNextWhenTheNextLevelIsOpen()
	{
		EngineHost.RegisterScene("Level2", () => Scenes.BuildLevel1());
		Blackboard.Instance.saveData.gamePurchased = true;
		SaveLevel("Level1", LevelData.LEVEL_STATE.NoStar, 0);
		StartRide();
		Crash();
		Assert.False(Panel.nextButton.collider.enabled);
		Assert.Equal("2", Text(Panel.nextButton.transform.GetChild(0)));
		SaveLevel("Level2", LevelData.LEVEL_STATE.NoStar, 0);
		StartRide();
		Crash();
		Assert.True(Panel.nextButton.collider.enabled);
		Assert.False(Panel.nextButton.transform.GetChild(0).gameObject.activeSelf);
		Tap(Panel.nextButton, HudCamera);
		Step();
		Assert.Equal("Level2", Application.loadedLevelName);

		// The skip pop-up, refused and opened again, skips once
		EngineHost.RegisterScene("Level3", () => Scenes.BuildLevel1());
		Step(3f);
		SkipLevelPopUp skip = L.Hud.nextLevelPopUp;
		skip.Open();
		Tap(skip.no, HudCamera);
		skip.Open();
		Tap(skip.yes, HudCamera);
		Step();
		Assert.Equal("Level3", Application.loadedLevelName);
		Assert.Single(FlurryAndroid.log, e => e.StartsWith("logEvent SkipLevel"));
	}

	// Pause's time scale: pausing in the crash's slow motion still stops time, and closing gives normal time back.
	[Fact]
	public void PausingDuringSlowMotionStopsTimeAndClosingRestoresIt()
	{
		StartRide();
		Ride(62, 3f);
		Ride(70, -9.5f);
		Step(0.4f);
		Assert.Equal(0.3f, Time.timeScale, 2);
		Tap(L.Hud.pauseButton, HudCamera);
		Step(1f);
		Assert.Equal(0f, Time.timeScale);
		Tap(L.Hud.pauseScreen.continueButton, HudCamera);
		Step(1f);
		Assert.Equal(1f, Time.timeScale);
	}

	// Crash sources: a flame crashes the bike and sets the rider's ragdoll on fire; then a burning ragdoll bone falling
	// into water splashes and floats.
	[Fact]
	public void AFlameCrashesTheBikeAndSetsTheRagdollOnFireAndTheRagdollFloatsInWater()
	{
		GrowingFlame flame = null;
		WaterPhysics water = null;
		EngineHost.RegisterScene("Level1", () =>
		{
			Scenes.BuildLevel1();
			Transform prefabs = Scenes.PrefabHolder();
			flame = Scenes.Trigger<GrowingFlame>("Flame", null, new Vector3(30, 1, 0), new Vector3(1, 4, 1));
			flame.gameObject.AddComponent<AudioSource>();
			flame.flameParticles = Scenes.Make("Flames", flame.transform).AddComponent<ParticleSystem>();
			flame.particleOnTouch = Scenes.Make("Burning", prefabs);
			flame.delay = 100f;
			water = Scenes.Trigger<WaterPhysics>("Water", null, new Vector3(70, -8, 0), new Vector3(20, 4, 10));
			water.waterSplashObject = Scenes.Make("Splash", prefabs);
		});
		StartRide();
		Enter(flame);
		Assert.Equal(GameMode.GameState.FALLING, State);
		Transform hips = GameObject.FindGameObjectWithTag("Ragdoll").transform.GetChild(0);
		Assert.True(hips.parent.GetComponent<RagdollController>().fire.gameObject.activeInHierarchy);
		Assert.Equal("Burning(Clone)", hips.GetChild(0).name);

		Scenes.Box(hips.parent.gameObject, Vector3.one);
		Enter(water, hips.parent);   // the ragdoll itself, with nothing listening for its fall
		Scenes.Box(hips.gameObject, Vector3.one);
		Enter(water, hips);
		Step();
		Assert.Equal(1000f, hips.rigidbody.mass);
		Assert.Single(GameObject.FindObjectsOfType(typeof(Transform)).Cast<Transform>(), t => t.name == "Splash(Clone)");
	}

	[Fact]
	public void AUfoRayStaysOffForItsStartDelayThenRunsItsFullOnPhase()
	{
		OvniBehaviour ufo = null;
		EngineHost.RegisterScene("Level1", () =>
		{
			Scenes.BuildLevel1();
			GameObject go = Scenes.Make("Ufo", null, new Vector3(30, 10, 0));
			go.AddComponent<AudioSource>();
			ufo = go.AddComponent<OvniBehaviour>();
			ufo.weapon = Scenes.Make("Weapon", go.transform).transform;
			ufo.particleOnHit = Scenes.Make("Sparks", Scenes.PrefabHolder());
			ufo.particleOnHit.AddComponent<ParticleSystem>();
			ufo.onRayEffect = Scenes.Make("Glow", go.transform);
			ufo.onRayEffect.AddComponent<ParticleSystem>();
			ufo.enableRotation = false;
			ufo.startDelay = 3;
			ufo.timeOn = 2;
			ufo.timeOff = 1;
		});
		Application.LoadLevel("Level1");
		Renderer ray = ufo.GetComponent<LineRenderer>();
		Step(2f);
		Assert.False(ray.enabled);
		Step(1.5f);
		Assert.True(ray.enabled);
		Step(1f);
		Assert.True(ray.enabled);
		Step(1f);
		Assert.False(ray.enabled);
	}
}
