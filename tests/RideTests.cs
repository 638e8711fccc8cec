// The ride's other modes and pieces: bail-out, bone-breaker, jetpack, camera helpers, editable props, scenery, vehicles.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RideTests : GameTest
{
	/// <summary>
	/// AudioSource.played is static and gathers every clip played in any scene. It is emptied here
	/// because xUnit builds a new instance for each test, so the Played counts start at zero per
	/// test.
	/// </summary>
	public RideTests() { AudioSource.played.Clear(); }

	/// <summary>
	/// These helpers read the singleton anew on every use, so they follow the new GameMode after a
	/// load, a retry or Play.
	/// </summary>
	static GameMode Mode { get { return GameMode.GetInstance(); } }
	static GameMode.GameState State { get { return Mode.GetState(); } }
	static Camera HudCamera { get { return Mode.hud.GetComponent<Camera>(); } }
	static DaredevilBike Bike { get { return Scenes.Level1.Bike; } }
	static int Points(ScorePoint.PointTypes type) { return Mode.GetPoints()[type].GetScore(); }
	/// <summary>
	/// Counts clips by name, so two plays of the same clip count twice.
	/// </summary>
	static int Played(string clip) { return AudioSource.played.Count(c => c.name == clip); }

	// Level1 with another game mode in place of its JumpMode (the builder's objects are not awake yet).
	static T SwapMode<T>() where T : GameMode
	{
		JumpMode jump = Scenes.BuildLevel1().gameMode;
		// The new mode goes on the same GameObject and takes over the five references the JumpMode
		// was built with. Any other field keeps the new component's default.
		T mode = jump.gameObject.AddComponent<T>();
		mode.hud = jump.hud;
		mode.levelInfo = jump.levelInfo;
		mode.fallingTime = jump.fallingTime;
		mode.timeToAvoidCheaters = jump.timeToAvoidCheaters;
		mode.antiCheatObject = jump.antiCheatObject;
		// DestroyImmediate removes the JumpMode at once, before the scene wakes, so the object
		// carries only the swapped mode. The copies above must come first because they read from
		// it.
		Object.DestroyImmediate(jump);
		return mode;
	}

	// The bail-out level (Level6 in the settings): no braking zone, a dartboard past the pit, the nail trigger on the
	// rider, and an icon, hidden, on the bail-out button.
	static void BuildBailOut()
	{
		BailOutMode mode = SwapMode<BailOutMode>();
		// Ten points a metre: the thirty units the test moves the body give the 300 BAILOUT_JUMP
		// points it expects.
		mode.flyDistancePointsByMeter = 10;
		Object.DestroyImmediate(Scenes.Level1.brakeZone.gameObject);
		Scenes.Make("Icon", mode.hud.bailOutButton.transform, Vector3.zero, false);
		Scenes.Level1.levelInfo.selectedDriver.gameObject.AddComponent<NailPlayerTrigger>();
		// The board's centre is at (100, 5, 0), with a radius of 5 and at most 1000 points.
		Dartboard board = Scenes.Trigger<Dartboard>("Dartboard", null, new Vector3(100, 5, 0), new Vector3(1, 10, 10));
		board.tag = "Dartboard";
		board.radius = 5;
		board.maxPoints = 1000;
		// One particle system, which is expected to be playing once the game-over screen is up.
		board.winParticles = new[] { Scenes.Make("Confetti", board.transform, Vector3.zero, false).AddComponent<ParticleSystem>() };
	}

	// Level1 with a jetpack pickup over the pit; the bike's jetpack gets its sounds.
	static void BuildJetpackLevel()
	{
		// The three clips get names so Played can count them, and lengths so they can finish in
		// simulated time.
		Jetpack jetpack = Scenes.BuildLevel1().levelInfo.selectedBike.jetpack;
		jetpack.startSound = new AudioClip { name = "JetStart", length = 0.5f };
		jetpack.loopSound = new AudioClip { name = "JetLoop", length = 1f };
		jetpack.endSound = new AudioClip { name = "JetEnd", length = 0.5f };
		// The pickup floats over the pit at x = 62, height 3, where PickUpJetpackInTheAir puts the
		// bike.
		JetpackItem item = Scenes.Trigger<JetpackItem>("JetpackItem", null, new Vector3(62, 3, 4), Vector3.one);
		// Two seconds of flight. The tests step 2.1 s and expect gravity and the HUD to be back.
		item.activeTime = 2f;
		item.sound = new AudioClip { name = "Pickup", length = 0.5f };
		// The template sits under the prefab holder, and the test expects a "Sparks(Clone)" once
		// the item is taken.
		item.particles = Scenes.Make("Sparks", Scenes.PrefabHolder()).AddComponent<ParticleSystem>();
	}

	// Level1 with a plank on a ramp that the player may turn about z from -30 to 30 degrees by dragging its icon.
	static void BuildPropLevel()
	{
		Scenes.BuildLevel1();
		// The ramp at (5, 0, 0) is the parent of both the plank and its icon, which sits 3 units
		// above it.
		GameObject ramp = Scenes.Make("Ramp", null, new Vector3(5, 0, 0));
		GameObject plank = Scenes.Make("Plank", ramp.transform, Vector3.zero);
		// Off, so loading the level plays nothing from the plank.
		plank.AddComponent<AudioSource>().playOnAwake = false;
		plank.AddComponent<MeshRenderer>().material.SetColor("_RimColor", Color.black);
		UserRotableObject2 prop = plank.AddComponent<UserRotableObject2>();
		prop.axisRotation = Vector3.forward;
		// Euler angles read from 0 to 360, so 30 and 330 are the +30 and −30 degrees, and the
		// allowed range wraps through 0.
		prop.lowerAngleLimit = 30;
		prop.upperAngleLimit = 330;
		prop.rotationAcceleration = 90;
		prop.moveErrorSound = new AudioClip { name = "Error", length = 0.2f };
		prop.editableIcon = Scenes.Make("EditIcon", ramp.transform, new Vector3(0, 3, 0)).AddComponent<SpriteButton>();
		// The box gives the icon a collider for the pointer to hit.
		Scenes.Box(prop.editableIcon.gameObject, new Vector3(2, 16, 1));
	}

	// Loads the level and plays up to the ride: past the intro and the tutorial, then accelerate.
	static void Play(string scene, bool accelerate = true)
	{
		Blackboard.Instance.currentWorld = "WORLD_1";
		Application.LoadLevel(scene);
		// Three seconds carry the level past its intro before the tutorial's close button is
		// tapped through the HUD camera.
		Step(3f);
		Tap(Scenes.Level1.tutorial.closeButton, HudCamera);
		// W is held for one frame only. With accelerate false the key stays up and the level waits
		// at the start, where the prop tests drag before the ride begins.
		Input.SetKey(KeyCode.W, accelerate);
		Step();
		Input.SetKey(KeyCode.W, false);
	}

	// One frame with the bike at (x, y) going along +x, as the physics would move it.
	static void Ride(float x, float y, float speed = 20f)
	{
		// Position and velocity are set outright on each call, so the step moves the bike from
		// this point for one 60th of a second. A speed of 0 holds it still.
		Bike.transform.position = new Vector3(x, y, 0);
		Bike.rigidbody.velocity = new Vector3(speed, 0, 0);
		EngineHost.Step(1f / 60f);
	}

	static JetpackItem PickUpJetpackInTheAir()
	{
		EngineHost.RegisterScene("Level2", BuildJetpackLevel);
		Play("Level2");
		// One frame on the approach at x = 50, then one at the pickup's x = 62 and height 3, in
		// the air over the pit.
		Ride(50, 0.5f);
		Ride(62, 3f);
		JetpackItem item = Object.FindObjectOfType(typeof(JetpackItem)) as JetpackItem;
		// The trigger message is sent by hand with the bike's collider, so the pickup does not
		// wait on the physics to find an overlap.
		item.SendMessage("OnTriggerEnter", Bike.collider);
		return item;
	}

	/// <summary>
	/// Counts CrazyJetpack components whose object is not the bike's own jetpack model, that is,
	/// the jetpacks left behind in the scene.
	/// </summary>
	static int DroppedJetpacks { get { return Object.FindObjectsOfType(typeof(CrazyJetpack)).Count(c => ((Component)c).gameObject != Bike.jetpack.jetpackModel); } }

	static Transform Plank { get { return GameObject.Find("Plank").transform; } }

	// Drags the prop's icon from its middle, 3 pixels a frame, up for a positive stroke, then lifts the finger.
	static void DragIcon(float pixels)
	{
		Step();
		// The drag starts at the icon's screen point as seen by the main camera.
		Vector3 point = Camera.main.WorldToScreenPoint(GameObject.Find("EditIcon").transform.position);
		Input.SetMouse(point, true);
		Step();
		// The loop makes ceil(|pixels| / 3) moves: 30 pixels give ten moves, 150 give fifty and
		// 300 a hundred.
		for (float moved = 0; moved < Mathf.Abs(pixels); moved += 3)
		{
			// Screen y grows upwards, so a positive count drags up and a negative one drags down.
			point.y += 3 * Mathf.Sign(pixels);
			Input.SetMouse(point, true);
			Step();
		}
		// The pointer is held still for half a second before it is lifted.
		Step(0.5f);
		Input.SetMouse(point, false);
		Step();
	}

	// A bail-out leap scored in the air and ended on the dartboard; a recursive activation
	[Fact]
	public void BailOutLeapIsScoredInTheAirAndNailedOnTheDartboard()
	{
		EngineHost.RegisterScene("Level6", BuildBailOut);
		Play("Level6");
		SpriteButton bailOut = Mode.hud.bailOutButton;
		// At x = 50 the bike is still on the approach and the button stays hidden. At height 3
		// over the pit the state is CAN_DIE and the hidden icon shows.
		Ride(50, 0.5f);
		Assert.False(bailOut.gameObject.activeSelf);
		Ride(62, 3f);
		Assert.Equal(GameMode.GameState.CAN_DIE, State);
		Assert.True(bailOut.transform.Find("Icon").gameObject.activeInHierarchy);

		// Tapping through the HUD camera parts the driver from the bike: his parent becomes a body
		// other than the bike.
		Tap(bailOut, HudCamera);
		DaredevilDriver driver = Scenes.Level1.Driver;
		Assert.Equal(GameMode.GameState.DRIVER_JUMP, State);
		Assert.False(bailOut.gameObject.activeSelf);
		Transform body = driver.transform.parent;
		Assert.NotSame(Bike.transform, body);
		// Each frame moves the body one unit right. Thirty units at ten points a metre give 300,
		// while the visible popup is expected to read "30".
		for (int i = 0; i < 30; i++) { body.position += Vector3.right; Step(); }
		Assert.Equal(300, Points(ScorePoint.PointTypes.BAILOUT_JUMP));
		Assert.Contains(Mode.hud.visualPoints, p => p.gameObject.activeSelf && p.scoreText.GetText() == "30");

		Dartboard board = Object.FindObjectOfType(typeof(Dartboard)) as Dartboard;
		// One unit above the board's centre, so with radius 5 the expected score is 1000 × (1 −
		// 1/5) = 800.
		body.position = new Vector3(100, 6, 0);
		// The trigger goes to the driver with the board's collider. He ends up parented to the
		// board, and the game ends.
		driver.SendMessage("OnTriggerEnter", board.collider);
		Assert.Equal(800, Points(ScorePoint.PointTypes.BAILOUT_DARTBOARD));
		Assert.Same(board.transform, driver.transform.parent);
		Assert.Equal(GameMode.GameState.END_GAME, State);
		// Six seconds bring up the game-over screen. The saved main score is the sum of both
		// bail-out scores.
		Step(6f);
		Assert.True(Mode.hud.gameOverScreen.gameObject.activeInHierarchy);
		Assert.True(board.winParticles[0].isPlaying);
		Assert.Equal(300 + 800, Blackboard.Instance.saveData.levelsData["Level6"].mainScore);
	}

	// Nothing calls AddRagdollPoints yet; its only effect is the private levelScore.
	[Fact]
	public void BoneBreakerScoresEachRagdollHitByItsBodyPart()
	{
		// A fresh pointMultipliers gives the mode its default weights. The lambda defers the swap
		// until Play loads the scene.
		EngineHost.RegisterScene("Level3", () => SwapMode<BoneBreakerMode>().scoreMultipliers = new BoneBreakerMode.pointMultipliers());
		Play("Level3");
		BoneBreakerMode mode = (BoneBreakerMode)Mode;
		mode.AddRagdollPoints(10, BoneBreakerMode.RAGDOLL_PARTS.Head);
		mode.AddRagdollPoints(10, BoneBreakerMode.RAGDOLL_PARTS.Torso);
		mode.AddRagdollPoints(2, BoneBreakerMode.RAGDOLL_PARTS.Torso);
		mode.AddRagdollPoints(7, BoneBreakerMode.RAGDOLL_PARTS.Legs);
		// levelScore is private, so it is read by reflection. The cast throws if the field is not
		// this dictionary type.
		var score = (Dictionary<BoneBreakerMode.RAGDOLL_PARTS, int>)typeof(BoneBreakerMode).GetField("levelScore", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mode);
		// The expected totals imply the default weights: 10 on the head gives 30, 10 + 2 on the
		// torso give 18, and 7 on the legs stays 7. Arms, never hit, holds 0.
		Assert.Equal(30, score[BoneBreakerMode.RAGDOLL_PARTS.Head]);
		Assert.Equal(18, score[BoneBreakerMode.RAGDOLL_PARTS.Torso]);
		Assert.Equal(7, score[BoneBreakerMode.RAGDOLL_PARTS.Legs]);
		Assert.Equal(0, score[BoneBreakerMode.RAGDOLL_PARTS.Arms]);
	}

	[Fact]
	public void JetpackPickupFliesTheBikeUntilTheTimeRunsOut()
	{
		JetpackItem item = PickUpJetpackInTheAir();
		GameCamera gameCamera = Camera.main.GetComponent<GameCamera>();
		GenericHud hud = Mode.hud;
		Step();
		// Unity's overloaded == is true for a destroyed object, so this checks that the item
		// destroyed itself within a frame.
		Assert.True(item == null);
		Assert.NotNull(GameObject.Find("Sparks(Clone)"));
		Assert.Equal(1, Played("Pickup"));
		Assert.True(hud.removeJetpackButton.gameObject.activeSelf);
		Assert.False(hud.acrobatic1.gameObject.activeSelf);
		Assert.False(Bike.rigidbody.useGravity);
		Assert.True(Bike.jetpack.jetpackModel.activeSelf);
		// While flying, the camera's top speed is cut from 60 to 60 / 2.5 = 24. It is back to 60
		// once the flight ends.
		Assert.Equal(60f / 2.5f, gameCamera.maxVelocity);

		// 2.1 s passes the item's activeTime of 2 s, so the flight ends on its own.
		Step(2.1f);
		Assert.True(Bike.rigidbody.useGravity);
		Assert.Equal(100f, Bike.rigidbody.mass);
		Assert.False(Bike.jetpack.jetpackModel.activeSelf);
		Assert.False(hud.removeJetpackButton.gameObject.activeSelf);
		Assert.True(hud.acrobatic1.gameObject.activeSelf);
		Assert.Equal(60f, gameCamera.maxVelocity);
		// The spent jetpack is left as one dropped object, which is gone three seconds later.
		Assert.Equal(1, DroppedJetpacks);
		Step(3f);
		Assert.Equal(0, DroppedJetpacks);
	}

	// The jetpack's flight and its removal; the button used to drop a second jetpack.
	[Fact]
	public void JetpackRemoveButtonEndsTheFlightDroppingOneJetpack()
	{
		PickUpJetpackInTheAir();
		// Half a second is inside the two-second flight, so gravity is still off when the button
		// is tapped.
		Step(0.5f);
		Assert.False(Bike.rigidbody.useGravity);
		Tap(Mode.hud.removeJetpackButton, HudCamera);
		Assert.True(Bike.rigidbody.useGravity);
		Assert.False(Mode.hud.removeJetpackButton.gameObject.activeSelf);
		Assert.False(Bike.jetpack.jetpackModel.activeSelf);
		Step(0.5f);
		Assert.Equal(1, DroppedJetpacks);
	}

	[Fact]
	public void CameraFollowsTheRideAndTheArrowPointsToTheTargetOffScreen()
	{
		EngineHost.RegisterScene("Level4", () =>
		{
			Scenes.BuildLevel1();
			Scenes.Make("Cactus", null, new Vector3(10, 0, 0)).AddComponent<Billboard>();
			GameObject lines = Scenes.Make("SpeedLines");
			lines.AddComponent<ParticleSystem>();
			lines.AddComponent<CineticLines>();
		});
		Play("Level4");
		Camera camera = Camera.main;
		HUDIndicator indicator = Mode.hud.GetComponent<HUDIndicator>();
		Assert.True(indicator.arrow.gameObject.activeSelf);
		// Distance text to the target as the level starts.
		Assert.Equal("195m", indicator.distanceTetx.GetText());

		// Sixty frames at speed 30 take the bike from x = 10 to 39.5. At that speed the camera
		// keeps level with the bike in x, pulls back past z = −15 and widens past 60 degrees.
		for (int i = 0; i < 60; i++) Ride(10 + i * 0.5f, 0.5f, 30f);
		Assert.Equal(Bike.transform.position.x, camera.transform.position.x, 2);
		Assert.True(camera.transform.position.z < -15f && camera.fieldOfView > 60f);
		Transform cactus = GameObject.Find("Cactus").transform;
		// A dot product of 1 means the cactus's forward axis points straight at the camera.
		Assert.Equal(1f, Vector3.Dot(cactus.forward, (camera.transform.position - cactus.position).normalized), 3);
		ParticleSystem lines = GameObject.Find("SpeedLines").particleSystem;
		// The speed lines sit 7 units in front of the camera along +z and play while the bike is
		// fast.
		Assert.True(Vector3.Distance(camera.transform.position + new Vector3(0, 0, 7), lines.transform.position) < 1f);
		Assert.True(lines.isPlaying);

		// Sixty still frames let the camera settle at its resting z of −15 and field of view of
		// 60, and the lines stop.
		for (int i = 0; i < 60; i++) Ride(40, 0.5f, 0f);
		Assert.Equal(-15f, camera.transform.position.z, 2);
		Assert.Equal(60f, camera.fieldOfView, 2);
		Assert.False(lines.isPlaying);
		// Three seconds held at x = 185, near the target.
		for (int i = 0; i < 180; i++) Ride(185, 0.5f, 0f);
		Assert.False(indicator.arrow.gameObject.activeSelf);

		// A crash zooms in (slow motion keeps real time); a 16:9 screen keeps the 4:3 width in view.
		Ride(190, 3f);
		// A frame in the air at x = 190, then one at y = −9.5 back at x = 70, puts the game into
		// FALLING.
		Ride(70, -9.5f);
		Assert.Equal(GameMode.GameState.FALLING, State);
		EngineHost.Run(1f, 0.01f);
		Assert.Equal(45f, camera.fieldOfView, 0);
		// The new camera wakes during the step on a 1280×720 screen. The size is put back to
		// 1024×768 afterwards, and the field of view keeps the value it was given then.
		Screen.width = 1280;
		Screen.height = 720;
		Camera wide = Scenes.Make("WideCamera").AddComponent<Camera>();
		wide.gameObject.AddComponent<FovFixer>();
		Step();
		Screen.width = 1024;
		Screen.height = 768;
		// A new Camera's default is 60 degrees. At 4:3 its half-width is tan 30° × 4/3 = 0.770. At
		// 16:9 the same width needs a vertical half-angle tangent of 0.770 ÷ 16/9 = 0.433, and 2 ×
		// atan 0.433 = 46.83 degrees.
		Assert.Equal(46.83f, wide.fieldOfView, 1);
	}

	[Fact]
	public void ArrowSitsOnTheScreenEdgeOnTheTargetsSide()
	{
		Play("Level1");
		Step(1.5f);
		Transform target = Scenes.Level1.target.transform;
		Transform arrow = Mode.hud.GetComponent<HUDIndicator>().arrow;
		// The centre of a 1024×768 screen.
		Vector2 centre = new Vector2(512, 384);
		// Target's screen point -> where the line from the centre leaves the screen
		var sides = new Dictionary<Vector2, Vector2>
		{
			{ new Vector2(2000, 500), new Vector2(1024, 423.9f) },
			{ new Vector2(-1000, 200), new Vector2(0, 321.7f) },
			{ new Vector2(600, 2000), new Vector2(532.9f, 768) },
			{ new Vector2(400, -1500), new Vector2(489.2f, 0) }
		};
		// Example: for (2000, 500) the line from the centre runs (1488, 116). It reaches x = 1024
		// after 512 / 1488 = 0.344 of the way, at y = 384 + 116 × 0.344 = 423.9.
		foreach (var side in sides)
		{
			// A depth of 15 puts the world point in front of the main camera, so it projects back
			// onto that screen point.
			target.position = Camera.main.ScreenToWorldPoint(new Vector3(side.Key.x, side.Key.y, 15));
			Step();
			Vector3 onHud = HudCamera.WorldToScreenPoint(arrow.position);
			Assert.Equal(side.Value.x, onHud.x, 0);
			Assert.Equal(side.Value.y, onHud.y, 0);
			// The arrow's forward axis, flattened to the screen plane, points from the centre out
			// to its edge point.
			Assert.Equal(1f, Vector2.Dot(new Vector2(arrow.forward.x, arrow.forward.y).normalized, (side.Value - centre).normalized), 2);
		}

		// Behind the camera the screen point comes mirrored through the centre: (2000, 500) is left and below
		target.position = Camera.main.ScreenToWorldPoint(new Vector3(2000, 500, -15));
		Step();
		Vector3 behind = HudCamera.WorldToScreenPoint(arrow.position);
		Assert.Equal(0f, behind.x, 0);
		Assert.Equal(344.1f, behind.y, 0);

		// A new target in view hides the arrow
		GameObject sign = Scenes.Make("Sign", null, Camera.main.ScreenToWorldPoint(new Vector3(512, 384, 15)));
		sign.AddComponent<MeshRenderer>();
		Mode.hud.GetComponent<HUDIndicator>().SetTarget(sign.transform);
		Step();
		Assert.False(arrow.gameObject.activeSelf);
	}

	[Fact]
	public void DraggingAPropTurnsItAndThePoseSurvivesARetry()
	{
		EngineHost.RegisterScene("Level5", BuildPropLevel);
		Play("Level5", false);
		// Thirty pixels down is ten moves.
		DragIcon(-30);
		Transform first = Plank;
		Assert.Equal(9f, first.localEulerAngles.z, 1);   // a degree a move, after the first
		// The retry reloads the level: the plank is a new object, yet it keeps 9 degrees.
		Tap(Mode.hud.retryButton, HudCamera);
		Step(3f);
		Assert.NotSame(first, Plank);
		Assert.Equal(9f, Plank.localEulerAngles.z, 1);
		Input.SetKey(KeyCode.W, true);
		Step(0.1f);
		Assert.Equal(GameMode.GameState.RIDDING, State);
		Assert.Null(GameObject.Find("EditIcon"));   // no editing once the ride starts
	}

	[Fact]
	public void APropStopsAtEachLimitWithOneErrorSound()
	{
		EngineHost.RegisterScene("Level5", BuildPropLevel);
		Play("Level5", false);
		// Fifty moves down run well past the 30-degree limit. The plank stops there, and the error
		// sounds once, not once per move.
		DragIcon(-150);
		Assert.Equal(30f, Plank.localEulerAngles.z, 1);
		Assert.Equal(1, Played("Error"));
		// A hundred moves up turn the plank back through 0 to the other limit, 330, the −30
		// degrees, with one more error.
		DragIcon(300);
		Assert.Equal(330f, Plank.localEulerAngles.z, 1);
		Assert.Equal(2, Played("Error"));

		// A rotary prop follows the held pointer and sounds its error once while the pointer stays past a limit
		EngineHost.RegisterScene("Level5", () => { BuildPropLevel(); GameObject.Find("Plank").GetComponent<UserRotableObject2>().isRotary = true; });
		Play("Level5", false);
		// Emptied after the load so the two errors from the first part no longer count.
		AudioSource.played.Clear();
		Step();
		// Maps a world point on the z = 0 plane to the screen through the main camera. (5, 3) is
		// the icon's position, 3 above the ramp.
		System.Func<float, float, Vector3> at = (x, y) => Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
		Input.SetMouse(at(5, 3), true);
		Step();
		Input.SetMouse(at(5.9f, 0.5f), true);
		Step(0.2f);
		Assert.Equal(299.1f, Plank.localEulerAngles.z, 0);
		// Moving the held pointer to (4.1, 0.5) would turn the plank past its 30-degree limit, so
		// it stops at 30.
		Input.SetMouse(at(4.1f, 0.5f), true);
		Step(0.2f);
		Assert.Equal(30f, Plank.localEulerAngles.z, 1);
		Assert.Equal(1, Played("Error"));
		Input.SetMouse(at(4.1f, 0.5f), false);
		Step();
	}

	// The scenery of a level: a helicopter on a path, a storm, a flickering sign and lamp, a ray, the final boss,
	// a puff of smoke, a crate, a floating Facebook sign, and the last attempt's trail behind the "Player".
	static void BuildScenery()
	{
		Transform heli = Scenes.Make("Helicopter", null, new Vector3(0, 10, 0)).transform;
		FollowPathObject path = heli.gameObject.AddComponent<FollowPathObject>();
		path.pathPoints = new[] { Scenes.Make("A", heli, Vector3.zero).transform, Scenes.Make("B", heli, new Vector3(10, 0, 0)).transform };
		path.time = 5;
		path.helicopterMovement = true;

		Thunder thunder = Scenes.Make("Storm").AddComponent<Thunder>();
		thunder.beams = new[] { Scenes.Make("Beam", thunder.transform, Vector3.zero, false) };
		for (int i = 0; i < 3; i++) Scenes.Make("Bolt" + i, thunder.beams[0].transform, Vector3.zero, false);
		thunder.thunderClips = new[] { new AudioClip { name = "Thunder", length = 1 } };
		thunder.hudThunder = Scenes.Make("Flash");
		thunder.hudThunder.AddComponent<MeshRenderer>();

		Flickering sign = Scenes.Make("Sign").AddComponent<Flickering>();
		sign.gameObject.AddComponent<MeshRenderer>();
		sign.timeOn = 0.5f;
		sign.timeOff = 0.25f;
		Scenes.Make("Lamp").AddComponent<Light>().gameObject.AddComponent<LightFlikering>();

		GodzillaRay ray = Scenes.Make("Godzilla").AddComponent<GodzillaRay>();
		ray.lineRendererTransform = Scenes.Make("Mouth", ray.transform, new Vector3(0, 5, 0)).transform;
		ray.lineRendererTransform.gameObject.AddComponent<LineRenderer>();
		ray.rayLenght = 20;

		GameObject boss = Scenes.Make("Boss");
		Scenes.Animate(boss, "Hover").clip = boss.animation.clips[0];
		boss.AddComponent<OvniFinalBoss>().lightSphere = Scenes.Make("Sphere", boss.transform);
		boss.GetComponent<OvniFinalBoss>().lightSphere.AddComponent<MeshRenderer>();

		ParticleSystem smoke = Scenes.Make("Smoke").AddComponent<ParticleSystem>();
		smoke.loop = false;
		smoke.duration = 1;
		smoke.gameObject.AddComponent<DisableParticles>();

		ObjectCollisionFX crate = Scenes.Make("Crate").AddComponent<ObjectCollisionFX>();
		crate.collisionSounds = new[] { new AudioClip { name = "Crash", length = 1 } };
		crate.particleFX = new[] { Scenes.Make("Splinters", Scenes.PrefabHolder()) };

		Scenes.Make("FacebookSign", null, new Vector3(0, 20, 0)).AddComponent<FacebookInGameIdleAnimation>();
		Scenes.Make("Rider", null, Vector3.zero, true, "Player");
		LastGameTrail trail = Scenes.Make("Trail").AddComponent<LastGameTrail>();
		trail.trailRenderer = trail.gameObject.AddComponent<LineRenderer>();
		trail.sampleFrequency = 0.1f;
	}

	[Fact]
	public void SceneryMovesFlickersAndSwitchesOff()
	{
		EngineHost.RegisterScene("Scenery", BuildScenery);
		// The tint is set before the load. The flash turns the sky white, and it is gray again by
		// the next check.
		RenderSettings.skybox.SetColor("_Tint", Color.gray);
		Application.LoadLevel("Scenery");
		Transform heli = GameObject.Find("Helicopter").transform, rider = GameObject.Find("Rider").transform;
		Renderer sign = GameObject.Find("Sign").renderer;
		GameObject smoke = GameObject.Find("Smoke");
		Thunder thunder = GameObject.Find("Storm").GetComponent<Thunder>();
		GameObject beam = thunder.beams[0];
		// launchThunder is called by hand. After 0.1 s the beam and its first bolt show and one
		// thunder clip has played.
		thunder.launchThunder();
		Step(0.1f);
		Assert.Equal(Color.white, RenderSettings.skybox.GetColor("_Tint"));
		Assert.True(beam.activeSelf && beam.transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal(1, Played("Thunder"));

		// Sixty frames of 0.5 units move the rider 30 units, where the reloaded trail is expected
		// to end.
		for (int i = 0; i < 60; i++) { rider.position += Vector3.right * 0.5f; Step(); }   // t = 1.1 s
		Assert.InRange(heli.position.x, 4f, 4.5f);
		Assert.True(heli.eulerAngles.x > 4f && heli.eulerAngles.x < 6f);
		Assert.True(sign.enabled);
		Assert.InRange(GameObject.Find("Lamp").light.intensity, 0.8f, 1.2f);
		Assert.NotEqual(1f, GameObject.Find("Lamp").light.intensity);
		Assert.Equal(Color.gray, RenderSettings.skybox.GetColor("_Tint"));
		// The ray's end is the mouth at (0, 5, 0) plus rayLenght 20 along z.
		Assert.Equal(new Vector3(0, 5, 20), GameObject.Find("Mouth").GetComponent<LineRenderer>().positions[1]);
		Assert.Equal(0.03f, GameObject.Find("Boss").animation["Hover"].speed, 3);
		// The non-looping smoke has been switched off after its one-second run.
		Assert.False(smoke.activeSelf);
		Assert.True(GameObject.Find("FacebookSign").transform.position.y > 20.3f);
		// With 0.5 s on and 0.25 s off, a cycle lasts 0.75 s. At 1.1 s the sign is 0.35 s into a
		// cycle and lit; at 1.35 s it is 0.6 s in and dark.
		Step(0.25f);
		Assert.False(sign.enabled);
		Step(1.75f);
		Assert.InRange(heli.position.x, 7f, 8f);   // back from the end of the path
		Assert.False(beam.activeSelf);
		GameObject.Find("Godzilla").GetComponent<GodzillaRay>().Toggle(false);
		Assert.False(GameObject.Find("Mouth").renderer.enabled);

		GameObject crate = GameObject.Find("Crate");
		// An impact of 10 is silent and one of 20 plays Crash with a Splinters clone, so the
		// crate's threshold lies between them.
		crate.SendMessage("OnCollisionEnter", new Collision { impactForceSum = new Vector3(10, 0, 0) });
		Assert.Equal(0, Played("Crash"));
		crate.SendMessage("OnCollisionEnter", new Collision { impactForceSum = new Vector3(20, 0, 0) });
		Assert.Equal(1, Played("Crash"));
		Assert.NotNull(GameObject.Find("Splinters(Clone)"));

		// Reloading brings the trail of the previous run, sampled every 0.1 s: more than five
		// points, the last at the rider's final x of 30.
		Application.LoadLevel("Scenery");
		Step();
		Vector3[] trail = GameObject.Find("Trail").GetComponent<LineRenderer>().positions;
		Assert.True(trail.Length > 5);
		Assert.Equal(30f, trail.Last().x, 0);
	}

	[Fact]
	public void CarEngineAndHitSoundsFollowItsStateAndAntiRollLiftsTheCompressedSide()
	{
		EngineHost.RegisterScene("Garage", () =>
		{
			Scenes.Ground("Road", new Vector3(0, -1, 0), new Vector3(50, 1, 50), "Untagged");
			GameObject go = Scenes.Make("Car", null, new Vector3(0, 0.1f, 0));
			go.AddComponent<Rigidbody>().mass = 1000;
			VehicleSoundsBank bank = go.AddComponent<VehicleSoundsBank>();
			// Every public field of VehicleSoundsBank gets a one-clip array named after the field,
			// so played clip names equal field names. SetValue throws if a field cannot hold an
			// AudioClip[].
			foreach (FieldInfo f in typeof(VehicleSoundsBank).GetFields()) f.SetValue(bank, new[] { new AudioClip { name = f.Name, length = 1 } });
			Vehicle car = go.AddComponent<Vehicle>();
			car.soundsBank = bank;
			car.COG = Scenes.Make("COG", go.transform).transform;
			car.carSpecs = new Vehicle.CarSpecs { torqueCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(40, 0)) };
			WheelCollider[] wheels = new WheelCollider[4];
			Transform[] models = new Transform[4];
			for (int i = 0; i < 4; i++)
			{
				// The front left wheel sits lower: its spring is the more compressed
				wheels[i] = Scenes.Make("Wheel" + i, go.transform, new Vector3(i % 2 == 0 ? -0.8f : 0.8f, i == 0 ? -0.3f : -0.2f, i < 2 ? 1.2f : -1.2f)).AddComponent<WheelCollider>();
				wheels[i].radius = 0.35f;
				models[i] = Scenes.Make("Model" + i, go.transform).transform;
			}
			car.Wheel_FL = wheels[0]; car.Wheel_FR = wheels[1]; car.Wheel_RL = wheels[2]; car.Wheel_RR = wheels[3];
			car.WheelModelFL = models[0]; car.WheelModelFR = models[1]; car.WheelModelRL = models[2]; car.WheelModelRR = models[3];
			go.AddComponent<DirectionArrow>().arrow = Scenes.Make("Arrow", go.transform);
			// The bars join the front pair only.
			AntiRollBars bars = Scenes.Make("AntiRoll", go.transform).AddComponent<AntiRollBars>();
			bars.WheelL = wheels[0];
			bars.WheelR = wheels[1];
		});
		Application.LoadLevel("Garage");
		Vehicle car = Object.FindObjectOfType(typeof(Vehicle)) as Vehicle;
		Step();
		Assert.True(car.rigidbody.angularVelocity.z < 0);   // rolls the left side up
		// Nothing sounds before the engine is turned on.
		Assert.Empty(AudioSource.played);

		// Turning on plays the turn-on clip and the ambient one in the same frame. The idle loop
		// follows once the one-second turn-on clip has ended.
		car.TurnEngine(true);
		Step();
		Assert.Equal(new[] { "engineTurnOn", "ambient" }, AudioSource.played.Select(c => c.name));
		Step(1f);   // the idle loop once the turn-on clip has played
		Assert.Equal(new[] { "engineTurnOn", "ambient", "engineIdle" }, AudioSource.played.Select(c => c.name));
		// A speed of 10 along z brings one throttle clip.
		car.rigidbody.velocity = new Vector3(0, 0, 10);
		Step();
		Assert.Equal(1, Played("engineThrotle"));
		// Hits of 15, 30 and 5 give one medium hit, one heavy hit and nothing. The car then holds
		// four AudioSources.
		car.SendMessage("OnCollisionEnter", new Collision { impactForceSum = new Vector3(15, 0, 0) });
		car.SendMessage("OnCollisionEnter", new Collision { impactForceSum = new Vector3(30, 0, 0) });
		car.SendMessage("OnCollisionEnter", new Collision { impactForceSum = new Vector3(5, 0, 0) });
		Assert.Equal(1, Played("mediumHit"));
		Assert.Equal(1, Played("heavyHit"));
		Assert.Equal(4, car.GetComponents<AudioSource>().Length);

		// Turning off plays the turn-off clip on one of the car's sources and hides the direction
		// arrow.
		car.TurnEngine(false);
		Step();
		Assert.Equal(1, Played("engineTurnOff"));
		Assert.Contains(car.GetComponents<AudioSource>(), s => s.isPlaying && s.clip != null && s.clip.name == "engineTurnOff");
		Assert.False(car.GetComponent<DirectionArrow>().arrow.activeSelf);

		// Without a sound bank, a hit is silent and a bike still rides
		car.soundsBank = null;
		// With soundsBank null the heavy hit count stays at one.
		car.SendMessage("OnCollisionEnter", new Collision { impactForceSum = new Vector3(30, 0, 0) });
		Assert.Equal(1, Played("heavyHit"));
		// Level2 is registered again with the bike's sound bank null, and the ride still reaches
		// RIDDING.
		EngineHost.RegisterScene("Level2", () => Scenes.BuildLevel1().levelInfo.selectedBike.soundsBank = null);
		Play("Level2");
		Step(0.1f);
		Assert.Equal(GameMode.GameState.RIDDING, State);
	}
}
