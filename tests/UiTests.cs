// Texts, buttons through the input manager, quality and image effects, developer tools,
// with a button's click sound and the Blackboard's settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Most tests build a throwaway "Ui" scene through Load and drive its controls with Tap, or press
/// and release the mouse with Mouse.
/// </summary>
public class UiTests : GameTest
{
	/// <summary>
	/// The shared atlas has three elements, in the order Normal, Pressed, Disabled, so Shown maps
	/// sprite index 0, 1 or 2 to those names.
	/// </summary>
	static readonly exAtlas atlas = new exAtlas { elements = new[] { "Normal", "Pressed", "Disabled" }.Select(n => new exAtlas.Element { name = n }).ToArray() };
	Camera camera;

	// A scene with the input manager and an orthographic camera at z=-10 (one unit a pixel, the origin mid-screen).
	void Load(Action build)
	{
		// The played-sound list is cleared on every load, so sound asserts count only the clicks
		// of the current test.
		AudioSource.played.Clear();
		EngineHost.RegisterScene("Ui", () =>
		{
			Scenes.AddInputManager();
			camera = Scenes.Make("Camera", null, new Vector3(0, 0, -10), true, "MainCamera").AddComponent<Camera>();
			camera.orthographic = true;
			// The camera sees 384 units above and below its centre.
			camera.orthographicSize = 384;
			build();
		});
		// The tests use the built controls right after Load without a Step, so the builder has
		// already run by the time LoadLevel returns.
		Application.LoadLevel("Ui");
	}

	static SpriteInfo Look(string name) { return new SpriteInfo { name = name, atlas = atlas }; }

	/// <summary>
	/// Buttons built here use the shared atlas, so Shown can name their look. The click sound is
	/// optional and stays null unless given.
	/// </summary>
	static SpriteButton AtlasButton(string name, float x, AudioClip click = null)
	{
		SpriteButton button = Scenes.Button(name, null, x, 0);
		exSprite sprite = button.GetComponent<exSprite>();
		sprite.useAtlas = true;
		sprite.atlas = atlas;
		button.buttonClick = Look("Pressed");
		button.buttonDisable = Look("Disabled");
		button.buttonClickSound = click;
		return button;
	}

	static T Control<T>(string name, float x) where T : UIControl
	{
		// Each control gets a 100×100 box at z 10, in front of the camera, so taps and mouse rays
		// can hit it.
		GameObject go = Scenes.Make(name, null, new Vector3(x, 0, 10));
		Scenes.Box(go, new Vector3(100, 100, 1));
		return go.AddComponent<T>();
	}

	static string Shown(Component button) { return atlas.elements[button.GetComponent<exSprite>().index].name; }

	Vector3 At(Component target) { return camera.WorldToScreenPoint(target.transform.position); }

	/// <summary>
	/// Setting the mouse changes nothing until the engine steps, so each call advances one 60th of
	/// a second. A press and a release need two calls.
	/// </summary>
	static void Mouse(Vector3 point, bool down)
	{
		Input.SetMouse(point, down);
		EngineHost.Step(1f / 60f);
	}

	[Fact]
	public void LocalizedTextShowsItsTranslationShrunkIntoItsBoxAndFillsItsTags()
	{
		BravoTextEx2D title = null;
		Load(() =>
		{
			title = Scenes.Text("Title", null, "WORLD_1");
			title.localizable = true;
			title.fixedText = true;
			title.dimensions = new Vector2(2, 1);
		});
		exSpriteFont font = title.GetTextComponent();
		// The "WORLD_1" key is shown as its translation, not the key itself.
		Assert.Equal("World 1", font.text);
		// 7 glyphs half a unit wide in a box 2 wide: shrunk to fit, keeping the aspect
		Assert.Equal(2f / 3.5f, font.scale.x, 4);
		Assert.Equal(font.scale.x, font.scale.y, 4);

		title.SetKey("FACEBOOK_POST_SCORES_MSG", new[] { "[SCORE]", "[WORLD]", "[LEVEL]" }, new[] { "1500", "World 2", "7" });
		// Each tag is replaced by the value at the same position in the second array.
		Assert.Equal("I scored 1500 points in World 2, level 7.", font.text);
		title.SetKey("NO_SUCH_KEY");
		// A key with no translation shows the key itself.
		Assert.Equal("NO_SUCH_KEY", font.text);
	}

	[Fact]
	public void LongTextsWrapBetweenWordsAndResizableOnesShrink()
	{
		// Glyphs 2 units wide: "aa bb" is 10 units and "aa bb cc" 16, in a zone 10 wide.
		FixedSpriteFont sprite = new GameObject("Sprite").AddComponent<FixedSpriteFont>();
		exSpriteFont font = sprite.GetComponent<exSpriteFont>();
		font.scale = new Vector2(4, 1);
		GameObject meshText = new GameObject("Mesh");
		meshText.AddComponent<MeshRenderer>();
		FixedTextMesh mesh = meshText.AddComponent<FixedTextMesh>();
		meshText.GetComponent<TextMesh>().characterSize = 4;
		foreach (FixedText text in new FixedText[] { sprite, mesh })
		{
			text.drawableZone = new Vector2(10, 0);
			text.setText("aa bb cc");
			text.updateScale();   // wraps the source text again, not its wrapped copy
		}
		// Wrapping ends every line, including the last, with a newline.
		Assert.Equal("aa bb\ncc\n", font.text);
		Assert.Equal("aa bb\ncc\n", meshText.GetComponent<TextMesh>().text);

		sprite.resizeTextWidth = true;
		sprite.drawableZone = new Vector2(8, 4);
		sprite.setText("aaaaaaaa");   // 16 wide in 8: half the size both ways
		Assert.Equal(new Vector3(0.5f, 0.5f, 0), sprite.transform.localScale);

		BravoTextEx2D bravo = new GameObject("Bravo").AddComponent<BravoTextEx2D>();
		bravo.maxScale = new Vector2(4, 1);
		bravo.SetMultiLine(true);
		bravo.fixedText = true;
		bravo.dimensions = new Vector2(10, 1);
		bravo.SetText("aa bb cc");
		// Setting the wrapped output as the text again must not wrap it further. The text stays at
		// two lines with no trailing newline.
		bravo.SetText(bravo.GetText());
		Assert.Equal("aa bb\ncc", bravo.GetText());
		Assert.Equal(2, bravo.dimensions.y);   // the box grows to the two lines
	}

	[Fact]
	public void TapsReachSpriteMeshToggleAnimatedAndBorderButtons()
	{
		SpriteButton sprite = null;
		MeshButton mesh = null;
		ToggleSpriteButton toggle = null;
		AnimatedSpriteButton animated = null;
		SpriteBorderButton border = null;
		// The two borders are told apart by reference (Assert.Same), not by name.
		exGUIBorder flat = new exGUIBorder { name = "Flat" }, sunk = new exGUIBorder { name = "Sunk" };
		Load(() =>
		{
			sprite = AtlasButton("Sprite", -400);
			mesh = Control<MeshButton>("Mesh", -200);
			// The toggle starts at index 0 ("On"), so a tap moves it to index 1, and the event
			// reports "Off".
			toggle = Scenes.Toggle("Toggle", null, 0, 0, "On", "Off");
			animated = Control<AnimatedSpriteButton>("Animated", 200);
			animated.buttonNormalName = "Idle";
			animated.buttonClickName = "Push";
			border = Control<SpriteBorderButton>("Border", 400);
			exSpriteBorder frame = border.GetComponent<exSpriteBorder>();
			frame.useAtlas = true;
			frame.atlas = atlas;
			border.buttonNormal = flat;
			border.buttonClick = sunk;
			border.buttonClickTextureName = "Pressed";
		});
		var taps = new List<string>();
		// The sprite button reports on touch-up and the others on touch, yet the names must be
		// recorded in tap order.
		sprite.onTouchUp += c => taps.Add(c.touchInfo.uicontrol.name);
		mesh.onTouch += c => taps.Add(c.touchInfo.uicontrol.name);
		toggle.onTouch += (info, i) => taps.Add(info.name);
		animated.onTouch += c => taps.Add(c.touchInfo.uicontrol.name);
		border.onTouch += c => taps.Add(c.touchInfo.uicontrol.name);

		Mouse(At(sprite), true);
		// While pressed, the sprite shows its Pressed element; on release it shows Normal again.
		Assert.Equal("Pressed", Shown(sprite));
		Mouse(At(sprite), false);
		Assert.Equal("Normal", Shown(sprite));
		Tap(mesh, camera);
		Tap(toggle, camera);
		Assert.Equal(1, toggle.GetComponent<exSprite>().index);
		Mouse(At(animated), true);
		Assert.Equal("Push", animated.GetComponent<exSpriteAnimation>().playing);
		Mouse(At(animated), false);
		Assert.Equal("Idle", animated.GetComponent<exSpriteAnimation>().playing);
		Mouse(At(border), true);
		Assert.Same(sunk, border.GetComponent<exSpriteBorder>().guiBorder);
		Mouse(At(border), false);
		Assert.Same(flat, border.GetComponent<exSpriteBorder>().guiBorder);
		Assert.Equal(new[] { "Sprite", "Mesh", "Off", "Animated", "Border" }, taps);
	}

	[Fact]
	public void DisabledButtonsAndCollidersIgnoreTaps()
	{
		AudioClip click = new AudioClip { name = "Click", length = 0.2f };
		SpriteButton disabled = null, noCollider = null, hidden = null;
		Load(() =>
		{
			disabled = AtlasButton("Disabled", -200, click);
			noCollider = AtlasButton("NoCollider", 0, click);
			hidden = AtlasButton("Hidden", 200, click);
		});
		int events = 0;
		foreach (SpriteButton button in new[] { disabled, noCollider, hidden })
		{
			button.onTouchDown += c => events++;
			button.onTouchUp += c => events++;
		}
		// Three ways of blocking a button are set up: disabled by code, collider off, and object
		// inactive.
		disabled.Enable = false;
		noCollider.collider.enabled = false;
		hidden.gameObject.SetActive(false);
		Assert.Equal("Disabled", Shown(disabled));

		foreach (SpriteButton button in new[] { disabled, noCollider, hidden }) Tap(button, camera);
		Assert.Equal(0, events);
		// None of the blocked buttons played its click, though all three have one.
		Assert.Empty(AudioSource.played);
		Assert.Equal("Disabled", Shown(disabled));
		Assert.Equal("Normal", Shown(noCollider));

		disabled.Enable = true;
		Assert.Equal("Normal", Shown(disabled));
		Tap(disabled, camera);
		// After re-enabling, one tap gives two events, one down and one up.
		Assert.Equal(2, events);
	}

	[Fact]
	public void SlidingOffAButtonCancelsItsPressWithNoUp()
	{
		SpriteButton button = null, other = null;
		ButtonTest log = null;
		Load(() =>
		{
			button = AtlasButton("Button", 0);
			other = AtlasButton("Other", 300);
			log = Scenes.Make("ButtonTest").AddComponent<ButtonTest>();
			log.button = button;
		});
		int ups = 0;
		Vector3 moved = Vector3.zero;
		// The moved point is in world units. The button sits at the origin with one unit per
		// pixel, so a 20,10-pixel move reports 20,10.
		button.onTouchMoved += (c, point) => moved = point;
		button.onTouchUp += c => ups++;
		other.onTouchUp += c => ups++;

		Mouse(At(button), true);
		Mouse(At(button) + new Vector3(20, 10, 0), true);   // moves on the button: its world point follows
		Assert.Equal(20, moved.x, 3);
		Assert.Equal(10, moved.y, 3);
		Mouse(At(other), true);                              // slides off onto another button
		Assert.Equal("Normal", Shown(button));
		Mouse(At(other), false);                             // and lifts there
		Assert.Equal(0, ups);
		Assert.Equal("Normal", Shown(other));
		// ButtonTest keeps its log in a private field named text, so the test reads it through
		// reflection.
		string shown = (string)typeof(ButtonTest).GetField("text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(log);
		// The log must show DOWN before CANCELLED and no UP at all, because the press ended on
		// another button.
		Assert.True(shown.IndexOf("DOWN") < shown.IndexOf("CANCELLED"), shown);
		Assert.DoesNotContain("UP", shown);
	}

	[Fact]
	public void ToggleButtonsCycleThroughTheirStatesBackToTheFirst()
	{
		ToggleSpriteButton toggle = null;
		Load(() => toggle = Scenes.Toggle("Quality", null, 0, 0, "Low", "Mid", "High"));
		var seen = new List<string>();
		toggle.onTouch += (info, i) => seen.Add(i + info.name);
		for (int i = 0; i < 3; i++) Tap(toggle, camera);
		// Each tap moves to the next state and wraps after the last: 0 to 1 (Mid), 1 to 2 (High),
		// 2 back to 0 (Low). The event gets the new index and the state.
		Assert.Equal(new[] { "1Mid", "2High", "0Low" }, seen);
		Assert.Equal(0, toggle.GetComponent<exSprite>().index);

		toggle.SetState("High");   // set by code: shown, with no event
		Assert.Equal(2, toggle.GetComponent<exSprite>().index);
		toggle.SetState(3);        // out of its states: kept
		Assert.Equal("High", toggle.GetCurrentState());
		Assert.Equal(3, seen.Count);

		toggle.Enable = false;     // a disabled toggle ignores taps
		Tap(toggle, camera);
		Assert.Equal("High", toggle.GetCurrentState());
		Assert.Equal(3, seen.Count);
	}

	// A sound played by a button
	[Fact]
	public void ButtonClicksSoundThroughTheSoundManagerUntilSoundIsOff()
	{
		AudioClip click = new AudioClip { name = "Click", length = 1f };
		SpriteButton sprite = null;
		MeshButton mesh = null;
		Load(() =>
		{
			sprite = AtlasButton("Sprite", -200, click);
			mesh = Control<MeshButton>("Mesh", 200);
			mesh.buttonClickSound = click;
		});
		Tap(sprite, camera);
		Assert.Equal(new[] { click }, AudioSource.played);
		// Exactly one of the sound manager's AudioSources is playing the click, at the volume held
		// in the save data.
		AudioSource source = SoundManager.Instance.GetComponents<AudioSource>().Single(s => s.isPlaying);
		Assert.Same(click, source.clip);
		Assert.Equal(Blackboard.Instance.saveData.soundVolume, source.volume);
		Tap(mesh, camera);   // a mesh button clicks on down and on up
		// The sprite click counts once and the mesh click twice, which makes three.
		Assert.Equal(3, AudioSource.played.Count);

		Blackboard.Instance.SetSoundState(false);
		Tap(sprite, camera);
		Tap(mesh, camera);
		// With sound off, neither button adds a played sound.
		Assert.Equal(3, AudioSource.played.Count);
	}

	// The settings loaded by Blackboard.Instance
	[Fact]
	public void SettingsGiveThreeNamedWorldsWithBoardsAndBailOutLevels()
	{
		Blackboard settings = Blackboard.Instance;
		// Errors are cleared first, so the final count holds only the two lookups of an unknown
		// world.
		errors.Clear();
		Assert.Equal(new[] { "World 1", "World 2", "World 3" }, settings.levelsDefinition.Select(w => LocalizationManager.getInstance().GetText(w.worldName)));
		Assert.All(settings.levelsDefinition, w => Assert.Equal(12, w.numberOfLevelsInThisWorld));
		Assert.Equal(new[] { 6, 18, 30 }, settings.levelsDefinition.Select(w => w.specialLevels.Single(s => s.type == Blackboard.DareDevilLevelsDefinition.SpecialLevel.BAIL_OUT).levelNumber));
		Assert.Equal("WORLD_2_SCORE", settings.GetWorldLeaderboardId("WORLD_2"));
		Assert.Equal("TOTAL_SCORE", settings.GetWorldLeaderboardId("TOTAL"));
		Assert.Equal(2, settings.GetWorldIndex("WORLD_3"));
		Assert.True(settings.enableSaveGame);
		Assert.False(settings.unlockAllLevels || settings.disableAds || settings.saveData.gamePurchased);
		Assert.True(settings.adsFirstLevel > 0 && settings.intersitialMinFreq <= settings.intersitialMaxFreq && settings.helmetsTuUnlockWorld > 0);

		// An unknown world gives an empty leaderboard id, and each of the two lookups logs one
		// error.
		Assert.Equal(string.Empty, settings.GetWorldLeaderboardId("WORLD_9"));
		settings.GetWorldIndex("WORLD_9");
		Assert.Equal(2, errors.Count);
	}

	[Fact]
	public void SmallScreensRunWithoutBloomOrGradingAndWithLessShaderDetail()
	{
		// Setting LOD 0, fog on and quality level 5 before the scene loads lets the asserts show
		// that QualityAutoConfig changed each of them.
		Shader.globalMaximumLOD = 0;
		RenderSettings.fog = true;
		QualitySettings.SetQualityLevel(5);
		MobileBloomBravo bloom = null;
		Color3Grading grading = null;
		GameObject blobShadow = null, water = null;
		Load(() =>
		{
			bloom = camera.gameObject.AddComponent<MobileBloomBravo>();
			grading = camera.gameObject.AddComponent<Color3Grading>();
			camera.gameObject.AddComponent<QualityAutoConfig>();
			// Blackboard's quality is Ultra: the blob shadow goes on High and above, the water only on Low and below
			blobShadow = Scenes.Make("BlobShadow");
			QualitySettingsDeactivateObject rule = blobShadow.AddComponent<QualitySettingsDeactivateObject>();
			rule.deactivateOn = Blackboard.Quality.High;
			rule.higherThan = true;
			water = Scenes.Make("Water");
			water.AddComponent<QualitySettingsDeactivateObject>().deactivateOn = Blackboard.Quality.Low;
		});
		Step();
		Assert.False(bloom.enabled || grading.enabled || RenderSettings.fog);
		Assert.Equal(400, Shader.globalMaximumLOD);
		// On the small screen the auto config sets shader LOD 400 and quality level 2, and it
		// switches off bloom, grading and fog.
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.False(blobShadow.activeSelf);
		Assert.True(water.activeSelf);
		bloom.enabled = true;   // switched back on, the bloom renders again
		Step();
		Assert.NotNull(bloom.materialBloom.GetTexture("_Bloom"));

		// Screen.width is shared by every test, so the finally block sets it back to 1024 even if
		// an assert fails.
		Screen.width = 1280;
		try
		{
			Scenes.Make("WideCamera").AddComponent<QualityAutoConfig>();
			Step();
			// On a 1280-wide screen the shader LOD is left unlimited.
			Assert.Equal(int.MaxValue, Shader.globalMaximumLOD);
		}
		finally { Screen.width = 1024; }
	}

	[Fact]
	public void VignettingBorderStretchesOverTheWholeScreen()
	{
		Load(() =>
		{
			GameObject border = Scenes.Make("Border", camera.transform, new Vector3(0, 0, 20));
			border.transform.localRotation = Quaternion.Euler(-90, 0, 0);   // a plane in x and z, facing the camera
			GameObject plane = Scenes.Make("Plane", border.transform);
			// The mesh spans 100×100 units in x and z and faces the camera through the border's
			// rotation.
			plane.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-50, 0, -50), new Vector3(50, 0, 50) } };
			plane.AddComponent<MeshRenderer>();
			border.AddComponent<VignetingBorder>();
		});
		Step();
		Bounds bounds = camera.GetComponentInChildren<MeshRenderer>().bounds;
		// After one Step the border must be stretched so that its bounds run from screen corner
		// (0,0) to (Screen.width, Screen.height).
		Vector3 min = camera.WorldToScreenPoint(bounds.min), max = camera.WorldToScreenPoint(bounds.max);
		Assert.Equal(0, min.x, 2);
		Assert.Equal(0, min.y, 2);
		Assert.Equal(Screen.width, max.x, 2);
		Assert.Equal(Screen.height, max.y, 2);
	}

	[Fact]
	public void FpsCounterShowsTheFrameRateColouredBySpeedAndLivesOn()
	{
		FpsCounter counter = null;
		Load(() => counter = Scenes.Make("Fps").AddComponent<FpsCounter>());
		GUIText text = counter.gameObject.AddComponent<GUIText>();
		// Each reading runs half a second at a fixed frame time of 1/fps. The text shows two
		// decimals, coloured green at 32 FPS, yellow at 16 and red at 4.
		var readings = new[] { (32, "32.00 FPS", Color.green), (16, "16.00 FPS", Color.yellow), (4, "4.00 FPS", Color.red) };
		foreach (var (fps, shown, colour) in readings)
		{
			EngineHost.Run(0.5f, 1f / fps);
			Assert.Equal(shown, text.text);
			Assert.Equal(colour, text.material.color);
		}

		FpsCounter second = null;
		Load(() => second = Scenes.Make("Fps").AddComponent<FpsCounter>());
		Step();
		// Unity's == treats a destroyed object as null. The first counter outlives the new scene
		// load, and the second one built in that scene is destroyed.
		Assert.True(counter != null);
		Assert.True(second == null);
	}

	[Fact]
	public void LevelUnlockerSavesOneStarLevelsThatSurviveARestart()
	{
		Load(() => Scenes.Make("Unlocker").AddComponent<LevelTestCreator>().numberOfLevels = 4);
		// Destroying the Blackboard makes the next Instance load the save again, so these levels
		// must have been written to storage.
		UnityEngine.Object.DestroyImmediate(Blackboard.Instance.gameObject);
		var levels = Blackboard.Instance.saveData.levelsData;
		Assert.Equal(new[] { "Level1", "Level2", "Level3", "Level4" }, levels.Keys.OrderBy(k => k));
		Assert.Equal(LevelData.LEVEL_STATE.NoStar, levels["Level1"].state);
		Assert.All(new[] { "Level2", "Level3", "Level4" }, k => Assert.Equal(LevelData.LEVEL_STATE.OneStar, levels[k].state));
	}

	[Fact]
	public void ScreenshotsOnKey1AreWrittenAsNumberedFiles()
	{
		Func<int, string> shot = n => Application.dataPath + "/../testscreen-" + n + ".png";
		Load(() => Scenes.Make("Shots").AddComponent<ScreenShotTaker>());
		try
		{
			for (int n = 0; n < 2; n++)
			{
				// Each press writes the next numbered file, counting from 0. The key is released
				// and 0.1 s stepped before the file is checked.
				Input.SetKey(KeyCode.Alpha1, true);
				Step();
				Input.SetKey(KeyCode.Alpha1, false);
				Step(0.1f);
				Assert.True(File.Exists(shot(n)));
			}
			// Two presses must leave no third file, and the finally block deletes all three names
			// either way.
			Assert.False(File.Exists(shot(2)));
		}
		finally { for (int n = 0; n < 3; n++) File.Delete(shot(n)); }
	}

	[Fact]
	public void OnScreenConsoleColoursEachLogByItsType()
	{
		OnGUIConsole console = new GameObject("Console").AddComponent<OnGUIConsole>();
		var logs = new (Action, Color)[] { (() => Debug.LogWarning("low memory"), Color.yellow), (() => Debug.LogError("no connection"), Color.red), (() => Debug.Log("ready"), Color.white) };
		foreach (var (log, colour) in logs)
		{
			// GUI.color is set to blue before each log, so the assert shows the console set the
			// colour for that log type.
			GUI.color = Color.blue;
			log();
			console.SendMessage("OnGUI");   // the GUI pass draws the logs, the last one in its colour
			Assert.Equal(colour, GUI.color);
		}
	}
}
