/*
 * Each test builds a fresh world: the constructor gives it its own game server, a fresh
 * PlayerPrefs file and reset static state, and Dispose closes the server. Play starts the example
 * over and runs typed commands, returning the console dump; More carries on in the same session.
 * Post talks to the server directly to seed accounts, scores and saves before the game asks for
 * them. Assertions read both the text dump and live objects found through GameObject.Find and
 * Host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// One test a job, played from the Splash scene through the example's scenes and typed commands,
// against a game server of the test's own on a free loopback port.
public class JobTests : IDisposable
{
	/// <summary>
	/// Kept for the whole test, so a test can close the server and start a new one on the same port
	/// that the game still points at.
	/// </summary>
	readonly int port;
	HttpListener server;

	public JobTests()
	{
		// Listening on port 0 lets the system pick a free port; the probe is stopped so
		// HttpListener can take that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = GameServer.Start(port);
		// The game is pointed at this test's server through the environment, before any Play.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://localhost:" + port + "/");
		// A new file per test keeps remembered names and saved "dat" data of one test out of the
		// next; the login test reads this file.
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
		// These statics outlive a test in the same process, so owned weapons, the billing answer
		// and the random spawns start the same in every test.
		PlayerData.ownedPrimary.Clear();
		GameServer.paid = false;
		UnityEngine.Random.seed = 7;
	}

	public void Dispose()
	{
		server.Close();
	}

	/// <summary>
	/// Fields come as name, value pairs: Post("score", "user_id", "1", "score", "750") posts
	/// user_id=1 and score=750; a repeated name keeps its last value, and an odd count runs past
	/// the end of the array. The call blocks on .Result until the server answers.
	/// </summary>
	string Post(string path, params string[] fields)
	{
		var form = new Dictionary<string, string>();
		for (int i = 0; i < fields.Length; i += 2)
			form[fields[i]] = fields[i + 1];
		using var client = new HttpClient();
		return client.PostAsync("http://localhost:" + port + "/" + path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
	}

	void Register(string name, string password)
	{
		Post("register", "username", name, "password", password, "email", name + "@mail.test", "referral", "");
	}

	static string Play(params string[] commands)
	{
		// Starts the example over with the given commands; the Android test calls Example.Run with
		// true itself instead.
		return Example.Run(false, commands);
	}

	// Goes on from where the last Play stopped.
	static string More(params string[] commands)
	{
		// Console.Out is swapped so only this batch's output is returned, and finally puts it back
		// even when a command throws.
		TextWriter old = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try { foreach (string c in commands) Example.Command(c); }
		finally { Console.SetOut(old); }
		return output.ToString();
	}

	static string[] LogIn(string name, string password, params string[] then)
	{
		// "wait 13" lets the splash finish: the splash test reaches Login after 2 + 7.5 + 2.5 + 1
		// = 13 seconds.
		return new[] { "wait 13", "field 0 " + name, "field 1 " + password, "click Login_Sign_In" }.Concat(then).ToArray();
	}

	static T Find<T>(string name) where T : Component
	{
		// Throws NullReferenceException when no object has that name.
		return GameObject.Find(name).GetComponent<T>();
	}

	static Player Player()
	{
		return GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
	}

	[Fact]
	public void SplashGrowsTheLogoFadesThroughSplashAndTitleThenLoadsLogin()
	{
		// At 2 s the logo is at half scale, at 9.5 s the title is fully opaque, at 12 s the scene
		// is still Splash and at 13 s Login has loaded.
		Play("wait 2");
		Assert.Equal(0.5f, GameObject.Find("Logo").transform.localScale.x, 2);
		More("wait 7.5");
		Assert.Equal(1, Find<GUITexture>("Title").color.a, 2);
		Assert.Contains("> wait 2.5\nscene Splash", More("wait 2.5"));
		Assert.Contains("scene Login", More("wait 1"));
	}

	[Fact]
	public void LoginTakesGuestsToTheShopOfflineAndIgnoresShortNames()
	{
		// A three-letter name leaves the player on Login with the fields as typed.
		Assert.EndsWith("> click Login_Sign_In\nClick\nscene Login\n  field 0: abc\n  field 1: \n", Play("wait 13", "field 0 abc", "click Login_Sign_In"));
		string output = Play("wait 13", "field 0 guest", "click Login_Sign_In");
		Assert.Contains("scene Shop\n  Cash: 0\n", output);
		Assert.True(Connection.isGuest);
		Assert.Contains("Scout", PlayerData.ownedPrimary.Cast<string>());
		// A guest name followed by a number starts the shop with that much cash.
		Assert.Contains("scene Shop\n  Cash: 100000\n", Play("wait 13", "field 0 guest100000", "click Login_Sign_In"));
	}

	[Fact]
	public void LoginWithAnAccountAnswersEachOutcomeAndRemembersTheName()
	{
		Register("alice", "pw1");
		string output = Play(LogIn("alice", "wrong"));
		Assert.Contains("  Top Text: Wrong Username\n  Bottom Text: or Password\n", output);
		output = More("click BackBtn", "field 1 pw1", "click Login_Box_RememberMe", "click Login_Sign_In");
		Assert.Contains("scene Shop", output);
		Assert.False(Connection.isGuest);
		// Alice is the first account on this test's fresh server, so her id is 1.
		Assert.Equal("1", Connection.userID);
		Assert.DoesNotContain("pw1", File.ReadAllText(PlayerPrefs.path));
		// A fresh Play after Remember Me fills in the name but never the password.
		Assert.EndsWith("  field 0: alice\n  field 1: \n", Play("wait 13"));

		// Stopping the server makes the next sign-in fail with the connection message, and the
		// back button stays to leave it.
		server.Stop();
		output = More("click Login_Sign_In");
		Assert.Contains("  Top Text: Connection Failure\n  Bottom Text: No Internet Connection\n", output);
		Assert.NotNull(GameObject.Find("BackBtn"));
	}

	[Fact]
	public void RegisterChecksThePasswordsAndShowsTheServersAnswer()
	{
		// Fields 0 to 3 are name, email, password and its repeat; pw1 against pw2 is refused
		// before anything is sent.
		string output = Play("wait 13", "click Login_Create_New", "field 0 bob", "field 1 b@mail.test", "field 2 pw1", "field 3 pw2", "click reg_btn");
		Assert.Contains("  Top Text: Registration Failed\n  Bottom Text: Password Mismatch\n", output);
		output = More("click BackBtn", "field 3 pw1", "click reg_btn");
		Assert.Contains("  Top Text: Registration Complete\n", output);
		// Asking the server directly proves the account was made.
		Assert.Contains("\"status\":\"100\"", Post("login", "username", "bob", "password", "pw1"));

		// The form still holds bob's values, so sending it again meets the taken name.
		output = More("click BackBtn", "click Login_Create_New", "click reg_btn");
		Assert.Contains("  Top Text: Registration Failed\n  Bottom Text: Username already taken\n", output);
		Assert.EndsWith("scene Login\n  field 0: \n  field 1: \n", More("click BackBtn", "click back_btn"));
	}

	[Fact]
	public void ShopShowsHighScoresAndProgressAndMovesTheCameraBetweenPosts()
	{
		Register("carol", "pw");
		// Carol is account 1 on this fresh server, so score and save are hers.
		Post("score", "user_id", "1", "score", "750");
		Post("progress/save", "user_id", "1", "data", "{\"Cash\":1234}");
		string output = Play(LogIn("carol", "pw"));
		Assert.Contains("  Cash: 1234\n", output);
		// A newline inside a displayed text shows in the dump as a backslash and n.
		Assert.Contains("  Text: 1.\tcarol\\n\n  Score: 750\\n\n", output);

		More("click HighScoreBtn", "wait 1");
		// One second of camera travel is enough to get within 0.5 of the post.
		Assert.True(Vector3.Distance(Camera.main.transform.position, GameObject.Find("CamPost5").transform.position) < 0.5f);
		More("click BackBtn", "click CreditsBtn", "wait 1");
		Assert.True(Vector3.Distance(Camera.main.transform.position, GameObject.Find("CamPost4").transform.position) < 0.5f);
		Assert.Contains("scene Game", More("click BackBtn", "click StartBtn"));

		Assert.Contains("  Text: HighScore is not\\navailable offline\n", Play("wait 13", "field 0 guest", "click Login_Sign_In"));
	}

	[Fact]
	public void ShopWithoutConnectionSaysSoAndRetriesOnATapOnceItIsBack()
	{
		Register("dave", "pw");
		Play(LogIn("dave", "pw"));
		// With the server closed, reloading Shop makes its load fail.
		server.Close();
		Application.LoadLevel("Shop");
		string output = More("wait 1");
		Assert.Contains("  Text: Server Offline\n", output);
		Assert.Contains("  UpperText: Connection Failed\n  LowerText: (Tap Anywhere To Retry)\n", output);
		Assert.Contains("Connection Failed", More("click UpperText"));

		// The new server on the same port starts empty, so dave is registered again and gets id 1,
		// matching the id the game still holds.
		server = GameServer.Start(port);
		Register("dave", "pw");
		Post("progress/save", "user_id", "1", "data", "{\"Cash\":77}");
		output = More("click UpperText");
		Assert.Contains("  Cash: 77\n", output);
		// Only the dump after the last Shop load is checked, so the earlier failure panel does not
		// count.
		Assert.DoesNotContain("UpperText", output.Substring(output.LastIndexOf("scene Shop")));
	}

	[Fact]
	public void WeaponShopSellsAGunForEnoughBountyRefusesWithoutAndEquipsOwnedOnes()
	{
		string[] weapons = { "wait 13", "field 0 guest", "click Login_Sign_In", "click CustomizeBtn", "click WeaponBtn" };
		string output = Play(weapons);
		Assert.Contains("  priceText: BUY FOR 2500BP\n  priceText: BUY FOR 9000BP\n", output);
		output = More("click Scout");
		Assert.Contains("  ConfirmationText: BUY THIS GUN\\nFOR 2500BP\n  Name: SCOUT\n  Damage: DAMAGE        :4\n", output);
		output = More("click Yes");
		Assert.Contains("  UpperText: Not Enough Bounty\n", output);
		Assert.Equal("MachineGun", PlayerData.primary);

		// The rich guest: 100000 - 2500 for the Scout leaves 97500.
		weapons[1] = "field 0 guest100000";
		Play(weapons);
		output = More("click Scout", "click Yes");
		Assert.Contains("  Cash: 97500\n  priceText: BUY FOR 9000BP\n", output);
		Assert.Equal("Scout", PlayerData.primary);
		// Owned weapons are kept under the names of their cloned slots.
		Assert.Contains("Scout(Clone)", PlayerData.ownedPrimary.Cast<string>());
		Assert.Contains("\"Primary\":\"Scout\"", PlayerPrefs.GetString("dat"));

		Assert.Contains("  ConfirmationText: EQUIP THIS GUN\n", More("click MachineGun"));
		More("click Yes");
		Assert.Equal("MachineGun", PlayerData.primary);
		// Equipping a weapon already owned costs nothing, so cash stays at 97500.
		Assert.Contains("  Cash: 97500\n", More("wait 1"));
	}

	[Fact]
	public void PaintSlotPaintsTheBikeAndTheSkinComesBackNextTime()
	{
		string[] paint = { "wait 13", "field 0 guest", "click Login_Sign_In", "click CustomizeBtn", "click PaintBtn" };
		Play(paint);
		More("click Red");
		Material bike = Find<Renderer>("Bike").sharedMaterial;
		Assert.Same(Find<ClothSlot>("Red(Clone)").paintTexture, bike.mainTexture);
		Assert.Equal("Red(Clone)", PlayerData.skin);
		Assert.Contains("\"Cloth\":\"Red(Clone)\"", PlayerPrefs.GetString("dat"));

		string output = Play(paint);
		Assert.DoesNotContain("Exception", output);
		Assert.Same(Find<ClothSlot>("Red(Clone)").paintTexture, Find<Renderer>("Bike").sharedMaterial.mainTexture);
	}

	[Fact]
	public void MoreCashAsksTheBillingServiceAndPaysOnlyWhenPaid()
	{
		string[] buy = { "click CustomizeBtn", "click MoreCash", "click Buy5000Btn" };
		Assert.Contains("  UpperText: PURCHASE FAILED\n  LowerText: Not logged in\n", Play(new[] { "wait 13", "field 0 guest", "click Login_Sign_In" }.Concat(buy).ToArray()));

		Register("erin", "pw");
		string output = Play(LogIn("erin", "pw", buy));
		Assert.Contains("  Cash: 0\n", output);
		// While GameServer.paid is false the billing call fails and no cash is added.
		Assert.Contains("  UpperText: PURCHASE FAILED\n  LowerText: Payment not made\\nBilling is unavailable\n", output);

		GameServer.paid = true;
		output = More("click UpperText", "click MoreCash", "click Buy12500Btn");
		Assert.Contains("  Cash: 12500\n", output);
		// The saved data is JSON sent as a string inside the JSON answer, hence the escaped
		// quotes.
		Assert.Contains("\\\"Cash\\\":12500", Post("progress/load", "user_id", "1"));
	}

	static readonly string[] Ride = { "wait 13", "field 0 guest", "click Login_Sign_In", "click StartBtn" };

	[Fact]
	public void RideStreamsTheRoadSteersFiresAndScores()
	{
		Play(Ride);
		Player player = Player();
		LevelManager levelManager = Camera.main.GetComponent<LevelManager>();
		More("hold LeftArrow 1");
		Assert.True(player.transform.position.x < -0.5f);
		More("hold Space 1");
		Assert.True(player.gun1.coolDown > 0 && player.gun2.coolDown > 0);
		// The gun gauge offset is coolDown / 100 - 1, to one decimal: a coolDown of 50 gives -0.5.
		Assert.Equal(player.gun1.coolDown / 100 - 1, levelManager.GetComponentInChildren<HoloGUI>().lgunMat.mainTextureOffset.x, 1);
		More("hold Space 5");
		Assert.True(player.gun1.overHeat);

		string output = More("wait 30");
		Assert.Contains("Change To ", output);
		Assert.Equal(4, levelManager.GetActivePartCount());
		Assert.True(int.Parse(levelManager.GetComponentInChildren<HoloGUI>().distance.text) > 500);
		Assert.False(player.gun1.overHeat);
	}

	[Fact]
	public void RideOnAndroidSteersByJoystickAndFiresByTheShootButton()
	{
		Example.Run(true, Ride);
		Player player = Player();
		// A drag of -70 on the joystick's x for 1 s steers left.
		Example.Command("touch Joystick 1 -70 0");
		Assert.True(player.transform.position.x < -0.5f);
		Example.Command("touch ShootBtn 0.5");
		Assert.True(player.gun1.coolDown > 0);
		// Application.platform is static, so it is set back for the tests that follow.
		Application.platform = RuntimePlatform.WindowsPlayer;
	}

	[Fact]
	public void ObstaclesHurtAndSlowThePlayerAndGoDownShotAndEnemiesFireAndPayWhenKilled()
	{
		Play(Ride);
		More("wait 3");
		Player player = Player();
		Health health = player.GetComponent<Health>();
		// The road is cleared of what it spawned, then a barrier is put on it ahead.
		Action clear = () => {
			foreach (GameObject o in Host.Objects())
				if (o.GetComponent<Obstacle>() || o.GetComponent<Enemy>())
					o.SetActive(false);
		};
		Func<float, Obstacle> barrierAt = z => {
			clear();
			Assert.True(Camera.main.GetComponent<ObstacleManager>().SpawnAt(new Vector3(0, 0, z)));
			return Host.Objects().Find(o => o.name == "Barrier(Clone)").GetComponent<Obstacle>();
		};
		Obstacle barrier = barrierAt(30);
		float before = health.health;
		// Frames run until the barrier is gone or has passed 2 behind the player; it should have
		// hit, costing 6 health and slowing the player below 20.
		while (barrier.gameObject.activeSelf && barrier.transform.position.z > -2)
			Host.Frame();
		Assert.False(barrier.gameObject.activeSelf);
		Assert.Equal(before - 6, health.health, 3);
		Assert.True(player.speed < 20);

		More("wait 2");
		barrier = barrierAt(60);
		before = health.health;
		// With fire held from 60 away the barrier is shot down to 0 health before it reaches the
		// player, whose health stays the same.
		Host.KeyDown(KeyCode.Space);
		while (barrier.gameObject.activeSelf && barrier.transform.position.z > 2)
			Host.Frame();
		Host.KeyUp(KeyCode.Space);
		Assert.False(barrier.gameObject.activeSelf);
		Assert.Equal(0, barrier.GetComponent<Health>().health);
		Assert.Equal(before, health.health);

		// Each whenHit: Barrier deactivate, Barrel spawnParticles, Car spin, Cone thrown.
		clear();
		for (int i = 0; i < 4; i++)
			Camera.main.GetComponent<ObstacleManager>().SpawnAt(new Vector3(0, 0, 40 + 5 * i));
		List<Obstacle> hit = Host.Objects().Select(o => o.GetComponent<Obstacle>()).Where(o => o != null).ToList();
		// The SpawnAt calls give the four obstacle kinds in this order.
		Assert.Equal(new[] { "Barrier(Clone)", "Barrel(Clone)", "Car(Clone)", "Cone(Clone)" }, hit.Select(o => o.name));
		hit.ForEach(o => o.DoHit());
		More("wait 0.1");
		Assert.Equal(new[] { false, false, true, true }, hit.Select(o => o.gameObject.activeSelf));
		Assert.True(hit[1].hitFx.isPlaying);
		Assert.Equal(3, hit[2].rigidbody.velocity.y);
		// up.y below 0.5 means the car is tilted more than 60 degrees, since cos 60° is 0.5.
		Assert.True(hit[2].transform.up.y < 0.5f);
		Assert.Equal(0, hit[3].transform.eulerAngles.x);

		int cash = PlayerData.cash;
		before = health.health;
		clear();
		// The first enemy of the pool stands 2 left of the point, in the line of fire.
		Assert.True(Camera.main.GetComponent<EnemyManager>().SpawnAt(new Vector3(2, 0, 15)));
		Enemy enemy = Host.Objects().Find(o => o.name == "Enemy(Clone)").GetComponent<Enemy>();
		// A faster enemy reaches its firing point sooner.
		enemy.speed = 30;
		string output = "";
		// Waits at most 200 steps of 0.02 s, 4 seconds, for the enemy's first bullet, then
		// likewise for the missile.
		for (int i = 0; i < 200 && !Host.Objects().Exists(o => o.name == "EnemyBullet(Clone)"); i++)
			output += More("wait 0.02");
		Assert.Contains(Host.Objects(), o => o.name == "EnemyBullet(Clone)");
		for (int i = 0; i < 200 && !Host.Objects().Exists(o => o.name == "Missile(Clone)"); i++)
			output += More("wait 0.02");
		Bullets missile = Host.Objects().Find(o => o.name == "Missile(Clone)").GetComponent<Bullets>();
		Assert.Equal(5, missile.speed, 1);
		output += More("wait 1");
		Assert.DoesNotContain("Exception", output);
		// The missile starts at speed 5 and is at 10 one second later.
		Assert.Equal(10, missile.speed, 1);
		Assert.True(health.health < before);
		output = "";
		// At most 8 bursts of 0.5 s, 4 seconds of fire, to bring the enemy down.
		for (int i = 0; i < 8 && enemy.gameObject.activeSelf; i++)
			output += More("hold Space 0.5");
		Assert.False(enemy.gameObject.activeSelf);
		Assert.Contains("Enemy Killed, Bounty 100", output);
		Assert.True(PlayerData.cash >= cash + 100);
		Assert.Contains("  Credits: " + PlayerData.cash + "\n", More("wait 0.1"));
	}

	[Fact]
	public void PauseStopsTimeAndResumesRestartsOrGoesToTheGarage()
	{
		Play(Ride);
		More("wait 1", "key Escape", "wait 1");
		Assert.Equal(0, Time.timeScale);
		TextMesh distance = Camera.main.GetComponentInChildren<HoloGUI>().distance;
		string text = distance.text;
		More("wait 1");
		// While paused, time stops, so the distance text does not change.
		Assert.Equal(text, distance.text);
		More("click Resume");
		Assert.True(Time.timeScale > 0);
		Assert.Null(GameObject.Find("Resume"));

		Player player = Player();
		More("key Escape", "click Restart");
		Assert.NotSame(player, Player());
		Assert.Equal("Game", Application.loadedLevelName);

		// Set by hand to check that going to the garage saves the current cash.
		PlayerData.cash = 321;
		Assert.Contains("scene Shop", More("key Escape", "click Garage"));
		Assert.Contains("\"Cash\":321", PlayerPrefs.GetString("dat"));
	}

	[Fact]
	public void GameOverSlowsToAStopShowsScoreAndBountyAndGarageSubmitsTheScore()
	{
		Register("frank", "pw");
		Play(LogIn("frank", "pw", "click StartBtn", "wait 2"));
		Player player = Player();
		// Almost no fuel ends the ride; six seconds later the road speed has fallen to 0.
		player.fuel = 0.5f;
		string output = More("wait 6");
		Assert.Equal(0, Camera.main.GetComponent<LevelManager>().speed);
		Assert.Contains("  Text: Score    : " + PlayerData.distance + "\\nBounty   : " + PlayerData.cash + "\\n\n", output);
		Assert.True(PlayerData.distance > 0);

		Assert.Contains("scene Shop", More("click Garage"));
		using var client = new HttpClient();
		// The score sent from the garage is the ride's distance.
		Assert.Contains("\"highscore\":" + PlayerData.distance, client.GetStringAsync("http://localhost:" + port + "/scores").Result);

		Play(LogIn("frank", "pw", "click StartBtn", "wait 2"));
		Player().fuel = 0.5f;
		More("wait 6");
		Assert.Contains("scene Game", More("click Restart"));
		// Restart starts a new ride with its fuel refilled.
		Assert.True(Player().fuel > 90);
		Player().fuel = 0.5f;
		More("wait 6", "click Quit");
		Assert.True(Host.quit);
	}

	[Fact]
	public void AdvertImageFromTheAdServiceReachesItsBoard()
	{
		Play("wait 13", "field 0 guest", "click Login_Sign_In");
		var image = (Texture2D)Find<Renderer>("AdBoard").material.mainTexture;
		Assert.Equal(68, image.bytes.Length);
	}

	[Fact]
	public void ShareButtonOpensTheShareAddressAndOtherButtonsShowAndHide()
	{
		string output = Play("wait 13", "field 0 guest", "click Login_Sign_In", "click FBShare");
		Assert.Contains("OpenURL https://www.facebook.com/sharer/sharer.php?u=", output);
		Assert.Contains("  HelpText: Tap a board to go there\n", More("click HelpBtn"));
		Assert.DoesNotContain("HelpText", More("click HelpClose"));
	}

	[Fact]
	public void SceneBehavioursFollowTheRide()
	{
		Play("wait 13");
		Assert.Equal(0.9f, GameObject.Find("Background").transform.localScale.x, 3);
		Play(Ride.Concat(new[] { "hold RightArrow 1", "wait 5" }).ToArray());
		Player player = Player();
		Transform cam = Camera.main.transform;
		Assert.InRange(cam.position.x, player.transform.position.x - 2, player.transform.position.x + 2);
		Assert.True(cam.position.z < player.transform.position.z);
		Assert.Equal(Vector3.zero, GameObject.Find("Helmet").transform.localEulerAngles);
		Assert.Equal(0, Mathf.DeltaAngle(0, GameObject.Find("Shadow").transform.eulerAngles.z), 3);
		Assert.NotEqual(0, player.transform.FindChild("RearTire").localEulerAngles.x);

		float speed = Camera.main.GetComponent<LevelManager>().speed;
		List<GameObject> objects = Host.Objects();
		Assert.All(objects.FindAll(o => o.name == "Steam(Clone)"), o => Assert.Equal(-speed, o.particleEmitter.worldVelocity.z, 3));
		Assert.All(objects.FindAll(o => o.name == "Lamp(Clone)"), o => Assert.StartsWith("Lamp", o.renderer.material.name));
		Assert.All(objects.FindAll(o => o.name == "Tracer(Clone)"), o => Assert.Equal(2, Vector3.Distance(o.GetComponent<LineRenderer>().positions[0], o.GetComponent<LineRenderer>().positions[1]), 3));
		GameObject siren = objects.Find(o => o.name == "Siren(Clone)");
		// For chance 1 and then 0 the sound is stopped and the object toggled off and on, so its
		// enable step decides again whether it plays.
		foreach (float chance in new[] { 1f, 0f })
		{
			siren.GetComponent<RandomlyDisableSound>().chance = chance;
			siren.audio.Stop();
			siren.SetActive(false);
			siren.SetActive(true);
			Assert.Equal(chance == 1, siren.audio.isPlaying);
		}
	}
}
