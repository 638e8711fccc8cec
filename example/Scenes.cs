// The start's scenes, built in code with the game's classes: Splash (SplashMainMenu), MainMenu and Level1 (a jump level).
// Missing art is a blank placeholder: an object with the component at its defaults. Build the scenes through
// Application.LoadLevel (after Register): the engine gives their objects Awake/OnEnable only once the builder returns.
using System.Linq;
using UnityEngine;

// The pieces of a built Level1 that a caller drives or checks. Bike and driver are spawned by the level info's Awake.
public class Level
{
	public JumpMode gameMode;
	public DareDevilLevelInfo levelInfo;
	public BikeInput bikeInput;
	public Camera camera;
	public GameObject startTitle, startGround, pit, landingGround, target;
	public PerfectZoneTrigger landingZone;
	public BrakeZoneTrigger brakeZone;
	public Tutorial tutorial;
	/// <summary>
	/// Hud and the two properties below look their object up at every read and keep nothing, so
	/// each gives whatever the scene holds at that moment.
	/// </summary>
	public GenericHud Hud { get { return gameMode.hud; } }
	/// <summary>
	/// Only active objects are found, so the bike template under the inactive prefab holder never
	/// matches; before a bike is spawned the lookup returns null and GetComponent throws.
	/// </summary>
	public DaredevilBike Bike { get { return GameObject.FindGameObjectWithTag("Player").GetComponent<DaredevilBike>(); } }
	/// <summary>
	/// Null until an active driver exists, since the driver template also sits under the inactive
	/// holder.
	/// </summary>
	public DaredevilDriver Driver { get { return Object.FindObjectOfType(typeof(DaredevilDriver)) as DaredevilDriver; } }
}

public static class Scenes
{
	/// <summary>
	/// The same constant tags both walkable grounds and fills the bike's safeGroundTag, so the two
	/// always agree; the pit is left Untagged and so is not safe ground.
	/// </summary>
	public const string SafeGround = "SafeFround";   // the safe ground's tag, as WheelTriggerNotify names it

	// The last Level1 built.
	public static Level Level1 { get; private set; }

	public static void Register()
	{
		// Each builder is wrapped in a lambda that drops its typed result; BuildLevel1 still keeps
		// its result in Level1.
		EngineHost.RegisterScene("Splash", () => BuildSplash());
		EngineHost.RegisterScene("MainMenu", () => BuildMainMenu());
		EngineHost.RegisterScene("Level1", () => BuildLevel1());
	}

	// ---- helpers ----

	public static GameObject Make(string name, Transform parent, Vector3 localPosition, bool active = true, string tag = null)
	{
		GameObject go = new GameObject(name);
		// The object is switched off before any component is added, so components added by the
		// caller stay off until something activates it.
		if (!active) go.SetActive(false);
		// Without a tag the object keeps the engine's default tag.
		if (tag != null) go.tag = tag;
		// The parent is set before the local position, because setting a parent keeps the world
		// position; in the other order, a child made at Vector3.zero would stay at the world
		// origin instead of the parent's origin.
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		// Zero local rotation makes each child take its parent's turn; for example, the bike's
		// wheels follow the template's facing.
		go.transform.localRotation = Quaternion.identity;
		return go;
	}

	/// <summary>
	/// Active, untagged and at the parent's origin, or at the world origin when there is no parent.
	/// </summary>
	public static GameObject Make(string name, Transform parent = null) { return Make(name, parent, Vector3.zero); }

	// An inactive holder: the templates under it are not in the play (no messages, not found) until Instantiate copies them.
	public static Transform PrefabHolder()
	{
		GameObject holder = new GameObject("Prefabs");
		// Children made under it with active true still count as inactive through this holder.
		// Each BuildLevel1 call makes a holder of its own.
		holder.SetActive(false);
		return holder.transform;
	}

	public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		// Triggers go on the Ignore Raycast layer so that rays pass through them; solid boxes keep
		// the default layer.
		if (trigger) go.layer = LayerMask.NameToLayer("Ignore Raycast");
		return box;
	}

	public static GameObject Ground(string name, Vector3 center, Vector3 size, string tag)
	{
		// Ground boxes are root objects, so center and size are in world units.
		GameObject go = Make(name, null, center, true, tag);
		Box(go, size);
		return go;
	}

	public static T Trigger<T>(string name, Transform parent, Vector3 position, Vector3 size) where T : Component
	{
		GameObject go = Make(name, parent, position);
		Box(go, size, true);
		// The component goes on the trigger's own object, where the trigger messages from its
		// collider arrive.
		return go.AddComponent<T>();
	}

	public static BravoTextEx2D Text(string name, Transform parent, string text = "", bool active = true)
	{
		BravoTextEx2D t = Make(name, parent, Vector3.zero, active).AddComponent<BravoTextEx2D>();
		// This expects an exSpriteFont on the same object after BravoTextEx2D is added; if there
		// is none, GetComponent returns null and this assignment throws.
		t.GetComponent<exSpriteFont>().text = text;
		return t;
	}

	public static SpriteButton Button(string name, Transform parent, float x, float y, bool active = true)
	{
		// z=10 puts the button ten units ahead of its parent along +z, which is where a camera on
		// the parent looks, as the HUD's camera does.
		GameObject go = Make(name, parent, new Vector3(x, y, 10), active);
		Box(go, new Vector3(100, 100, 1));
		return go.AddComponent<SpriteButton>();
	}

	// A HUD button: its sprite shows "Normal" of a placeholder atlas, and "Pressed" while it is held.
	public static SpriteButton HudButton(string name, Transform hud, float x, float y, bool active = true)
	{
		SpriteButton button = Button(name, hud, x, y, active);
		// Both states share one atlas, and element 0 is "Normal".
		exAtlas atlas = new exAtlas { elements = new[] { new exAtlas.Element { name = "Normal" }, new exAtlas.Element { name = "Pressed" } } };
		// Index 0 selects the "Normal" element as the resting sprite.
		button.GetComponent<exSprite>().SetSprite(atlas, 0, false);
		// The pressed look is named by element, in the same atlas as the resting sprite.
		button.buttonClick = new SpriteInfo { name = "Pressed", atlas = atlas };
		return button;
	}

	// A toggle with one state per name, each an element of a placeholder atlas.
	public static ToggleSpriteButton Toggle(string name, Transform parent, float x, float y, params string[] states)
	{
		GameObject go = Make(name, parent, new Vector3(x, y, 10));
		Box(go, new Vector3(100, 100, 1));
		ToggleSpriteButton toggle = go.AddComponent<ToggleSpriteButton>();
		// The atlas elements follow the order of the names, so buttonStates[i] names element i;
		// with "HelmetOn", "HelmetOff", state 0 is HelmetOn. No names give empty arrays.
		exAtlas atlas = new exAtlas { elements = states.Select(s => new exAtlas.Element { name = s }).ToArray() };
		toggle.buttonStates = states.Select(s => new SpriteInfo { name = s, atlas = atlas }).ToArray();
		return toggle;
	}

	public static Animation Animate(GameObject go, params string[] clips)
	{
		Animation animation = go.AddComponent<Animation>();
		// Nothing plays on its own; callers start clips by name or through the default clip.
		animation.playAutomatically = false;
		// Each clip is a named one-second clip with no curves, so playing it moves nothing and
		// only lasts its length.
		animation.clips = clips.Select(c => new AnimationClip { name = c, length = 1f }).ToArray();
		return animation;
	}

	/// <summary>
	/// Every builder calls this first, so each built scene has an InputManager of its own.
	/// </summary>
	public static GameObject AddInputManager() { return Make("InputManager").AddComponent<InputManager>().gameObject; }

	// ---- Splash ----

	// The first scene: SplashMainMenu goes to Level1 on a first run, else adds the main menu. The ads object, which the ad
	// library reports to, lives on across scenes from here.
	public static SplashMainMenu BuildSplash()
	{
		AddInputManager();
		// The ads object is made before the splash, as a plain root object.
		Make("Ads").AddComponent<DareDevilAds>();
		GameObject root = Make("Splash");
		SplashMainMenu splash = root.AddComponent<SplashMainMenu>();
		splash.splash1 = Make("Splash1", root.transform).AddComponent<exSprite>();
		splash.splash2 = Make("Splash2", root.transform).AddComponent<exSprite>();
		Animation fade = Animate(splash.splash2.gameObject, "SplashOut");
		// SplashOut is the only clip, so clips[0] is it; as the default clip it plays on a Play()
		// without a name, and because playAutomatically is off, setting it here does not start it.
		fade.clip = fade.clips[0];
		return splash;
	}

	// ---- MainMenu ----

	// The worlds of the Blackboard's levels definition; the last one is the premium world.
	public static MainMenu BuildMainMenu()
	{
		AddInputManager();
		// At z=-10 and looking along +z, the camera sees the worlds on the z=0 plane;
		// orthographicSize 384 makes the view 768 units high.
		Camera camera = Make("MenuCamera", null, new Vector3(0, 0, -10), true, "MainCamera").AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 384;

		// One pop-up serves every world, and each WorldInfo is given a reference to it.
		UnlockWorldPopUp popUp = Make("UnlockWorldPopUp").AddComponent<UnlockWorldPopUp>();
		popUp.panel = Make("Panel", popUp.transform);
		popUp.message = Text("Message", popUp.panel.transform);
		popUp.closeButton = Button("Close", popUp.panel.transform, 0, -200);

		MainMenu menu = Make("MainMenu").AddComponent<MainMenu>();
		// The world count follows the levels definition, so an empty definition builds a menu with
		// no worlds.
		int count = Blackboard.Instance.levelsDefinition.Length;
		menu.worlds = new WorldInfo[count];
		for (int i = 0; i < count; i++)
		{
			// Worlds are 300 apart and centred on x=0: with 3 worlds, x is -300, 0 and 300; with
			// 4, it is -450, -150, 150 and 450. worldNumber counts from 1.
			menu.worlds[i] = BuildWorld(i + 1, menu.transform, (i - (count - 1) / 2f) * 300f, i == count - 1, popUp);
		}
		return menu;
	}

	public static WorldInfo BuildWorld(int number, Transform parent, float x, bool premium, UnlockWorldPopUp popUp)
	{
		GameObject go = Make("World" + number, parent, new Vector3(x, 0, 0));
		Box(go, new Vector3(250, 250, 1));
		WorldInfo world = go.AddComponent<WorldInfo>();
		world.worldNumber = number;
		world.isPremium = premium;
		world.unlockWorldPopUp = popUp;
		world.worldName = Text("Name", go.transform);
		world.worldNumberText = Text("Number", go.transform);
		world.currentStars = Text("Stars", go.transform);
		world.clouds = Make("Clouds", go.transform);
		// Two clouds, each with its own "CloudOut" clip.
		for (int i = 0; i < 2; i++) Animate(Make("Cloud" + i, world.clouds.transform), "CloudOut");
		// At z=-1 the button sits nearer the menu camera than the 250-wide world box, so a ray
		// from that camera meets the button's 200-wide box first.
		GameObject button = Make("Button", go.transform, new Vector3(0, 0, -1));
		Box(button, new Vector3(200, 200, 1));
		world.worldButton = new[] { button.AddComponent<MeshButton>() };
		// No field holds this child; Program finds it by the name "Locked" and reads its
		// activeSelf as the locked state, so the name must stay.
		Make("Locked", go.transform);
		// Only the premium world starts with this lock active.
		world.premiumLockObject = Make("PremiumLock", go.transform, Vector3.zero, premium);
		world.newWorldUnlocked = Make("NewWorldUnlocked", go.transform, Vector3.zero, false).AddComponent<ParticleSystem>();
		return world;
	}

	// ---- Level1 ----

	// A jump level along +x: the start ground ends at x=60 over a pit, the landing ground runs from x=80 to 220 with
	// a perfect landing zone at x=90..100 and a braking zone at x=150..210 (perfect stop at x=190..200).
	public static Level BuildLevel1()
	{
		AddInputManager();
		Transform prefabs = PrefabHolder();
		Level level = new Level();

		// The box spans x -20..60 and y -1..0, so its top is at y=0, the height the spawn point
		// stands above.
		level.startGround = Ground("StartGround", new Vector3(20, -0.5f, 0), new Vector3(80, 1, 10), SafeGround);
		// The pit floor spans x 60..80 with its top at y=-10, ten units below the road, and it is
		// not tagged as safe ground.
		level.pit = Ground("Pit", new Vector3(70, -10.5f, 0), new Vector3(20, 1, 10), "Untagged");
		// This spans x 80..220 with its top at y=0 again, so the gap over the pit is 20 units.
		level.landingGround = Ground("LandingGround", new Vector3(150, -0.5f, 0), new Vector3(140, 1, 10), SafeGround);
		// The zone covers x 90..100 and y -1..3, just above the landing ground.
		level.landingZone = Trigger<PerfectZoneTrigger>("LandingZone", null, new Vector3(95, 1, 0), new Vector3(10, 4, 10));
		level.brakeZone = Trigger<BrakeZoneTrigger>("BrakeZone", null, new Vector3(180, 1, 0), new Vector3(60, 4, 10));
		// At local +15 from the brake zone's centre (x=180), this child covers x 190..200 while
		// the brake zone stays unrotated and unscaled.
		level.brakeZone.perfectZoneTrigger = Trigger<PerfectZoneTrigger>("BrakePerfectZone", level.brakeZone.transform, new Vector3(15, 0, 0), new Vector3(10, 4, 10));
		level.brakeZone.winParticles = new[] { Make("WinParticles", level.brakeZone.transform, Vector3.zero, false).AddComponent<ParticleSystem>() };
		// Placed in the middle of the perfect stop, x=195, and given a MeshRenderer.
		level.target = Make("Target", null, new Vector3(195, 1, 0), true, "HUDIndicatorTarget");
		level.target.AddComponent<MeshRenderer>();

		GameObject spawn = Make("PlayerStartPoint", null, new Vector3(0, 0.5f, 0), true, "PlayerStartPoint");
		// A turn of 90 degrees about y takes local +z to world +x, so the bike's front (its local
		// +z) points along the ride.
		spawn.transform.rotation = Quaternion.Euler(0, 90, 0);

		level.levelInfo = Make("LevelInfo").AddComponent<DareDevilLevelInfo>();
		level.levelInfo.selectedBike = BuildBike(prefabs);
		level.levelInfo.selectedDriver = BuildDriver(prefabs);
		level.levelInfo.endGameDelay = 1f;

		level.gameMode = Make("GameMode").AddComponent<JumpMode>();
		level.gameMode.gameObject.AddComponent<AudioSource>();
		// The HUD is built under the prefab holder as a template, while the entry panel is a scene
		// object outside that holder.
		level.gameMode.hud = BuildHud(prefabs);
		level.gameMode.hud.entryLevel = BuildEntryLevel();
		level.gameMode.levelInfo = level.levelInfo;
		level.gameMode.perfectLandingPoints = 2000;
		level.gameMode.flipScore = 500;
		level.gameMode.wheelieScore = 100;
		level.gameMode.stoppieScore = 100;
		level.gameMode.acroabticScore = 200;
		level.gameMode.allCoinsScore = 1000;
		level.gameMode.fallingTime = 2f;
		level.gameMode.timeToAvoidCheaters = 10f;
		// A template under the holder: a one-unit box with a Rigidbody.
		GameObject barrel = Make("AntiCheatBarrel", prefabs);
		Box(barrel, Vector3.one);
		level.gameMode.antiCheatObject = barrel.AddComponent<Rigidbody>();

		level.bikeInput = Make("BikeInput").AddComponent<BikeInput>();
		level.bikeInput.smooth = 3f;
		// Both keys have zero tangents: the curve maps -1 to -1 and 1 to 1 and is flat at both
		// ends.
		level.bikeInput.accelerometerFilterCurve = new AnimationCurve(new Keyframe(-1, -1), new Keyframe(1, 1));

		// From z=-15, looking along +z, the camera sees the xy-plane where the ride runs, starting
		// over x=0.
		level.camera = BuildCamera(new Vector3(0, 3, -15));
		IntroCamera intro = level.camera.GetComponent<IntroCamera>();
		// The targets stand over the perfect stop (x=195), the landing zone (x=95) and the start
		// ground (x=50); two of them share the name "CameraTarget", so a search by name finds only
		// one.
		intro.cameraTargets = new[]
		{
			Make("FirstCameraTarget", null, new Vector3(195, 0, 0), true, "FirstCameraTarget").transform,
			Make("CameraTarget", null, new Vector3(95, 0, 0), true, "CameraTarget").transform,
			Make("CameraTarget", null, new Vector3(50, 0, 0), true, "CameraTarget").transform
		};

		// y=5100 lies inside the HUD camera's view, which spans y 4616..5384 (5000 ± 384), so the
		// title is seen through that camera without being part of the HUD.
		level.startTitle = Make("Start", null, new Vector3(0, 5100, 10));
		Animate(level.startTitle, "In", "idle");

		level.tutorial = Make("Tutorial", null, new Vector3(0, 5000, 0)).AddComponent<Tutorial>();
		level.tutorial.panel = Make("Panel", level.tutorial.transform);
		level.tutorial.closeButton = Button("Close", level.tutorial.panel.transform, 0, 0);

		// Each build replaces the Level1 kept before.
		return Level1 = level;
	}

	// The main camera: GameCamera and IntroCamera on it, looking at the ride from the side (-z).
	public static Camera BuildCamera(Vector3 position)
	{
		GameObject go = Make("Main Camera", null, position, true, "MainCamera");
		Camera camera = go.AddComponent<Camera>();
		go.AddComponent<GameCamera>();
		IntroCamera intro = go.AddComponent<IntroCamera>();
		// Empty here; BuildLevel1 gives it the level's targets afterwards.
		intro.cameraTargets = new Transform[0];
		intro.introCameraOffset = new Vector3(0, 3, 0);
		intro.secondsByEachTarget = 0.5f;
		intro.editModeAcceleration = 10f;
		return camera;
	}

	// The bike template, tagged "Player": its front along local +z, wheels on the "Wheels" layer.
	public static DaredevilBike BuildBike(Transform prefabs)
	{
		GameObject go = Make("Bike", prefabs, Vector3.zero, true, "Player");
		go.AddComponent<Rigidbody>().mass = 100f;
		// The frame spans y 0..0.6 and z -0.8..0.8 around the bike's origin; the wheels are placed
		// at both ends of it.
		Box(go, new Vector3(0.5f, 0.6f, 1.6f)).center = new Vector3(0, 0.3f, 0);
		VehicleSoundsBank bank = go.AddComponent<VehicleSoundsBank>();
		// Every public field gets an empty AudioClip array, so any public field of another type
		// would make SetValue throw.
		foreach (var f in typeof(VehicleSoundsBank).GetFields()) f.SetValue(bank, new AudioClip[0]);
		Jetpack jetpack = go.AddComponent<Jetpack>();
		jetpack.initialForce = 10f;
		jetpack.fowardForce = 50f;
		// The model is a child of the bike, so any copy of it is made from the bike's current
		// state.
		jetpack.jetpackModel = Make("JetpackModel", go.transform);
		Animate(jetpack.jetpackModel, "Shake");
		jetpack.jetpackModel.AddComponent<AudioSource>();
		jetpack.jetpackModel.AddComponent<CrazyJetpack>();

		DaredevilBike bike = go.AddComponent<DaredevilBike>();
		bike.soundsBank = bank;
		bike.jetpack = jetpack;
		bike.safeGroundTag = SafeGround;
		bike.airBrake = 1f;
		// Only the torque curve is set: full torque (1) at 0, falling to 0 at 40. The other specs
		// keep their defaults.
		bike.carSpecs = new TwoWheelVehicle.CarSpecs { torqueCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(40, 0)) };
		bike.COG = Make("COG", go.transform).transform;
		bike.Wheel_Front = Wheel("WheelFront", go.transform, 0.8f);
		bike.Wheel_Rear = Wheel("WheelRear", go.transform, -0.8f);
		bike.wheelModelFront = Make("WheelModelFront", go.transform, new Vector3(0, -0.1f, 0.8f)).transform;
		bike.wheelModelRear = Make("WheelModelRear", go.transform, new Vector3(0, -0.1f, -0.8f)).transform;
		bike.frontSuspension = Make("FrontSuspension", go.transform, new Vector3(0, 0.2f, 0.6f)).transform;
		bike.rearSuspension = Make("RearSuspension", go.transform, new Vector3(0, 0.1f, -0.4f)).transform;
		bike.frontSuspensionLookAt = Make("FrontSuspensionLookAt", go.transform, new Vector3(0, 0.5f, 0.5f)).transform;
		bike.driverPosition = Make("DriverPosition", go.transform, new Vector3(0, 0.6f, 0)).transform;
		AntiRollBars antiRoll = Make("AntiRollBars", go.transform).AddComponent<AntiRollBars>();
		antiRoll.WheelL = bike.Wheel_Front;
		antiRoll.WheelR = bike.Wheel_Rear;
		bike.brakeLight = Make("BrakeLight", go.transform);

		// The crashed bike is a template under the holder, with its one body on the Frame child.
		GameObject crashed = Make("CrashedBike", prefabs);
		Make("Frame", crashed.transform).AddComponent<Rigidbody>();
		bike.crashedModel = crashed;
		// fireExhaust and trail are children of the bike and move with it; the other effects are
		// templates under the holder.
		bike.particleEffects = new DaredevilBike.ParticleEffects
		{
			fireExhaust = Make("FireExhaust", go.transform).AddComponent<ParticleSystem>(),
			trail = Make("Trail", go.transform),
			onWheelCollision = Make("WheelDust", prefabs),
			frameCollisionParticles = new[] { Make("FrameSparks", prefabs) },
			explosion = Make("Explosion", prefabs)
		};
		// With this off, the exhaust does not start by itself when a copy of the bike wakes.
		bike.particleEffects.fireExhaust.playOnAwake = false;
		return bike;
	}

	static WheelCollider Wheel(string name, Transform bike, float z)
	{
		// At y=-0.1 with radius 0.35, a wheel at rest reaches down to y=-0.45, before suspension.
		GameObject go = Make(name, bike, new Vector3(0, -0.1f, z));
		go.layer = LayerMask.NameToLayer("Wheels");
		WheelCollider wheel = go.AddComponent<WheelCollider>();
		wheel.radius = 0.35f;
		wheel.suspensionDistance = 0.1f;
		return wheel;
	}

	// The rider template, tagged "Driver", with his clips ("RideIdle", its "RideOut" twin, three acrobatics) and ragdoll.
	public static DaredevilDriver BuildDriver(Transform prefabs)
	{
		GameObject go = Make("Driver", prefabs, Vector3.zero, true, "Driver");
		// The order of the names matters: clips[0] becomes the idle pose, and the acrobatics are
		// taken as everything after the first two clips.
		Animation animation = Animate(go, "RideIdle", "RideOut", "Acrobatic1", "Acrobatic2", "Acrobatic3");
		DaredevilDriver driver = go.AddComponent<DaredevilDriver>();
		driver.startAnimation = animation.clips[0];
		// Skipping RideIdle and RideOut leaves Acrobatic1..3 at indices 0..2, which
		// DaredevilDriver plays as acrobaticAnimations[n - 1] for acrobatic n.
		driver.acrobaticAnimations = animation.clips.Skip(2).ToArray();
		driver.jumpForce = 10f;
		// The head carries the "Driver" tag as well.
		Make("Head", go.transform, new Vector3(0, 0.8f, 0), true, "Driver");

		// The ragdoll's only bones are Hips and Fire, while the rider's only child is Head, so
		// DaredevilDriver's CopyPose, which pairs bones by name, finds no pair between these two.
		GameObject ragdoll = Make("Ragdoll", prefabs);
		GameObject hips = Make("Hips", ragdoll.transform);
		hips.AddComponent<Rigidbody>();
		hips.AddComponent<SkinnedMeshRenderer>();
		RagdollController controller = ragdoll.AddComponent<RagdollController>();
		controller.fire = Make("Fire", ragdoll.transform, Vector3.zero, false).AddComponent<ParticleSystem>();
		driver.ragdoll = ragdoll;
		return driver;
	}

	// ---- HUD (a template: GameMode instantiates it) ----

	// The HUD, high above the level (y=5000) with its own orthographic camera; screen-sized units.
	public static GenericHud BuildHud(Transform prefabs)
	{
		GameObject go = Make("Hud", prefabs, new Vector3(0, 5000, 0));
		Camera camera = go.AddComponent<Camera>();
		camera.orthographic = true;
		// At size 384 the HUD view is 768 units high, so the buttons at y ±300 and ±320 sit inside
		// it.
		camera.orthographicSize = 384;
		// A depth above the other cameras here, which keep the default depth, makes the HUD draw
		// after the scene.
		camera.depth = 1;
		GenericHud hud = go.AddComponent<GenericHud>();
		HUDIndicator indicator = go.AddComponent<HUDIndicator>();
		Transform t = go.transform;

		// The riding controls start inactive; Retry and Pause are made active.
		hud.accelerateButton = HudButton("Accelerate", t, 420, -300, false);
		hud.brakeButton = HudButton("Brake", t, -420, -300, false);
		hud.leanBackwardButton = HudButton("LeanBackward", t, -280, -300, false);
		hud.leanFowardButton = HudButton("LeanForward", t, 280, -300, false);
		hud.acrobatic1 = HudButton("Acrobatic1", t, 420, -150, false);
		hud.acrobatic2 = HudButton("Acrobatic2", t, 420, -30, false);
		hud.acrobatic3 = HudButton("Acrobatic3", t, 420, 90, false);
		hud.bailOutButton = HudButton("BailOut", t, -420, -150, false);
		hud.removeJetpackButton = HudButton("RemoveJetpack", t, -420, -30, false);
		hud.retryButton = HudButton("Retry", t, 440, 320);
		hud.pauseButton = HudButton("Pause", t, 320, 320);

		hud.speedOmeter = Make("Speedometer", t, new Vector3(0, -320, 10), false).AddComponent<Speedometer>();
		hud.speedOmeter.needleAxis = Make("Needle", hud.speedOmeter.transform).transform;
		// maxZ sets the needle's end angle at -180.
		hud.speedOmeter.maxZ = -180f;
		hud.editModeIcon = Make("EditModeIcon", t, new Vector3(-420, 320, 10), false);
		hud.vignetting = Make("Vignetting", t, new Vector3(0, 0, 20), false);

		indicator.arrow = Make("Arrow", t, new Vector3(0, 0, 10), false).transform;
		// The distance text is a child of the arrow, so it moves and hides with the arrow.
		indicator.distanceTetx = Text("Distance", indicator.arrow);

		hud.visualPoints = new VisualPoint[3];
		for (int i = 0; i < 3; i++)
		{
			// The points stack at x=-350, 60 apart: y 150, 210 and 270. All start inactive.
			VisualPoint point = Make("VisualPoint" + i, t, new Vector3(-350, 150 + 60 * i, 10), false).AddComponent<VisualPoint>();
			point.scoreType = Text("Type", point.transform);
			point.scoreText = Text("Score", point.transform);
			point.unit = Text("Unit", point.transform);
			point.multiplier = Text("Multiplier", point.transform);
			hud.visualPoints[i] = point;
		}

		// The skip pop-up is created active, five units ahead of the HUD's camera.
		hud.nextLevelPopUp = Make("SkipLevelPopUp", t, new Vector3(0, 0, 5)).AddComponent<SkipLevelPopUp>();
		hud.nextLevelPopUp.yes = Button("Yes", hud.nextLevelPopUp.transform, -100, 0);
		hud.nextLevelPopUp.no = Button("No", hud.nextLevelPopUp.transform, 100, 0);
		hud.pauseScreen = BuildPause(t);
		hud.gameOverScreen = BuildGameOver(t);
		return hud;
	}

	// The entry panel, shown while the intro plays: in the HUD camera's view, but outside the HUD that GameMode hides then.
	public static EntryLevel BuildEntryLevel()
	{
		// y=5200 also lies inside the HUD camera's 4616..5384 band.
		EntryLevel entry = Make("EntryLevel", null, new Vector3(0, 5200, 10), false).AddComponent<EntryLevel>();
		Transform t = entry.transform;
		entry.worldName = Text("WorldName", t);
		entry.levelName = Text("LevelName", t);
		entry.bestScore = Text("BestScore", t);
		// The helmets sit at x -60, 0 and 60. Each toggle's state 0 is HelmetOn.
		entry.helmet1 = Toggle("Helmet1", t, -60, -60, "HelmetOn", "HelmetOff");
		entry.helmet2 = Toggle("Helmet2", t, 0, -60, "HelmetOn", "HelmetOff");
		entry.helmet3 = Toggle("Helmet3", t, 60, -60, "HelmetOn", "HelmetOff");
		entry.bailOutIcon = Make("BailOutIcon", t);
		return entry;
	}

	public static Pause BuildPause(Transform hud)
	{
		// Inactive at z=4, so its buttons (local z 10) end up 14 units ahead of the HUD camera.
		Pause pause = Make("Pause", hud, new Vector3(0, 0, 4), false).AddComponent<Pause>();
		Transform t = pause.transform;
		pause.selectLevelButton = Button("SelectLevel", t, -150, -150);
		pause.retryButton = Button("Retry", t, 0, -150);
		pause.continueButton = Button("Continue", t, 150, -150);
		pause.worldName = Text("WorldName", t);
		pause.levelName = Text("LevelName", t);
		// Each of these toggles has two states; state 0 is Buttons for control and Normal for
		// difficulty.
		pause.control = Toggle("Control", t, -100, 50, "Buttons", "Accelerometer");
		pause.difficulty = Toggle("Difficulty", t, 100, 50, "Normal", "Looser");
		return pause;
	}

	// The results panel: its parts wait hidden until Open reveals them; the failure hides the background. GameOver sits
	// on the buttons row, the part that both endings reveal, so its OnEnable wires the buttons after a failure too.
	public static GameOver BuildGameOver(Transform hud)
	{
		// The panel's container is active, and the parts under it decide what shows.
		Transform t = Make("GameOver", hud, new Vector3(0, 0, 3)).transform;
		GameOver g = Make("Buttons", t).AddComponent<GameOver>();
		g.background = Make("Background", t, Vector3.zero, false).AddComponent<exSpriteBorder>();
		g.upperFlag = Make("UpperFlag", t, Vector3.zero, false);
		g.lowerFlag = Make("LowerFlag", t, Vector3.zero, false);
		g.gameOverCircle = Make("GameOverCircle", t, Vector3.zero, false);
		g.failed = Make("Failed", t, Vector3.zero, false);
		g.area1 = Make("Area1", t, Vector3.zero, false);
		// Clipping is on Area1, the area that holds the score action row.
		g.area1.AddComponent<exClipping>();
		g.area2 = Make("Area2", t, Vector3.zero, false);
		ScoreAction action = Make("ScoreAction", g.area1.transform).AddComponent<ScoreAction>();
		action.actionName = Text("ActionName", action.transform);
		action.scoreAmount = Text("ScoreAmount", action.transform);
		action.scoreUnit = Text("ScoreUnit", action.transform);
		action.scorePoints = Text("ScorePoints", action.transform);
		g.scoreAction = action;
		g.totalScoreObj = Make("TotalScore", g.area2.transform);
		g.totalScore = Text("Value", g.totalScoreObj.transform);
		g.highScoreObj = Make("HighScoreRow", g.area2.transform);
		// The row object is active, while the HighScore marker next to it starts hidden.
		g.highScore = Make("HighScore", g.area2.transform, Vector3.zero, false);
		g.globalScoreObj = Make("GlobalScore", g.area2.transform);
		g.globalScore = Text("Value", g.globalScoreObj.transform);
		g.helmets = Make("Helmets", t, Vector3.zero, false);
		// No field holds OnHelmets; it is only a child of Helmets.
		Make("OnHelmets", g.helmets.transform);
		g.star1 = Make("Star1", g.helmets.transform);
		g.star2 = Make("Star2", g.helmets.transform);
		g.star3 = Make("Star3", g.helmets.transform);
		g.levelUnlocked = Make("LevelUnlocked", t, Vector3.zero, false);
		g.worldNameLevelName = Make("WorldNameLevelName", t, Vector3.zero, false);
		g.worldName = Text("WorldName", g.worldNameLevelName.transform);
		g.levelName = Text("LevelName", g.worldNameLevelName.transform);
		g.buttons = g.gameObject;
		g.selectLevel = Button("SelectLevel", g.buttons.transform, -150, -250);
		g.retryButton = Button("Retry", g.buttons.transform, 0, -250);
		g.nextButton = Button("Next", g.buttons.transform, 150, -250);
		// The text under Next has no field and is reached only through the hierarchy.
		Text("SkipsLeft", g.nextButton.transform);
		g.facebookParent = Make("Facebook", t, Vector3.zero, false);
		g.facebookLogin = Make("FacebookLogin", g.facebookParent.transform);
		g.facebookLeaderboard = Make("FacebookLeaderboard", g.facebookParent.transform);
		g.facebookPostScores = Make("FacebookPostScores", g.facebookParent.transform);
		FacebookPost post = g.facebookPostScores.AddComponent<FacebookPost>();
		post.facebookActionButton = Make("PostButton", g.facebookPostScores.transform).AddComponent<SpriteBorderButton>();
		// The post button's renderer gets a material with a 1×1 texture named "Blank".
		post.facebookActionButton.renderer.sharedMaterial = new Material { mainTexture = new Texture2D(1, 1) { name = "Blank" } };
		return g;
	}
}
