// The menus: saving, the main menu's worlds, level selection, options, credits and scene transitions.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using State = LevelData.LEVEL_STATE;

/// <summary>
/// Each test starts from GameTest's fresh engine, empty save folder and reset statics, so every
/// save file read here was written during the same test. The constructor registers only the scenes
/// this class needs; MainMenu is loaded but not registered here.
/// </summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// Assigned by BuildOptions when the "Options" scene is built. The scene lambda captures this
	/// instance, so the field belongs to the running test and is only set after Load("Options").
	/// </summary>
	Options options;

	public MenuTests()
	{
		for (int i = 1; i <= 3; i++)
		{
			// A C# for loop shares one variable across all iterations, so without this copy every
			// lambda would build world 4. The copy gives each scene its own 1, 2 or 3.
			int world = i;
			EngineHost.RegisterScene("LevelSelectionWorld" + world, () => BuildLevelSelection(world));
		}
		// Level2 to Level36 are the other 35 of 3 worlds × 12 levels. Each is an empty scene
		// holding one object named after the level, which is enough for the tests that only check
		// Application.loadedLevelName.
		for (int i = 2; i <= 36; i++)
		{
			// Declared inside the loop body, so each lambda captures its own name.
			string level = "Level" + i;
			EngineHost.RegisterScene(level, () => Scenes.Make(level));
		}
		EngineHost.RegisterScene("Options", () => BuildOptions());
	}

	// ---- helpers ----

	static string SavePath { get { return Application.persistentDataPath + "/" + Environment.UserName + ".json"; } }
	/// <summary>
	/// Reads the file back through DataStore under the same user name the game saves with. This
	/// shows what actually reached disk, not the in-memory saveData.
	/// </summary>
	static DareDevilSaveData SavedFile() { return new DataStore<DareDevilSaveData>().Retrieve(Environment.UserName); }

	// The settings prefab, before Blackboard.Instance copies it.
	static Blackboard Settings { get { return ((GameObject)Resources.Load("Blackboard")).GetComponent<Blackboard>(); } }

	// A new run of the game: the objects that live across scenes go, and the next Blackboard loads the save file.
	static Blackboard Restart()
	{
		// DestroyImmediate removes the objects now rather than at the end of the frame. The
		// Blackboard.Instance read two lines down therefore runs with the old Blackboard already
		// gone.
		Object.DestroyImmediate(SoundManager.Instance.gameObject);
		Object.DestroyImmediate(MusicManager.Instance.gameObject);
		Object.DestroyImmediate(Blackboard.Instance.gameObject);
		return Blackboard.Instance;
	}

	/// <summary>
	/// Writes straight into the in-memory save and replaces any entry for the level, leaving
	/// mainScore at 0. Nothing reaches the file unless SaveGame is called, so scenes loaded
	/// afterwards see these states only through Blackboard.Instance.
	/// </summary>
	static void SetLevels(State state, params int[] levels)
	{
		foreach (int level in levels)
			Blackboard.Instance.saveData.levelsData["Level" + level] = new LevelData { name = "Level" + level, state = state };
	}

	static void Load(string scene)
	{
		Application.LoadLevel(scene);
		// A tenth of a second of frames lets the new scene's start-up code run before the caller
		// asserts on it.
		Step(0.1f);
	}

	/// <summary>
	/// Camera.main finds the camera that MenuCamera tags "MainCamera". Each tap is two frames long,
	/// pressed then released.
	/// </summary>
	static void TapOn(Component target) { Tap(target, Camera.main); }

	/// <summary>
	/// Worlds are numbered from 1 in the tests but stored from index 0, so World(1) is worlds[0].
	/// </summary>
	static WorldInfo World(int number) { return ((MainMenu)Object.FindObjectOfType(typeof(MainMenu))).worlds[number - 1]; }
	// An object by its path from an active root: its children may be inactive.
	static GameObject Find(string path)
	{
		// Splits at the first '/' only. "LevelSelection/HudButtons/ButtonBack" gives the root
		// "LevelSelection" and the rest "HudButtons/ButtonBack". transform.Find resolves that rest
		// through inactive children too. GameObject.Find only sees active objects, so the root
		// must be active.
		string[] parts = path.Split(new[] { '/' }, 2);
		GameObject root = GameObject.Find(parts[0]);
		// A path with no '/', such as "Level13", returns the root itself.
		return parts.Length == 1 ? root : root.transform.Find(parts[1]).gameObject;
	}
	/// <summary>
	/// One character per star toggle: "*" when its state is "On", "-" otherwise. A OneStar level
	/// reads "*--".
	/// </summary>
	static string Stars(GameObject level) { return string.Concat(level.GetComponent<SelectLevelInfo>().starsButton.Select(s => s.GetCurrentState() == "On" ? "*" : "-")); }

	static void MenuCamera()
	{
		Camera camera = Scenes.Make("Camera", null, new Vector3(0, 0, -10), true, "MainCamera").AddComponent<Camera>();
		camera.orthographic = true;
		// An orthographic size is half the visible height, so the view spans 768 units vertically,
		// from y -384 to 384. The buttons placed at y ±330 and ±300 fall inside it.
		camera.orthographicSize = 384;
	}

	// LevelSelectionWorldN: a 4 x 2 grid a page; SelectLevel finds its buttons under "<name>/HudButtons".
	static void BuildLevelSelection(int world)
	{
		Scenes.AddInputManager();
		MenuCamera();
		// The level and page-marker templates sit under the prefab holder. The tests never look
		// them up; they find the objects SelectLevel creates, named "Level1", "PageMarker1" and so
		// on.
		Transform prefabs = Scenes.PrefabHolder();
		GameObject root = Scenes.Make("LevelSelection");
		GameObject hud = Scenes.Make("HudButtons", root.transform);
		// These three names are what SelectLevel looks up under "HudButtons", so renaming them
		// breaks the lookup.
		Scenes.Button("ButtonBack", hud.transform, -450, 330);
		Scenes.Button("ButtonArrowLeft", hud.transform, -450, -300);
		Scenes.Button("ButtonArrowRight", hud.transform, 450, -300);

		GameObject level = Scenes.Make("LevelInfo", prefabs);
		// A 150 × 150 box gives the template a collider for taps. The tests' collider.enabled
		// checks on Level13 and Level14 also rely on it.
		Scenes.Box(level, new Vector3(150, 150, 1));
		level.AddComponent<MeshButton>();
		DareDevilSelectLevelInfo info = level.AddComponent<DareDevilSelectLevelInfo>();
		info.goldBackground = Scenes.Make("Gold", level.transform);
		info.lockedObject = Scenes.Make("Locked", level.transform);
		info.bailOutIcon = Scenes.Make("BailOut", level.transform);
		// Three toggles with the states "Off" and "On", placed 30 units apart. Stars() relies on
		// the state name "On".
		info.starsButton = Enumerable.Range(0, 3).Select(i => Scenes.Toggle("Star" + i, level.transform, i * 30, -50, "Off", "On")).ToArray();
		info.levelNumber = Scenes.Make("Number", level.transform).AddComponent<exSpriteFont>();

		Transform first = Scenes.Make("First", root.transform, new Vector3(-300, 150, 0)).transform;
		Transform markers = Scenes.Make("Markers", root.transform, new Vector3(0, -330, 0)).transform;
		exSpriteFont totalStars = Scenes.Text("TotalStars", root.transform).GetComponent<exSpriteFont>();
		exSpriteFont title = Scenes.Text("Title", root.transform).GetComponent<exSpriteFont>();
		SelectLevel select = root.AddComponent<SelectLevel>();
		select.worldNumber = world;
		select.levelInfoObject = level;
		select.firstElementPosition = first;
		select.pageMarkersPosition = markers;
		// 4 per row and 2 rows give 8 levels a page. World 1's 12 levels therefore fill two pages:
		// Level8 ends page 1 and Level9 opens page 2, which is why two page markers exist.
		select.numberOfElementsPerRow = 4;
		select.numberOfColumns = 2;
		select.horizontalDistanceBetweenElements = 200;
		select.verticalDistanceBetweenElements = 200;
		// The marker template uses the same "Off"/"On" states that the page test concatenates, for
		// example "OnOff" on page 1.
		select.pageMarker = Scenes.Toggle("PageMarker", prefabs, 0, 0, "Off", "On").gameObject;
		select.distanceBetweenPageMarkers = 30;
		select.totalStars = totalStars;
		select.worldTitle = title;
	}

	// The options panel (closed buttons under the open button) and the credits screen it opens.
	void BuildOptions()
	{
		Scenes.AddInputManager();
		MenuCamera();
		GameObject root = Scenes.Make("Options");
		exSpriteBorder background = Scenes.Make("OptionsBackground", root.transform, new Vector3(300, 300, 15)).AddComponent<exSpriteBorder>();
		background.width = background.height = 100;
		// The open button sits at (300, 300). The sound, more-games and credits buttons are placed
		// beneath it at y 0, -100 and -200 and stay hidden until it is tapped.
		SpriteButton open = Scenes.Button("Open", root.transform, 300, 300);
		Transform extendTo = Scenes.Make("ExtendTo", root.transform, new Vector3(300, 100, 10)).transform;
		ToggleSpriteButton sound = Scenes.Toggle("Sound", root.transform, 300, 0, "SoundOff", "SoundOn");
		// The test after a restart finds the playing click by this clip name.
		sound.buttonClickSound = new AudioClip { name = "Click", length = 0.1f };
		SpriteButton moreGames = Scenes.Button("MoreGames", root.transform, 300, -100);
		SpriteButton creditsButton = Scenes.Button("Credits", root.transform, 300, -200);

		// The last argument creates the credits root inactive. Only tapping the Credits button
		// shows it.
		GameObject creditsRoot = Scenes.Make("CreditsScreen", null, Vector3.zero, false);
		Credits credits = creditsRoot.AddComponent<Credits>();
		// The two reference texts at x -150 and 150 set the two columns. The credits test expects
		// names alternating between exactly these x positions.
		credits.referenceName1 = Scenes.Text("Name1", creditsRoot.transform);
		credits.referenceName1.transform.localPosition = new Vector3(-150, 300, 0);
		credits.referenceName2 = Scenes.Text("Name2", creditsRoot.transform);
		credits.referenceName2.transform.localPosition = new Vector3(150, 300, 0);
		credits.scrollableNode = Scenes.Make("Scroll", creditsRoot.transform).transform;
		credits.companyLogo = Scenes.Make("Logo", credits.scrollableNode).transform;
		credits.companyLogo.gameObject.AddComponent<MeshRenderer>();
		credits.backButton = Scenes.Button("Back", creditsRoot.transform, -450, 330);
		// These are out of surname order, so the order the test expects (by the second word)
		// proves the screen sorts them.
		credits.names = new[] { "Carl Zeta", "Ana Beta", "Bob Alpha", "Dan Gamma" };
		credits.initialOffset = 800;
		credits.scrollSpeed = 400;

		// Options is added last, once every object its fields point at exists.
		options = root.AddComponent<Options>();
		options.openOptions = open;
		options.extendToPosition = extendTo;
		options.toggleSoundButton = sound;
		options.moreGamesButton = moreGames;
		options.creditsButton = creditsButton;
		options.creditsScreen = credits;
	}

	[Fact]
	public void ProgressSurvivesARestartThroughTheSaveFile()
	{
		Blackboard blackboard = Blackboard.Instance;
		LevelInfo info = Scenes.Make("LevelInfo").AddComponent<LevelInfo>();
		info.star1Points = 100; info.star2Points = 200; info.star3Points = 300;
		// With thresholds of 100, 200 and 300, a score of 250 clears the second but not the third,
		// giving TwoStars. The same 250 goes to the world's points and the global score.
		blackboard.saveData.AddPoints(250, "Level1", info, "WORLD_1");
		blackboard.saveData.UnlockLevel("Level2");
		blackboard.saveData.looserModeActivated = true;
		blackboard.SaveGame();

		// The restarted Blackboard must take everything from the file. firstExecution is false
		// because the file now exists.
		DareDevilSaveData loaded = Restart().saveData;
		Assert.False(Blackboard.Instance.firstExecution);
		Assert.Equal(State.TwoStars, loaded.levelsData["Level1"].state);
		Assert.Equal(250, loaded.levelsData["Level1"].mainScore);
		Assert.Equal(State.NoStar, loaded.levelsData["Level2"].state);
		Assert.Equal(250, loaded.worldPoints["WORLD_1"]);
		Assert.Equal(250, loaded.globalScore);
		Assert.True(loaded.looserModeActivated);
		Assert.False(loaded.gamePurchased);
	}

	// With saving off nothing but the first empty save reaches the file; disableAds buys the game.
	[Fact]
	public void SavingOffKeepsTheFileAndDisableAdsMarksTheGamePurchased()
	{
		// Changes the prefab before Blackboard.Instance is first read. Changed afterwards, the
		// copy this test uses would not see it.
		Settings.enableSaveGame = false;
		Settings.disableAds = true;
		Blackboard blackboard = Blackboard.Instance;
		Assert.True(blackboard.saveData.gamePurchased);
		Assert.True(blackboard.saveData.levelsData.ContainsKey("Level1"));
		blackboard.saveData.UnlockLevel("Level2");
		blackboard.SaveGame();
		DareDevilSaveData file = SavedFile();
		// Only the first, empty save reaches the file: no levels, and no purchase flag even though
		// the in-memory save has one.
		Assert.Empty(file.levelsData);
		Assert.False(file.gamePurchased);
	}

	// A missing save file: a new save with Level1 and a first execution. An empty one is read as no save at all.
	[Fact]
	public void AMissingOrEmptySaveFileStartsANewGame()
	{
		Assert.True(Blackboard.Instance.firstExecution);
		// The missing file is logged as an error, which GameTest collects without failing the
		// test. Only logged exceptions fail it.
		Assert.Contains(errors, e => e.EndsWith(" not found"));
		Assert.Equal(State.NoStar, SavedFile().levelsData["Level1"].state);

		SetLevels(State.ThreeStars, 1);
		Blackboard.Instance.SaveGame();
		// An empty file after a real save. Restart must read it as no save at all and write a new
		// one with Level1 at NoStar.
		File.WriteAllText(SavePath, "");
		Blackboard blackboard = Restart();
		Assert.True(blackboard.firstExecution);
		Assert.Equal(State.NoStar, blackboard.saveData.levelsData["Level1"].state);
		Assert.Equal(State.NoStar, SavedFile().levelsData["Level1"].state);
	}

	// Stars follow the best score; a lower or equal score changes nothing and says so; the world's score grows by each improvement.
	[Fact]
	public void AddPointsKeepsTheBestScoreAndItsStars()
	{
		SaveData save = Blackboard.Instance.saveData;
		LevelInfo info = Scenes.Make("LevelInfo").AddComponent<LevelInfo>();
		info.star1Points = 100; info.star2Points = 200; info.star3Points = 300;
		// Each tuple holds a score, whether it should beat the record, and the stars expected
		// after it. After 300, neither a lower 120 nor an equal 300 counts as better.
		var runs = new[] { (50, true, State.NoStar), (100, true, State.OneStar), (200, true, State.TwoStars), (300, true, State.ThreeStars), (120, false, State.ThreeStars), (300, false, State.ThreeStars) };
		foreach (var (score, improves, state) in runs)
		{
			Assert.Equal(improves, save.AddPoints(score, "Level1", info, "WORLD_1"));
			Assert.Equal(state, save.levelsData["Level1"].state);
		}
		Assert.Equal(300, save.levelsData["Level1"].mainScore);
		save.UnlockLevel("Level2");
		save.AddPoints(150, "Level2", info, "WORLD_1");
		// The two levels' best scores add up: 300 + 150 = 450.
		Assert.Equal(450, save.globalScore);
		Assert.Equal(450, save.worldPoints["WORLD_1"]);
	}

	// Levels are numbered across the worlds of the levels definition (12 each); nothing past the last level unlocks.
	[Fact]
	public void LevelNumbersFollowTheWorldsOfTheLevelsDefinition()
	{
		SaveData save = Blackboard.Instance.saveData;
		Assert.Equal("Level13", SaveData.GetNextLevel("Level12"));
		// A scene that is not a level has no next level and gives an empty string.
		Assert.Equal("", SaveData.GetNextLevel("MainMenu"));
		Assert.Equal(5, SaveData.GetRelativeLevelNumber("WORLD_1", "Level5"));
		// Level13 is the first level of world 2 (13 − 12), and Level36 is the twelfth of world 3
		// (36 − 24).
		Assert.Equal(1, SaveData.GetRelativeLevelNumber("WORLD_2", "Level13"));
		Assert.Equal(12, SaveData.GetRelativeLevelNumber("WORLD_3", "Level36"));
		Assert.True(save.UnlockLevel("Level36"));
		Assert.False(save.UnlockLevel("Level37"));
		Assert.False(save.levelsData.ContainsKey("Level37"));
		SetLevels(State.ThreeStars, 12);
		SetLevels(State.TwoStars, 13);
		SetLevels(State.OneStar, 25);
		// Level12 belongs to world 1, Level13 to world 2 and Level25 to world 3, so each world
		// counts only its own level's stars: 3, 2 and 1.
		Assert.Equal(new[] { 3, 2, 1 }, new[] { 1, 2, 3 }.Select(save.GetCurrentStarsInWorld));
	}

	[Fact]
	public void MainMenuShowsWorldsStarsLocksAndOpensALevelSelection()
	{
		SetLevels(State.ThreeStars, 1);
		SetLevels(State.TwoStars, 2);
		Blackboard.Instance.nextUnlockedWorld = 1;
		Load("MainMenu");
		// Three stars plus two stars give 5 out of 12 levels × 3 = 36.
		Assert.Equal("5/36", World(1).currentStars.GetText());
		Assert.False(World(1).transform.FindChild("Locked").gameObject.activeSelf);
		Assert.True(World(2).transform.FindChild("Locked").gameObject.activeSelf);
		Assert.False(World(2).collider.enabled);
		Assert.True(World(2).newWorldUnlocked.gameObject.activeSelf);
		// Showing world 2's "new world" mark consumes the counter, so the mark would not show
		// again on the next menu load.
		Assert.Equal(0, Blackboard.Instance.nextUnlockedWorld);

		// The premium world tells how it opens
		UnlockWorldPopUp popUp = World(3).unlockWorldPopUp;
		Assert.False(popUp.panel.activeSelf);
		TapOn(World(3).worldButton[0]);
		Assert.True(popUp.panel.activeSelf);
		Assert.Equal("Buy the game, or collect 48 helmets and post on Facebook, to unlock this world. You have 5.", popUp.message.GetText());
		TapOn(popUp.closeButton);
		Assert.False(popUp.panel.activeSelf);

		TapOn(World(1).worldButton[0]);
		Assert.Equal("LevelSelectionWorld1", Application.loadedLevelName);
	}

	// World 2 starts at Level13: Level12 leaves it locked (its button does nothing), Level13 opens it.
	[Fact]
	public void World2OpensWithLevel13()
	{
		// Three stars on all twelve levels of world 1 still leave world 2 locked. The test shows
		// it opens only once Level13 is in the save.
		SetLevels(State.ThreeStars, Enumerable.Range(1, 12).ToArray());
		Load("MainMenu");
		Assert.True(World(2).transform.FindChild("Locked").gameObject.activeSelf);
		TapOn(World(2).worldButton[0]);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		SetLevels(State.NoStar, 13);
		Load("MainMenu");
		Assert.False(World(2).transform.FindChild("Locked").gameObject.activeSelf);
		Assert.Equal("0/36", World(2).currentStars.GetText());
		TapOn(World(2).worldButton[0]);
		Assert.Equal("LevelSelectionWorld2", Application.loadedLevelName);
		// The number is relative to the world, so Level13 shows "1". Level14 has no save entry, so
		// its collider stays off.
		Assert.Equal("1", Find("Level13").GetComponent<SelectLevelInfo>().levelNumber.text);
		Assert.True(Find("Level13").collider.enabled);
		Assert.False(Find("Level14").collider.enabled);
	}

	// The premium world 3 opens when bought, or with 48 helmets from worlds 1 and 2 and a Facebook post; else its pop-up.
	[Fact]
	public void PremiumWorldNeedsThePurchaseOrHelmetsAndAPost()
	{
		// Levels 1 to 15 at three stars give 45 helmets. Level16, the fourth level of world 2,
		// adds 3 or 2, giving 48 or 47. Level25 is world 3's first level.
		SetLevels(State.ThreeStars, Enumerable.Range(1, 15).ToArray());
		SetLevels(State.NoStar, 25);
		// Each case is Level16's stars, the Facebook post, the purchase, and whether world 3
		// opens. 48 with a post opens it; 48 without a post or 47 with one do not; a purchase
		// opens it even at 45.
		var cases = new[] { (State.ThreeStars, true, false, true), (State.ThreeStars, false, false, false), (State.TwoStars, true, false, false), (State.NoStar, false, true, true) };
		foreach (var (level16, posted, purchased, opens) in cases)
		{
			SetLevels(level16, 16);
			Blackboard.Instance.saveData.postedOnfacebook = posted;
			Blackboard.Instance.saveData.gamePurchased = purchased;
			Load("MainMenu");
			Assert.Equal(!opens, World(3).premiumLockObject.activeSelf);
			UnlockWorldPopUp popUp = World(3).unlockWorldPopUp;
			TapOn(World(3).worldButton[0]);
			Assert.Equal(opens ? "LevelSelectionWorld3" : "MainMenu", Application.loadedLevelName);
			if (!opens) Assert.True(popUp.panel.activeSelf);
		}
	}

	[Fact]
	public void LevelGridShowsStarsLocksAndLoadsTheTappedLevel()
	{
		SetLevels(State.ThreeStars, 1);
		SetLevels(State.OneStar, 2);
		SetLevels(State.NoStar, 6);
		// Three stars plus one star make "4/36". Level3 has no save entry and shows its lock;
		// Level6, saved at NoStar, shows the bail-out icon.
		Load("LevelSelectionWorld1");
		Assert.Equal("World 1", Find("LevelSelection/Title").GetComponent<exSpriteFont>().text);
		Assert.Equal("4/36", Find("LevelSelection/TotalStars").GetComponent<exSpriteFont>().text);
		Assert.Equal("***", Stars(Find("Level1")));
		Assert.True(Find("Level1/Gold").activeSelf);
		Assert.Equal("*--", Stars(Find("Level2")));
		Assert.False(Find("Level2/Gold").activeSelf);
		Assert.False(Find("Level2/BailOut").activeSelf);
		Assert.True(Find("Level6/BailOut").activeSelf);
		Assert.True(Find("Level3/Locked").activeSelf);
		Assert.False(Find("Level2/Locked").activeSelf);

		// A tap on a locked level leaves the selection scene loaded.
		TapOn(Find("Level3").transform);
		Assert.Equal("LevelSelectionWorld1", Application.loadedLevelName);
		TapOn(Find("Level2").transform);
		Assert.Equal("Level2", Application.loadedLevelName);
	}

	// The last level of the first page plays; the second page's levels wait for their page; the arrows, markers and back.
	[Fact]
	public void LevelPagesEnableOnlyTheirOwnLevels()
	{
		// Twelve open levels fill both pages. Only page 1's eight take taps until its page is
		// shown.
		SetLevels(State.NoStar, Enumerable.Range(1, 12).ToArray());
		Load("LevelSelectionWorld1");
		SpriteButton left = Find("LevelSelection/HudButtons/ButtonArrowLeft").GetComponent<SpriteButton>();
		SpriteButton right = Find("LevelSelection/HudButtons/ButtonArrowRight").GetComponent<SpriteButton>();
		Func<string> markers = () => Find("LevelSelection/PageMarker1").GetComponent<ToggleSpriteButton>().GetCurrentState() + Find("LevelSelection/PageMarker2").GetComponent<ToggleSpriteButton>().GetCurrentState();
		Assert.True(Find("Level8").GetComponent<MeshButton>().Enable);
		Assert.False(Find("Level9").GetComponent<MeshButton>().Enable);
		Assert.Equal("OnOff", markers());
		Assert.False(left.gameObject.activeSelf);

		TapOn(right);
		// Three seconds let the page change finish before the markers and buttons are checked.
		Step(3f);
		Assert.Equal("OffOn", markers());
		Assert.True(left.gameObject.activeSelf);
		Assert.False(right.gameObject.activeSelf);
		Assert.False(Find("Level8").GetComponent<MeshButton>().Enable);
		Assert.True(Find("Level12").GetComponent<MeshButton>().Enable);

		TapOn(left);
		Step(3f);
		Assert.Equal("OnOff", markers());
		TapOn(Find("Level8").transform);
		Assert.Equal("Level8", Application.loadedLevelName);

		// Reloading returns to page 1 before testing the back button.
		Load("LevelSelectionWorld1");
		TapOn(Find("LevelSelection/HudButtons/ButtonBack").transform);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void OptionsOpenSwitchSoundOffOpenMoreGamesAndClose()
	{
		Load("Options");
		Assert.False(options.toggleSoundButton.gameObject.activeSelf);
		TapOn(options.openOptions);
		// One second lets the opening finish before the revealed buttons are checked.
		Step(1f);
		Assert.True(options.toggleSoundButton.gameObject.activeSelf);

		TapOn(options.toggleSoundButton);
		Assert.Equal("SoundOff", options.toggleSoundButton.GetCurrentState());
		Assert.False(SoundManager.Instance.gameObject.activeSelf);
		Assert.Equal(0f, MusicManager.Instance.audio.volume);
		// Switching sound off is saved at once: both volumes are 0 in the file.
		Assert.Equal(0f, SavedFile().soundVolume);
		Assert.Equal(0f, SavedFile().musicVolume);

		TapOn(options.moreGamesButton);
		Assert.Equal(new[] { "http://games.example/blog/" }, Application.openedURLs);

		// A second tap on the open button closes the panel and hides its buttons again.
		TapOn(options.openOptions);
		Step(1f);
		Assert.False(options.moreGamesButton.gameObject.activeSelf);

		TapOn(options.openOptions);
		Step(1f);
		TapOn(options.creditsButton);
		Step(1.5f);
		Assert.True(options.creditsScreen.gameObject.activeSelf);
	}

	// Sound off is kept by the next run: the toggle shows it and the music stays silent; switched on, music and sounds come back.
	[Fact]
	public void SoundOffSurvivesARestartAndComesBackOn()
	{
		// Sound is switched off before the restart, so the restarted managers and the toggle must
		// get the off state from the save file.
		Blackboard.Instance.SetSoundState(false);
		Restart();
		Load("Options");
		Assert.Equal("SoundOff", options.toggleSoundButton.GetCurrentState());
		Assert.False(SoundManager.Instance.gameObject.activeSelf);
		Assert.Equal(0f, MusicManager.Instance.audio.volume);

		TapOn(options.openOptions);
		Step(1f);
		TapOn(options.toggleSoundButton);
		Assert.Equal("SoundOn", options.toggleSoundButton.GetCurrentState());
		Assert.True(SoundManager.Instance.gameObject.activeSelf);
		Assert.Equal(1f, MusicManager.Instance.audio.volume);
		Assert.Equal(1f, SavedFile().soundVolume);
		// Exactly one AudioSource on the sound manager is playing: the toggle's click, at full
		// volume.
		AudioSource click = SoundManager.Instance.GetComponents<AudioSource>().Single(s => s.isPlaying);
		Assert.Equal("Click", click.clip.name);
		Assert.Equal(1f, click.volume);

		TapOn(options.toggleSoundButton);   // off and on again: only the last tap's click plays, no old one again
		TapOn(options.toggleSoundButton);
		Assert.Single(SoundManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying);
	}

	[Fact]
	public void CreditsListNamesBySurnameInTwoColumnsScrollAndGoBack()
	{
		Load("Options");
		TapOn(options.openOptions);
		Step(1f);
		TapOn(options.creditsButton);
		Step(3f);
		Credits credits = options.creditsScreen;
		BravoText[] slots = credits.scrollableNode.GetComponentsInChildren<BravoText>();
		Assert.Equal(new[] { "Bob Alpha", "Ana Beta", "Dan Gamma", "Carl Zeta" }, slots.Select(s => s.GetText()));
		// Names alternate between the two columns. Each pair shares a row, and the next row is 240
		// units lower.
		Assert.Equal(new[] { -150f, 150f, -150f, 150f }, slots.Select(s => s.transform.position.x));
		Assert.Equal(slots[0].transform.position.y, slots[1].transform.position.y);
		Assert.Equal(slots[0].transform.position.y - 240f, slots[2].transform.position.y, 3);

		// The list scrolls up until the logo has passed, then starts over
		float last = credits.scrollableNode.position.y;
		bool rose = false, restarted = false;
		// 180 frames at 1/60 s give 3 seconds of scrolling. Both a rise and a drop back must be
		// seen.
		for (int i = 0; i < 180; i++)
		{
			Step();
			float y = credits.scrollableNode.position.y;
			rose |= y > last;
			restarted |= y < last;
			last = y;
		}
		Assert.True(rose && restarted);

		TapOn(credits.backButton);
		Step(2f);
		Assert.False(credits.gameObject.activeSelf);
		// Closing the credits also brings the options back to y 0.
		Assert.Equal(0f, options.transform.position.y, 3);
	}

	[Fact]
	public void SceneTransitionExitsLoadsTheSceneAndEnters()
	{
		Load("MainMenu");
		GameObject transition = Scenes.Make("Transition");
		Transform curtain = Scenes.Make("Curtain", transition.transform).transform;
		// The transition is added to the already loaded menu, so the next scene change goes
		// through it.
		transition.AddComponent<DareDevilSceneTransition>();

		TapOn(World(1).worldButton[0]);
		// At 0.3 s the old scene is still loaded and the curtain is only part of its way, strictly
		// between 0 and -2800.
		Step(0.3f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.InRange(curtain.position.x, -2799f, -1f);
		Step(0.4f);
		Assert.Equal("LevelSelectionWorld1", Application.loadedLevelName);
		// The transition object outlives the scene change. Unity's == reports destroyed objects as
		// null, so this also checks that it was not destroyed.
		Assert.True(transition != null);
		Assert.InRange(curtain.position.x, -2799f, -500f);
		Step(1f);
		Assert.Equal(-2800f, curtain.position.x, 3);

		SceneLoader.LoadScene("MainMenu", false);   // the next change plays from the curtain's first place again
		Step(0.3f);
		Assert.InRange(curtain.position.x, -2799f, -1f);
		// 0.3 + 1.4 s is enough for the curtain to reach -2800 again.
		Step(1.4f);
		Assert.Equal(-2800f, curtain.position.x, 3);
	}
}
