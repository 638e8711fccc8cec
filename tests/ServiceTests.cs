// The services: shop and billing, ads, analytics, Facebook and install tracking.
using System;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its scene through EngineHost.RegisterScene and drives it with Step and Tap from
/// GameTest. Its assertions read the call logs kept by the service bindings and the errors list, so
/// a renamed call or a changed argument string breaks them.
/// </summary>
public class ServiceTests : GameTest
{
	/// <summary>
	/// This is the id of the shop's only item. PayFor(Product) therefore matches the item and
	/// unlocks the game, while any other id, such as "coins", finds no action.
	/// </summary>
	const string Product = "unlock_game";

	// Facebook's sign-in and its scores live in the stand-in's static instance: every test starts signed out.
	public ServiceTests() { SignOut(); }

	/// <summary>
	/// xUnit calls Dispose after each test, including one that fails partway, so sign-in, scores
	/// and log on Facebook.instance cannot carry over into the next test.
	/// </summary>
	public override void Dispose()
	{
		SignOut();
		base.Dispose();
	}

	/// <summary>
	/// Tests seed Facebook.instance.scores after the constructor has run, so their seeds survive
	/// until Dispose clears them.
	/// </summary>
	static void SignOut()
	{
		Facebook.instance.signedIn = false;
		Facebook.instance.scores.Clear();
		Facebook.instance.log.Clear();
	}

	/// <summary>
	/// This reads the save back through a fresh DataStore keyed by Environment.UserName rather than
	/// from Blackboard.Instance.saveData, so an assert on it shows what the store holds.
	/// </summary>
	static DareDevilSaveData Saved() { return new DataStore<DareDevilSaveData>().Retrieve(Environment.UserName); }

	/// <summary>
	/// Menu buttons are tapped through Camera.main, while HUD buttons are tapped through
	/// hud.camera.
	/// </summary>
	static Camera MenuCamera { get { return Camera.main; } }

	// The platform's report of a paid purchase.
	static void PayFor(string productId) { new GameObject("Billing").AddComponent<IABAndroidManager>().purchaseSucceeded(productId); }

	// ---- Shop ----

	// The shop: its open button above the worlds, the pop-up with buy, restore and close below them.
	static DareDevilSHop BuildShop(WorldInfo premiumWorld)
	{
		// The pop-up is created inactive (false on the next Make after this one), so the shop
		// starts closed and only the open button is visible.
		DareDevilSHop shop = Scenes.Make("Shop").AddComponent<DareDevilSHop>();
		// Opening the shop logs "init " followed by this key, and the purchase test asserts that
		// exact line.
		shop.androiPortalPublicdKey = "KEY";
		shop.openShopButton = Scenes.Button("OpenShop", null, 0, 300);
		shop.shopButton = shop.openShopButton.gameObject;
		shop.shopPopUp = Scenes.Make("PopUp", shop.transform, Vector3.zero, false);
		// The item is a child of the pop-up, so hiding the pop-up after a purchase hides its buy
		// button as well.
		ShopItem item = Scenes.Make("Game", shop.shopPopUp.transform).AddComponent<ShopItem>();
		item.premiumAndroidProductId = Product;
		item.buyButton = Scenes.Button("Buy", shop.shopPopUp.transform, -200, -300);
		shop.restorePurchases = Scenes.Button("Restore", shop.shopPopUp.transform, 0, -300);
		shop.close = Scenes.Button("Close", shop.shopPopUp.transform, 200, -300);
		shop.buyingLoading = Scenes.Make("Loading", shop.transform);
		// The same item is the whole catalogue and also the element whose paid purchase sets
		// gamePurchased and unlocks worldToUnlock.
		shop.buyableElements = new[] { item };
		shop.elementToBuyToUnblockGame = item;
		// This may be null; the level scenes pass null because there is no world to unlock there.
		shop.worldToUnlock = premiumWorld;
		return shop;
	}

	/// <summary>
	/// The scene builders assign this field, so after a scene reload it refers to the newly built
	/// shop, not the earlier one.
	/// </summary>
	DareDevilSHop shop;

	void LoadShopMenu()
	{
		// The lambda runs on every load of "ShopMenu", rebuilding the menu and shop and
		// reassigning shop. The premium world is worlds[2], the third world of the menu.
		EngineHost.RegisterScene("ShopMenu", () => { MainMenu menu = Scenes.BuildMainMenu(); shop = BuildShop(menu.worlds[2]); });
		Application.LoadLevel("ShopMenu");
		// A single Step lets the new scene's start-up code run before the test looks at the lock
		// or the button.
		Step();
	}

	/// <summary>
	/// The flow is: open the shop, check the billing init and analytics event, report a paid
	/// purchase, check everything the unlock changes, then reload to see the shop stay hidden.
	/// </summary>
	[Fact]
	public void ShopOpensWithProductsAndAPaidPurchaseUnlocksTheGameAndThePremiumWorld()
	{
		Blackboard.Instance.saveData.UnlockLevel("Level25");   // the player has reached the premium world
		LoadShopMenu();
		GameObject premiumWorld = shop.worldToUnlock.gameObject;
		Assert.True(shop.worldToUnlock.premiumLockObject.activeSelf);

		Tap(shop.openShopButton, MenuCamera);
		Assert.True(shop.shopPopUp.activeSelf);
		// Single() requires the init call to be the only billing call logged by the time the
		// pop-up opens.
		Assert.Equal("init KEY", IABAndroid.log.Single());
		Assert.False(shop.buyingLoading.activeSelf);
		Assert.True(shop.buyableElements[0].buyButton.Enable);
		Assert.True(shop.restorePurchases.Enable);
		Assert.Contains("logEvent OpenShop", FlurryAndroid.log);

		// Reporting success for the shop's own product is what triggers the unlock. The save flag
		// is set, the pop-up and open button hide, the banner is destroyed, and the premium lock
		// and Locked child switch off.
		PayFor(Product);
		Assert.True(Saved().gamePurchased);
		Assert.False(shop.shopPopUp.activeSelf);
		Assert.False(shop.openShopButton.gameObject.activeSelf);
		Assert.Equal("destroyBanner", AdMobAndroid.log.Single());
		Assert.False(shop.worldToUnlock.premiumLockObject.activeSelf);
		Assert.False(premiumWorld.transform.FindChild("Locked").gameObject.activeSelf);
		// The newly unlocked premium world shows zero stars collected out of 36.
		Assert.Equal("0/36", shop.worldToUnlock.currentStars.GetText());

		// Once bought, the shop stays away.
		Application.LoadLevel("ShopMenu");
		// The builder runs again on this reload. Since the save now says purchased, the new shop's
		// game object ends up inactive.
		Step();
		Assert.False(shop.gameObject.activeSelf);
	}

	[Fact]
	public void UnpaidPurchaseAndEmptyRestoreLeaveTheGameLockedAndTheShopUsable()
	{
		LoadShopMenu();
		Tap(shop.openShopButton, MenuCamera);
		SpriteButton buy = shop.buyableElements[0].buyButton;

		// No payment is reported after this tap. The binding only logs purchaseProduct, and the
		// shop records a failure whose message ends with a space after the id, so the match must
		// keep that space.
		Tap(buy, MenuCamera);
		Assert.Equal("purchaseProduct " + Product, IABAndroid.log.Last());
		Assert.Contains("[SHOP] Purchase failed : " + Product + " ", errors);
		Assert.False(shop.buyingLoading.activeSelf);
		Assert.True(buy.Enable);
		Assert.True(shop.shopPopUp.activeSelf);

		Tap(shop.restorePurchases, MenuCamera);
		Assert.Equal("restoreTransactions", IABAndroid.log.Last());
		// The loading indicator shows while the restore is pending. After one Step it is gone and
		// the buy button is still enabled, because nothing was restored.
		Assert.True(shop.buyingLoading.activeSelf);
		Step();
		Assert.False(shop.buyingLoading.activeSelf);
		Assert.True(buy.Enable);

		// A paid product that the shop does not sell unlocks nothing.
		PayFor("coins");
		Assert.Contains("[SHOP] No action defined for purchased: coins", errors);
		Assert.False(Blackboard.Instance.saveData.gamePurchased);
		Assert.True(shop.worldToUnlock.premiumLockObject.activeSelf);
		// The unknown product must not lead to any ad call, such as the banner removal a real
		// unlock logs.
		Assert.Empty(AdMobAndroid.log);

		Tap(shop.close, MenuCamera);
		Assert.False(shop.shopPopUp.activeSelf);
		// Closing without a purchase hides only the pop-up; the open button stays, since the game
		// is still locked.
		Assert.True(shop.openShopButton.gameObject.activeSelf);
	}

	// ---- Ads ----

	KillTrigger kill;

	// Level1's layout under another level's name, with a kill zone and a shop.
	void LoadLevel(string name)
	{
		// Every name reuses Level1's layout, so only the level name decides whether ads apply. The
		// kill zone sits at y = -30, and the shop gets no world because a level has none to
		// unlock.
		EngineHost.RegisterScene(name, () =>
		{
			Scenes.BuildLevel1();
			kill = Scenes.Trigger<KillTrigger>("KillZone", null, new Vector3(0, -30, 0), Vector3.one);
			shop = BuildShop(null);
		});
		Play(name);
	}

	// Loads a level of world 1 and closes its tutorial (shown on the first level played).
	static void Play(string name)
	{
		// currentWorld is set before loading because the analytics Level event reports it as World
		// ("WORLD_1").
		Blackboard.Instance.currentWorld = "WORLD_1";
		Application.LoadLevel(name);
		// Three seconds of simulated time let the level finish starting, so that the tutorial
		// panel's state can be read.
		Step(3f);
		if (Scenes.Level1.tutorial.panel.activeSelf) Tap(Scenes.Level1.tutorial.closeButton, GameMode.GetInstance().hud.camera);
	}

	void Crash()
	{
		// The kill zone's trigger handler is invoked directly with the bike's collider, without
		// riding into it. Five seconds then let the reactions to the crash, such as the ads
		// asserted afterwards, run.
		kill.SendMessage("OnTriggerEnter", Scenes.Level1.Bike.collider);
		Step(5f);
	}

	// The HUD's retry button, while riding.
	static void Retry()
	{
		GenericHud hud = GameMode.GetInstance().hud;
		Tap(hud.retryButton, hud.camera);
		Step(3f);
	}

	/// <summary>
	/// This counts every interstitial show logged so far, so a test compares it before and after
	/// retries.
	/// </summary>
	static int Interstitials { get { return ChartBoostAndroid.log.Count(l => l.StartsWith("showInterstitial")); } }

	[Fact]
	public void AdsStartPastTheFirstAdLevelAndInterstitialsComeEveryFewRetries()
	{
		DareDevilAds ads = new GameObject("Ads").AddComponent<DareDevilAds>();
		LoadLevel("Level5");
		Crash();
		// The exact list shows that one init and one banner creation, in that order, are the only
		// banner calls after the first crash on Level5.
		Assert.Equal(new[] { "init ", "createBanner BANNER BOTTOM_CENTER" }, AdMobAndroid.log);
		Assert.Equal("init  ", ChartBoostAndroid.log.First());
		// The first crash on an ad level already shows one interstitial.
		Assert.Equal(1, Interstitials);
		Assert.True(Saved().levelWithAdsReatched);

		Play("Level5");
		int retries = 0;
		// The loop retries until a second interstitial is logged. It is capped at ten so that a
		// missing interstitial fails the range check instead of looping forever.
		while (Interstitials == 1 && retries < 10)
		{
			Retry();
			retries++;
		}
		// For example, with a minimum of 2 and a maximum of 4, the second interstitial must come
		// on the third or fourth retry.
		Assert.InRange(retries, Blackboard.Instance.intersitialMinFreq + 1, Blackboard.Instance.intersitialMaxFreq);
		Assert.Contains("ForceAdsRefresh", AdsLibBinding.log);
		Crash();
		// Later crashes reuse the banner: over the whole test, only one createBanner is logged.
		Assert.Single(AdMobAndroid.log, l => l.StartsWith("createBanner"));
	}

	[Fact]
	public void NoAdsBeforeTheFirstAdLevelNorOncePurchased()
	{
		// Level4 must lie before the first ad level and Level5 at or after it, since these asserts
		// expect no ad calls and no saved flag on Level4.
		LoadLevel("Level4");
		Crash();
		Assert.Empty(AdMobAndroid.log);
		Assert.Empty(ChartBoostAndroid.log);
		Assert.False(Saved().levelWithAdsReatched);

		LoadLevel("Level5");
		Crash();
		Assert.Contains("createBanner BANNER BOTTOM_CENTER", AdMobAndroid.log);
		// A purchase made while the banner is up removes it at once.
		PayFor(Product);
		Assert.Equal("destroyBanner", AdMobAndroid.log.Last());

		Play("Level5");
		Retry();
		Crash();
		// After the purchase, replaying, retrying and crashing add no banner and no interstitial.
		// The last banner call is still the removal, and the count stays at the one from the
		// earlier crash.
		Assert.Equal("destroyBanner", AdMobAndroid.log.Last());
		Assert.Equal(1, Interstitials);
	}

	// ---- Analytics ----

	[Fact]
	public void SessionLevelTimingAndPauseEventsReachTheAnalytics()
	{
		// The pause menu's level-select button loads this scene. An empty builder is enough,
		// because only the loaded name is checked.
		EngineHost.RegisterScene("LevelSelectionWorld1", () => { });
		Application.LoadLevel("MainMenu");
		Step();
		// MainMenu is loaded twice, yet the expected log holds one onStartSession, so a second
		// menu load must not start another session.
		Application.LoadLevel("MainMenu");
		Step();
		Play("Level1");
		GenericHud hud = GameMode.GetInstance().hud;
		Tap(hud.pauseButton, hud.camera);
		Step(1f);
		// Tapping the pause screen's control setting logs ControlAccelerometer. Leaving through
		// level select ends the timed Level event, and replaying starts a new one.
		Tap(hud.pauseScreen.control, hud.camera);
		Tap(hud.pauseScreen.selectLevelButton, hud.camera);
		Step();
		Assert.Equal("LevelSelectionWorld1", Application.loadedLevelName);
		Play("Level1");
		// The whole analytics log must match exactly, so any added, removed or reordered event
		// breaks this test.
		Assert.Equal(new[]
		{
			"onStartSession ",
			"logEvent Level {\"World\":\"WORLD_1\",\"Level\":\"Level1\"} timed",
			"logEvent ControlAccelerometer {\"Mode\":\"True\"}",
			"endTimedEvent Level",
			"logEvent Level {\"World\":\"WORLD_1\",\"Level\":\"Level1\"} timed"
		}, FlurryAndroid.log);
	}

	// ---- Facebook ----

	FacebookLoginButton login;
	/// <summary>
	/// Like shop, these fields are set by the FacebookMenu builder each time that scene loads.
	/// </summary>
	MainMenuFacebookPanel panel;
	FacebookLogoutButton logout;
	FacebookInvite invite;
	FacebookPost post;
	FacebookScores scores;
	DummyLogoutButton dummyLogout;

	/// <summary>
	/// Each button gets a 100×100 box so that Tap can hit it, and a material with a 1×1 texture
	/// named "Blank".
	/// </summary>
	static SpriteBorderButton FacebookButton(string name, Transform parent, float x, float y)
	{
		GameObject go = Scenes.Make(name, parent, new Vector3(x, y, 10));
		Scenes.Box(go, new Vector3(100, 100, 1));
		SpriteBorderButton button = go.AddComponent<SpriteBorderButton>();
		button.renderer.sharedMaterial = new Material { mainTexture = new Texture2D(1, 1) { name = "Blank" } };
		return button;
	}

	/// <summary>
	/// The button is placed at y 0 in the panel's space, and the component is wired to it as
	/// facebookActionButton, which is what the tests tap.
	/// </summary>
	static T PanelButton<T>(string name, Transform panel, float x) where T : FacebookCommonButton
	{
		SpriteBorderButton button = FacebookButton(name, panel, x, 0);
		T t = button.gameObject.AddComponent<T>();
		t.facebookActionButton = button;
		return t;
	}

	static FacebookScoreRow Row(string name, Transform parent, float y)
	{
		// The picture gets a MeshRenderer because Show reads its material's texture.
		FacebookScoreRow row = Scenes.Make(name, parent, new Vector3(0, y, 0)).AddComponent<FacebookScoreRow>();
		row.facebookPicture = Scenes.Make("Picture", row.transform);
		row.facebookPicture.AddComponent<MeshRenderer>();
		row.leaderboardPosition = Scenes.Text("Position", row.transform);
		row.userName = Scenes.Text("Name", row.transform);
		row.userScore = Scenes.Text("Score", row.transform);
		return row;
	}

	// The main menu with Facebook: the login button, the panel (logout, invite, post) below the worlds, the friends'
	// leaderboard above them.
	void LoadFacebookMenu(int maxRows)
	{
		EngineHost.RegisterScene("FacebookMenu", () =>
		{
			Scenes.BuildMainMenu();
			BravoFacebookManager manager = Scenes.Make("FacebookManager").AddComponent<BravoFacebookManager>();
			// This app id reappears as "app_id" in the invite dialog JSON that the test asserts.
			manager.facebookAppId = "APP";
			manager.facebookSecretToken = "SECRET";
			SpriteBorderButton loginButton = FacebookButton("Login", null, 400, -300);
			login = loginButton.gameObject.AddComponent<FacebookLoginButton>();
			login.loginButton = loginButton;
			dummyLogout = Scenes.Make("DummyLogout").AddComponent<DummyLogoutButton>();
			dummyLogout.facebookActionButton = FacebookButton("Button", dummyLogout.transform, -400, 300);
			panel = Scenes.Make("FacebookPanel", null, new Vector3(0, -300, 0)).AddComponent<MainMenuFacebookPanel>();
			logout = PanelButton<FacebookLogoutButton>("Logout", panel.transform, -300);
			invite = PanelButton<FacebookInvite>("Invite", panel.transform, -150);
			invite.inviteMsgKey = "INVITE_MSG";
			invite.title = "INVITE_TITLE";
			post = PanelButton<FacebookPost>("Post", panel.transform, 0);
			post.androidStoreGameLink = "market://game";
			post.postMessage = "I scored 900 points";
			post.title = "POST_TITLE";
			GameObject board = Scenes.Make("FacebookScores", null, new Vector3(0, 300, 0));
			board.AddComponent<MainMenuFacebookScores>();
			scores = board.AddComponent<FacebookScores>();
			// At most maxRows friends' rows are shown, 30 units apart, cloned from exampleRow.
			// userScoreRow holds the player's own rank separately.
			scores.maxRows = maxRows;
			scores.rowSeparation = 30;
			scores.exampleRow = Row("Row", board.transform, 0);
			scores.userScoreRow = Row("PlayerRow", board.transform, -200);
		});
		Application.LoadLevel("FacebookMenu");
		Step();
	}

	// The leaderboard's rows from the top: position, name, score, and whether the picture came.
	string[] Rows()
	{
		// FindObjectsOfType returns only active objects, so the list is empty while the board is
		// hidden. The player's row is left out, and the rest are ordered by height, top row first.
		return UnityEngine.Object.FindObjectsOfType(typeof(FacebookScoreRow)).Cast<FacebookScoreRow>()
			.Where(r => r != scores.userScoreRow).OrderByDescending(r => r.transform.position.y).Select(Show).ToArray();
	}

	static string Show(FacebookScoreRow row)
	{
		// " picture" is added only when the row's picture renderer has a texture, which shows
		// whether the picture arrived.
		return row.leaderboardPosition.GetText() + " " + row.userName.GetText() + " " + row.userScore.GetText()
			+ (row.facebookPicture.renderer.material.mainTexture != null ? " picture" : "");
	}

	[Fact]
	public void FacebookLoginShowsThePanelsAndPostingAScoreMarksTheSave()
	{
		Facebook.instance.scores["Ana"] = 900;
		LoadFacebookMenu(5);
		Vector3 panelPlace = panel.transform.position;
		Assert.True(login.gameObject.activeSelf);
		// On load the player is signed out, so only the login button is shown.
		Assert.False(logout.gameObject.activeSelf || invite.gameObject.activeSelf || post.gameObject.activeSelf || scores.gameObject.activeSelf);

		Tap(login.loginButton, MenuCamera);
		// 1.5 seconds let the login finish and the board fill before the asserts.
		Step(1.5f);
		Assert.Equal("login user_about_me,user_games_activity,friends_games_activity,publish_actions", FacebookAndroid.log.Last());
		Assert.False(login.gameObject.activeSelf);
		Assert.True(logout.gameObject.activeSelf && invite.gameObject.activeSelf && post.gameObject.activeSelf && scores.gameObject.activeSelf);
		// Signing in leaves the panel where it was loaded. Signing out later moves it 300 units
		// below that point.
		Assert.Equal(panelPlace, panel.transform.position);
		Assert.Equal(new[] { "1 Ana 900 picture" }, Rows());

		Tap(invite.facebookActionButton, MenuCamera);
		Assert.Equal("showDialog apprequests {\"app_id\":\"APP\",\"message\":\"INVITE_MSG\",\"title\":\"INVITE_TITLE\",\"filters\":\"['app_non_users']\"}", FacebookAndroid.log.Last());
		Tap(post.facebookActionButton, MenuCamera);
		Assert.StartsWith("showDialog stream.publish {\"link\":\"market://game\"", FacebookAndroid.log.Last());
		Step();
		// The postedOnfacebook flag is written only after the Step that follows the post dialog.
		Assert.True(Saved().postedOnfacebook);
		Assert.Equal(new[] { "onStartSession ", "logEvent FacebookLogin", "logEvent FacebookInvite", "logEvent PostScores" }, FlurryAndroid.log);

		Tap(logout.facebookActionButton, MenuCamera);
		Step(1.5f);
		Assert.Equal("logout", FacebookAndroid.log.Last());
		Assert.False(Facebook.instance.signedIn);
		Assert.True(login.gameObject.activeSelf);
		Assert.False(logout.gameObject.activeSelf || invite.gameObject.activeSelf || post.gameObject.activeSelf || scores.gameObject.activeSelf);
		Assert.Equal(panelPlace + Vector3.down * 300f, panel.transform.position);
		Assert.Empty(Rows());
	}

	[Fact]
	public void LeaderboardShowsTheTopRowsInTheAnswersOrderAndThePlayersOwnRank()
	{
		// The scores are seeded out of order. With maxRows 3 the board shows Ana, Ben and Cid. The
		// player's 600 ranks below those three and Dan's 650, so 5th.
		Facebook.instance.scores["Cid"] = 700;
		Facebook.instance.scores[Facebook.PlayerId] = 600;
		Facebook.instance.scores["Ana"] = 900;
		Facebook.instance.scores["Dan"] = 650;
		Facebook.instance.scores["Ben"] = 800;
		LoadFacebookMenu(3);
		Tap(login.loginButton, MenuCamera);
		Step(1.5f);
		string[] top = { "1 Ana 900 picture", "2 Ben 800 picture", "3 Cid 700 picture" };
		Assert.Equal(top, Rows());
		Assert.Equal("5 Local Player 600 picture", Show(scores.userScoreRow));

		// Signing out (here through the developer's logout button) clears the rows; signing in again builds them once.
		Tap(dummyLogout.facebookActionButton, MenuCamera);
		Step(1.5f);
		Assert.Empty(Rows());
		Assert.Equal("logout", FacebookAndroid.log.Last());
		Tap(login.loginButton, MenuCamera);
		Step(1.5f);
		// Signing in a second time must rebuild the same three rows, not add another set.
		Assert.Equal(top, Rows());
	}

	// ---- Install tracking ----

	static void Track(bool test, string campaignActionId)
	{
		Mobpartner mobpartner = new GameObject("Mobpartner").AddComponent<Mobpartner>();
		mobpartner.bundleid = "com.example.rider";
		mobpartner.campaignActionId = campaignActionId;
		mobpartner.test = test;
		// Half a second lets the tracker's web requests run and be logged.
		Step(0.5f);
	}

	[Fact]
	public void InstallTrackingSendsTheAppCampaignLanguageAndExternalIp()
	{
		// With test set, the request goes to the track_test page; the other test, without it, goes
		// to track.
		Track(true, "42");
		// The IP lookup is logged first, and the tracking request second, carrying app, campaign,
		// MAC address, language, model, IP and OS version.
		Assert.Equal("http://checkip.dyndns.org", ServiceHosts.log[0]);
		string request = ServiceHosts.log[1];
		Assert.StartsWith("http://iphone.mobpartner.mobi/track_test.php?app_id=com.example.rider&campaign_action_id=42&macaddress=", request);
		Assert.Contains("&lang=en&model=", request);
		Assert.Contains("&ip=127.0.0.1&osversion=", request);
		Assert.DoesNotContain(errors, e => e.Contains("Bad request"));
	}

	[Fact]
	public void ARefusedTrackingRequestLogsTheServersError()
	{
		// An empty campaign id is still sent, with an empty value. The refusal logs two errors:
		// one naming the request and ending with an empty RESULT, and one with the server's error
		// text.
		Track(false, "");
		Assert.StartsWith("http://iphone.mobpartner.mobi/track.php?app_id=com.example.rider&campaign_action_id=&", ServiceHosts.log.Last());
		Assert.Contains(errors, e => e.StartsWith("[ERROR] Bad request for MobPartner: http://iphone.mobpartner.mobi/track.php?") && e.EndsWith(" RESULT: "));
		Assert.Contains("[ERROR] WWW error: 400 Bad Request: app_id and campaign_action_id are required", errors);
	}
}
