// Plays the Unity host's part: the four scenes and their prefabs, built in code as the Unity editor
// would hold them (objects, names, tags, inspector fields), with blank placeholder art.
using System;
using UnityEngine;

/// <summary>
/// Builds every scene in code. Register gives Host one builder per scene name. Each builder creates
/// that scene's objects from scratch and links the components to one another inside setter lambdas.
/// </summary>
static class Scenes
{
	/// <summary>
	/// Must run before Host.Begin("Splash"), as Example.Start does, so that each of the four scene
	/// names has a builder.
	/// </summary>
	public static void Register()
	{
		Host.RegisterScene("Splash", Splash);
		Host.RegisterScene("Login", Login);
		Host.RegisterScene("Shop", Shop);
		Host.RegisterScene("Game", Game);
	}

	// ---- helpers ----
	static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }
	/// <summary>
	/// The unit scale, used for objects that keep their natural size.
	/// </summary>
	static readonly Vector3 One = Vector3.one;

	/// <summary>
	/// Position and scale are set as local values after parenting, so they are relative to the
	/// parent when one is given and world values when not. Rotation is always reset to identity.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, Vector3 pos, Vector3 scale)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = pos;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = scale;
		return go;
	}

	/// <summary>
	/// set runs on the new component before Add returns, so the lambda can fill its inspector
	/// fields. Returning the component lets callers use it inline.
	/// </summary>
	static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (set != null) set(c);
		return c;
	}

	/// <summary>
	/// Returns its argument so that it can wrap a creation call, as in Prefab(Obj(...)).
	/// </summary>
	static GameObject Prefab(GameObject go) { Host.MakePrefab(go); return go; }
	static Material Mat(string name) { Material m = new Material(name); m.color = Color.white; return m; }
	static AudioClip Clip(string name) { return new AudioClip(name); }
	static Texture2D Tex2D() { return new Texture2D(4, 4); }

	static MeshRenderer Rend(GameObject go, Material m = null)
	{
		// When m is not given, each renderer gets its own white material named after its object.
		// Passing m lets several objects share one material.
		return Add<MeshRenderer>(go, r => r.sharedMaterial = m ?? Mat(go.name));
	}

	// A visible box with a collider: a 3-D button, a board, a slot.
	static GameObject Solid(string name, GameObject parent, Vector3 pos, Vector3 scale, bool trigger = false)
	{
		// trigger defaults to false, so the box blocks movement. The obstacles pass true.
		GameObject go = Obj(name, parent, pos, scale);
		Add<BoxCollider>(go, b => b.isTrigger = trigger);
		Rend(go);
		return go;
	}

	static TextMesh Text(string name, GameObject parent, Vector3 pos, string text)
	{
		GameObject go = Obj(name, parent, pos, V(0.1f, 0.1f, 0.1f));
		TextMesh t = Add<TextMesh>(go, x => x.text = text);
		Rend(go);
		return t;
	}

	// A GUITexture sized by its pixel inset, centred on its viewport position.
	static GUITexture Gui(string name, GameObject parent, Vector3 pos, float w, float h)
	{
		// With zero scale, a GUITexture's size comes from pixelInset alone. A centred inset places
		// it on pos in viewport units. For example, 800 by 480 gives an inset of (-400, -240, 800,
		// 480), which fills an 800x480 screen around (0.5, 0.5).
		GameObject go = Obj(name, parent, pos, Vector3.zero);
		return Add<GUITexture>(go, g => { g.texture = Tex2D(); g.pixelInset = new Rect(-w / 2, -h / 2, w, h); });
	}

	static GUIText GText(string name, GameObject parent, Vector3 pos, string text)
	{
		return Add<GUIText>(Obj(name, parent, pos, One), g => { g.text = text; g.font = new Font(); });
	}

	/// <summary>
	/// Tagged MainCamera because Camera.main, which Example.Where and the game scripts use to find
	/// the camera and its managers, looks the camera up by that tag.
	/// </summary>
	static GameObject Camera(Vector3 pos)
	{
		GameObject cam = Obj("Main Camera", null, pos, One);
		cam.tag = "MainCamera";
		Add<Camera>(cam);
		return cam;
	}

	// ---- Splash ----
	static void Splash()
	{
		GameObject cam = Camera(Vector3.zero);
		// GUI elements are drawn in order of z, higher in front: the splash at 0, the logo at 1
		// and the title at 2.
		GUITexture splash = Gui("Splash", null, V(0.5f, 0.5f, 0), 800, 480);
		GameObject logo = Obj("Logo", null, V(0.5f, 0.5f, 1), One);
		Gui("LogoImage", logo, Vector3.zero, 256, 256);
		GUITexture title = Gui("Title", null, V(0.5f, 0.5f, 2), 800, 480);
		Add<SplashScreen>(cam, s => { s.splashScreen = splash; s.garudaScreen = logo.transform; s.titleScreen = title; });
	}

	// ---- Login ----
	static void Login()
	{
		GameObject cam = Camera(Vector3.zero);
		Add<FixedAspectRatio>(Gui("Background", null, V(0.5f, 0.5f, 0), 800, 480).gameObject);
		GameObject login = Obj("Login", null, V(0.5f, 0, 0), One);
		// These are sized by scale rather than inset. A zero inset with localScale 0.3 by 0.1
		// makes this element 30% of the screen wide and 10% high, which is 240x48 pixels centred
		// at (400, 120) on 800x480.
		Gui("Login_Sign_In", login, V(0, 0.25f, 1), 0, 0).transform.localScale = V(0.3f, 0.1f, 1);
		Gui("Login_Box_RememberMe", login, V(-0.15f, 0.4f, 1), 0, 0).transform.localScale = V(0.05f, 0.08f, 1);
		Gui("Login_Tick_RememberMe", login, V(-0.15f, 0.4f, 2), 0, 0).transform.localScale = V(0.04f, 0.06f, 1);
		Gui("Login_Create_New", login, V(0, 0.1f, 1), 0, 0).transform.localScale = V(0.3f, 0.08f, 1);
		GameObject reg = Obj("Register", null, Vector3.zero, One);
		Transform[] f = new Transform[5];
		string[] names = { "UserField", "EmailField", "PassField", "PassCField", "ReffField" };
		// The five field anchors stand 0.12 apart, from y 0.8 down to 0.32.
		for (int i = 0; i < 5; i++)
			f[i] = Obj(names[i], reg, V(0.5f, 0.8f - i * 0.12f, 0), V(0.4f, 0.08f, 1)).transform;
		GUITexture regBtn = Gui("reg_btn", reg, V(0.4f, 0.12f, 1), 120, 48);
		GUITexture backBtn = Gui("back_btn", reg, V(0.6f, 0.12f, 1), 120, 48);
		GameObject con = Obj("Connecting", null, Vector3.zero, One);
		GameObject box = Obj("ConnectingBox", con, V(0.5f, 0.5f, 0), One);
		GText("Top Text", box, V(0, 0.05f, 1), "");
		GText("Bottom Text", box, V(0, -0.05f, 1), "");
		Gui("BackBtn", con, V(0.5f, 0.4f, 1), 120, 48);
		// global:: is needed because inside this class the name Login means the static builder
		// method, which hides the Login type. The same holds for Obstacle and Turret.
		Add<global::Login>(cam, l => {
			l.login = login.transform; l.register = reg.transform;
			l.textRect = new Rect(0.3f, 0.45f, 0.4f, 0.07f); l.passRect = new Rect(0.3f, 0.55f, 0.4f, 0.07f);
			l.fnts = new Font[] { new Font(), new Font(), new Font(), new Font() };
			l.userField = f[0]; l.emailField = f[1]; l.passField = f[2]; l.passCField = f[3]; l.reffField = f[4];
			l.reg_btn = regBtn; l.back_btn = backBtn;
		});
	}

	// ---- shared prefabs ----
	static Bullets Bullet(string name, float speed, int life, bool homing)
	{
		// Each bullet kind gets its own spark prefab, whose ParticleSystem is stored in the
		// bullet's sparkS.
		GameObject spark = Prefab(Obj(name + "Spark", null, Vector3.zero, One));
		ParticleSystem ps = Add<ParticleSystem>(spark);
		GameObject b = Obj(name, null, Vector3.zero, V(0.1f, 0.1f, 0.5f));
		Rend(b);
		Bullets bu = Add<Bullets>(b, x => { x.sparkS = ps; x.speed = speed; x.life = life; });
		// Only homing bullets get HeadUps and a trail that lasts half a second.
		if (homing) { Add<HeadUps>(b); Add<TrailRenderer>(b, t => t.time = 0.5f); }
		Prefab(b);
		return bu;
	}

	// The guns the shop sells, also registered as Resources "Guns/<name>" for the ride.
	static Gun[] Guns()
	{
		// All three guns share this one bullet prefab.
		Bullets bullet = Bullet("Bullet", 80, 40, false);
		string[] names = { "MachineGun", "Scout", "Plasma" };
		int[] prices = { 0, 2500, 9000 };
		Gun[] guns = new Gun[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			int k = i;
			GameObject g = Obj(names[i], null, Vector3.zero, V(0.2f, 0.2f, 0.8f));
			Rend(g);
			// Stats grow with the index k. MachineGun gets damage 2, RoF 10 and heat 4. Scout gets
			// 4, 7 and 5. Plasma gets 6, 4 and 6. With coolRate 15, MachineGun firing nonstop
			// heats by 10 × 4 − 15 = 25 a second, so it overheats at 100 after about 4 seconds.
			guns[i] = Add<Gun>(g, x => {
				x._name = names[k].ToUpper(); x.price = prices[k]; x.image = Mat(names[k] + "Image");
				x.damage = 2 + 2 * k; x.RoF = 10 - 3 * k; x.heat = 4 + k; x.coolRate = 15; x.bullet = bullet; x.poolSize = 10;
			});
			// The resource keys are "Guns/MachineGun", "Guns/Scout" and "Guns/Plasma".
			Host.RegisterResource("Guns/" + names[i], Prefab(g));
		}
		return guns;
	}

	// ---- Shop: one board per camera post, 5 units ahead of it (2 for the small slots) ----
	static void Shop()
	{
		GameObject cam = Camera(V(0, 1, 0));
		Add<AudioSource>(cam, a => a.clip = Clip("Click"));
		Add<PlayerData>(cam);
		Transform[] posts = new Transform[6], targets = new Transform[6];
		for (int i = 0; i < 6; i++)
		{
			// Post i stands at x 10i. Posts 2 and 3 stand at z 2 instead of 0. Every target is at
			// z 5, so each post looks straight along +z at its own board.
			posts[i] = Obj("CamPost" + i, null, V(10 * i, 1, i == 2 || i == 3 ? 2 : 0), One).transform;
			targets[i] = Obj("CamTarget" + i, null, V(10 * i, 1, 5), One).transform;
		}
		Add<CameraManager>(cam, c => { c.camPost = posts; c.camTargetT = targets; });

		// post 0, main menu
		GameObject main = Obj("MainBtns", null, V(0, 1, 5), One);
		Solid("CustomizeBtn", main, V(-1.2f, 0.5f, 0), V(2, 0.6f, 0.1f));
		Solid("CreditsBtn", main, V(1.2f, 0.5f, 0), V(2, 0.6f, 0.1f));
		Solid("HighScoreBtn", main, V(-1.2f, -0.5f, 0), V(2, 0.6f, 0.1f));
		Solid("StartBtn", main, V(1.2f, -0.5f, 0), V(2, 0.6f, 0.1f));
		Text("Cash", null, V(0, 3, 5), "0");
		GameObject ad = Obj("AdBoard", null, V(3.5f, 2.5f, 6), V(2, 1, 0.1f));
		Rend(ad);
		Add<DynamicAds>(ad);

		// post 1, customize (the more-cash group folds to y 1, where no other button is)
		GameObject weaponBtn = Solid("WeaponBtn", null, V(9, 1.5f, 5), V(1.6f, 0.2f, 0.1f));
		GameObject paintBtn = Solid("PaintBtn", null, V(11, 1.5f, 5), V(1.6f, 0.2f, 0.1f));
		// Five objects are named BackBtn. Example.Where chooses among namesakes by which one a ray
		// from the camera actually hits, so each back button needs a clear line of sight from its
		// post.
		Solid("BackBtn", null, V(10, 0.3f, 5), V(1.2f, 0.4f, 0.1f));
		Solid("MoreCash", null, V(10, 2.6f, 5), V(1.6f, 0.4f, 0.1f));
		// At z 4.5, the group stands half a unit in front of the post 1 buttons at z 5. This puts
		// its own BackBtn at (10, 0.3, 4.5), just ahead of the other one at (10, 0.3, 5).
		GameObject more = Obj("MoreCashGroup", null, V(10, 1, 4.5f), One);
		Solid("Buy5000Btn", more, V(-1.5f, 0.7f, 0), V(1.2f, 0.4f, 0.1f));
		Solid("Buy12500Btn", more, V(0, 0.7f, 0), V(1.2f, 0.4f, 0.1f));
		Solid("Buy50000Btn", more, V(1.5f, 0.7f, 0), V(1.2f, 0.4f, 0.1f));
		Solid("BackBtn", more, V(0, -0.7f, 0), V(1.2f, 0.4f, 0.1f));

		// post 2, weapons: slots are laid under the group by ShopItemManager
		GameObject weapons = Obj("WeaponGroup", null, V(19.7f, 1, 5), One);
		Solid("BackBtn", weapons, V(0.3f, -0.75f, 0), V(0.8f, 0.25f, 0.1f));
		// The local z of −1 puts this text at world z 4, in front of the weapon board.
		GameObject nbp = Obj("NotEnoughBP", weapons, V(0.3f, 0, -1), One);
		Text("UpperText", nbp, V(0, 0.15f, 0), "");
		Text("LowerText", nbp, V(0, -0.15f, 0), "");
		GameObject yesNo = Obj("BuyYesNo", null, V(20, 1.2f, 4), One);
		Text("ConfirmationText", yesNo, V(0, 0.5f, 0), "");
		Text("Name", yesNo, V(0, 0.3f, 0), "");
		Text("Damage", yesNo, V(0, 0.15f, 0), "");
		Text("RoF", yesNo, V(0, 0, 0), "");
		Text("Heat Build Up", yesNo, V(0, -0.15f, 0), "");
		Solid("Yes", yesNo, V(-0.5f, -0.8f, 0), V(0.6f, 0.25f, 0.1f));
		Solid("No", yesNo, V(0.5f, -0.8f, 0), V(0.6f, 0.25f, 0.1f));
		// Empty anchors that carry the same names as the player's gun pods in Game.
		Obj("GunPodL", null, V(19, 2.2f, 6), One);
		Obj("GunPodR", null, V(21, 2.2f, 6), One);

		// post 3, paint: the bike wears bikeMat, which the cloth slots repaint
		Material bikeMat = Mat("Bike");
		// The bike's renderer uses the shared bikeMat and not a material of its own, so a repaint
		// shows on it.
		Rend(Obj("Bike", null, V(30, 2.2f, 6), V(1, 0.5f, 2)), bikeMat);
		GameObject paint = Obj("PaintGroup", null, V(29.1f, 1.3f, 5), One);
		Solid("BackBtn", paint, V(0.9f, -0.8f, 0), V(0.8f, 0.25f, 0.1f));

		// posts 4 and 5, credits and high scores
		GameObject credits = Obj("Credits", null, V(40, 1, 5), One);
		Text("Text", credits, V(0, 1, 0), "ROAD SHOOTER\nMade with Unity");
		Solid("BackBtn", credits, V(0, -1, 0), V(1.2f, 0.4f, 0.1f));
		GameObject high = Obj("HighScore", null, V(50, 1, 5), One);
		Text("Text", high, V(-1, 1, 0), "");
		Text("Score", high, V(1, 1, 0), "");
		Solid("BackBtn", high, V(0, -1.5f, 0), V(1.2f, 0.4f, 0.1f));

		// screen buttons: share, and help shown / hidden
		Add<Button>(Gui("FBShare", null, V(0.92f, 0.9f, 1), 0, 0).gameObject);
		GameObject help = Obj("Help", null, Vector3.zero, One);
		Gui("HelpPanel", help, V(0.5f, 0.9f, 1), 400, 60);
		GText("HelpText", help, V(0.5f, 0.9f, 2), "Tap a board to go there");
		// HelpClose hides the help group, and HelpBtn shows it again.
		Add<Button>(Gui("HelpClose", help, V(0.73f, 0.9f, 2), 0, 0).gameObject, b => { b.somethingToHide = help; b.width = b.height = 40; });
		// Turned off only after HelpClose is built inside it, so the panel and its close button
		// start hidden. HelpBtn sits outside the group and stays active.
		help.SetActive(false);
		Add<Button>(Gui("HelpBtn", null, V(0.08f, 0.9f, 1), 0, 0).gameObject, b => b.somethingToShow = help);

		GameObject loading = Gui("LoadingScreen", null, V(0.5f, 0.5f, 5), 800, 480).gameObject;

		// A template slot at the origin, made a prefab once priceText is linked to it.
		GameObject slot = Solid("GunSlot", null, Vector3.zero, One);
		TextMesh price = Text("priceText", slot, V(0, -0.7f, -0.1f), "");
		Add<GunSlot>(slot, s => s.priceText = price);
		Prefab(slot);
		string[] cloth = { "Black", "Red", "Blue", "Green" };
		ClothSlot[] cloths = new ClothSlot[cloth.Length];
		for (int i = 0; i < cloth.Length; i++)
		{
			int k = i;
			GameObject c = Solid(cloth[i], null, Vector3.zero, One);
			// paintID runs 0 to 3 for Black, Red, Blue and Green. Every slot repaints the same
			// bikeMat.
			cloths[i] = Add<ClothSlot>(c, s => { s.paintID = k; s.paintName = cloth[k]; s.paintTexture = Tex2D(); s.mat2Change = bikeMat; });
			Prefab(c);
		}
		Gun[] guns = Guns();
		Add<ShopManager>(cam, s => {
			s.mainBtns = main.transform; s.credits = credits.transform; s.highScore = high.transform;
			s.weaponBtn = weaponBtn.transform; s.paintBtn = paintBtn.transform; s.weaponGroup = weapons.transform;
			s.paintGroup = paint.transform; s.moreCashGroup = more.transform; s.buyYesNo = yesNo.transform;
			s.clickSound = Clip("Click"); s.loadingScreen = loading;
		});
		Add<ShopItemManager>(cam, s => { s.guns = guns; s.gunSlot = slot.GetComponent<GunSlot>(); s.paintSlot = cloths; });
	}

	// ---- Game: the player rides at z 0, the road scrolls toward -z ----
	static LevelPart Part(string name, LevelPartTipe tipe, bool prefab)
	{
		// The Cube runs along z from 0 to 20 and across x from −5 to 5, with its top at y −0.15.
		// NSP sits at z 20, where the next part begins.
		const float len = 20;
		GameObject p = Obj(name, null, Vector3.zero, One);
		Solid("Cube", p, V(0, -0.65f, len / 2), V(10, 1, len));
		GameObject nsp = Obj("NSP", p, V(0, 0, len), One);
		LevelPart lp = Add<LevelPart>(p, l => { l.tipe = tipe; l.NSP = nsp.transform; });
		// The head part stays a scene object instead of a prefab.
		if (prefab) Prefab(p);
		return lp;
	}

	static Obstacle Obstacle(string name, hitAction when, bool body, bool fx)
	{
		ParticleSystem hitFx = null;
		if (fx) hitFx = Add<ParticleSystem>(Prefab(Obj(name + "Fx", null, Vector3.zero, One)));
		// Parked at z −100, behind the player. Its collider is a trigger.
		GameObject o = Solid(name, null, V(0, 0, -100), One, true);
		// From the road (1 under the pivot) up past the point 10 above it that Obstacle.OnEnable casts its
		// ground ray from: a ray starting inside a box does not hit it, so the ray finds the road under it.
		o.GetComponent<BoxCollider>().center = V(0, 4.75f, 0);
		// Centre 4.75 and height 11.5 make the box span y −1 to 10.5.
		o.GetComponent<BoxCollider>().size = V(1, 11.5f, 1);
		// Of the four obstacles, only the Car gets a Rigidbody.
		if (body) Add<Rigidbody>(o);
		Add<Health>(o, h => h.maxHealth = h.health = 10);
		Obstacle ob = Add<global::Obstacle>(o, x => { x.whenHit = when; x.hitFx = hitFx; x.speedMultiplier = 0.2f; });
		Prefab(o);
		return ob;
	}

	static GameObject Decor(string name, Vector3 scale)
	{
		// Decorations are also parked at z −100 and moved by their Mover.
		GameObject d = Obj(name, null, V(0, 0, -100), scale);
		Add<Mover>(d);
		Prefab(d);
		return d;
	}

	static Turret Turret(GameObject parent, string name, Vector3 pos, bool tracking, Bullets bullet)
	{
		GameObject t = Obj(name, parent, pos, One);
		// With heat 0, each shot adds nothing to coolDown, so a turret's gun never overheats. It
		// fires at most twice a second from a pool of three bullets.
		Add<Gun>(t, g => { g.bullet = bullet; g.RoF = 2; g.heat = 0; g.damage = 5; g.poolSize = 3; });
		return Add<global::Turret>(t, x => { x.tracking = tracking; x.trackSpeed = 5; x.range = 25; });
	}

	static void Game()
	{
		// Called only so that the Guns/ resources exist in this scene as well; the returned array
		// is not used.
		Guns();
		GameObject player = Obj("Player", null, Vector3.zero, One);
		// Enemy.Start finds the player through this tag.
		player.tag = "Player";
		Add<Rigidbody>(player);
		Add<BoxCollider>(player, b => { b.center = V(0, 0.45f, 0); b.size = V(0.8f, 1.1f, 2); });
		Add<AudioSource>(player, a => { a.clip = Clip("Engine"); a.loop = true; });
		GameObject tire = Obj("RearTire", player, V(0, 0.3f, -0.8f), V(0.1f, 0.6f, 0.6f));
		Rend(tire);
		Add<Tire>(tire, t => t.dir = TireDirection.x);
		Obj("GunPodL", player, V(-0.4f, 0.6f, 0.5f), One);
		Obj("GunPodR", player, V(0.4f, 0.6f, 0.5f), One);
		GameObject head = Obj("Head", player, V(0, 1.2f, -0.2f), One);
		Add<KeepHead>(Obj("Helmet", head, Vector3.zero, One), k => k.rot = V(0, 0, 0));
		Add<Lookdown>(Obj("Shadow", head, V(0, -1.2f, 0), One));
		Rend(head);

		// Placed 6 behind the player, which matches the SmoothFollow distance of 6 set below.
		GameObject cam = Camera(V(0, 1.5f, -6));
		Add<AudioSource>(cam, a => a.loop = true);
		// The HUD is world geometry that is a child of the camera, 2 units in front of it, so it
		// moves with the view.
		GameObject gui = Obj("gui", cam, V(0, -0.7f, 2), One);
		Material[] bars = { Mat("Health"), Mat("Fuel"), Mat("LGun"), Mat("RGun") };
		// Bars are named after their materials, such as HealthBar, and stand at x −0.75, −0.25,
		// 0.25 and 0.75.
		for (int i = 0; i < 4; i++)
			Rend(Obj(bars[i].name + "Bar", gui, V(-0.75f + i * 0.5f, -0.1f, 0), V(0.4f, 0.05f, 0.01f)), bars[i]);
		TextMesh speedo = Text("Speedo", gui, V(-0.6f, 0.1f, 0), "0");
		TextMesh distance = Text("Distance", gui, V(0, 0.1f, 0), "0");
		TextMesh credits = Text("Credits", gui, V(0.6f, 0.1f, 0), "0");
		Add<HoloGUI>(gui, h => {
			h.healthMat = bars[0]; h.fuelMat = bars[1]; h.lgunMat = bars[2]; h.rgunMat = bars[3];
			h.speedo = speedo; h.distance = distance; h.credits = credits;
		});
		Obj("GUI", cam, V(0, 0, 2), One);

		Gui("LoadingScreen", null, V(0.5f, 0.5f, 5), 800, 480);
		// On 800x480, the 150-pixel buttons are centred at (680, 120) and (120, 120). A touch at
		// (195, 120) lies on the joystick's right edge, which gives Joystick x = 75 / 75 = 1.
		GUITexture shoot = Gui("ShootBtn", null, V(0.85f, 0.25f, 1), 150, 150);
		GameObject joy = Gui("Joystick", null, V(0.15f, 0.25f, 1), 150, 150).gameObject;
		Add<Joystick>(joy);
		Prefab(joy);
		GameObject pause = Obj("Pause", null, Vector3.zero, One);
		Add<AudioSource>(pause, a => a.clip = Clip("Click"));
		string[] pb = { "Resume", "Restart", "Garage", "Quit" };
		// The pause buttons stand at y 0.45, 0.15, −0.15 and −0.45.
		for (int i = 0; i < 4; i++)
			Solid(pb[i], pause, V(0, 0.45f - 0.3f * i, 0), V(1.2f, 0.25f, 0.05f));
		Add<Pause>(pause);
		Prefab(pause);
		GameObject over = Obj("GameOver", null, Vector3.zero, One);
		Add<AudioSource>(over, a => a.clip = Clip("Click"));
		Text("Text", over, V(0, 0.4f, 0), "");
		string[] ob = { "Garage", "Restart", "Quit" };
		// The game-over buttons stand at x −0.8, 0 and 0.8.
		for (int i = 0; i < 3; i++)
			Solid(ob[i], over, V(-0.8f + 0.8f * i, -0.3f, 0), V(0.7f, 0.25f, 0.05f));
		Add<GameOver>(over);
		Prefab(over);
		ParticleEmitter death = Add<ParticleEmitter>(Prefab(Obj("DeathFX", null, Vector3.zero, One)));
		Add<Player>(player, p => {
			p.joyStick = joy.GetComponent<Joystick>(); p.shootBtn = shoot; p.deathFX = death;
			p.pause = pause.GetComponent<Pause>(); p.gameOver = over.GetComponent<GameOver>(); p.head = head.transform;
		});

		// road, between two rails that stay put (one piece each, so the player slides along them)
		Solid("Rail", null, V(-5.5f, 1, 100), V(1, 2, 240));
		Solid("Rail", null, V(5.5f, 1, 100), V(1, 2, 240));
		LevelPart headPart = Part("HeadPart", LevelPartTipe.highway, false);
		Add<LevelManager>(cam, m => {
			m.highWayParts = new[] { Part("Highway1", LevelPartTipe.highway, true), Part("Highway2", LevelPartTipe.highway, true), Part("Highway3", LevelPartTipe.highway, true) };
			m.tunnelWayParts = new[] { Part("Tunnel1", LevelPartTipe.tunnel, true), Part("Tunnel2", LevelPartTipe.tunnel, true) };
			m.sewerWayParts = new[] { Part("Sewer1", LevelPartTipe.sewer, true), Part("Sewer2", LevelPartTipe.sewer, true) };
			m.tunnelEntrance = Part("TunnelEntrance", LevelPartTipe.tunnel, true);
			// segmentLength 4 keeps four pooled parts laid ahead. At 20 units each, that is 80
			// units of road.
			m.headPart = headPart; m.segmentLength = 4; m.roadMat = Mat("Road");
			m.highWayMusic = Clip("HighwayMusic"); m.tunnelMusic = Clip("TunnelMusic"); m.sewerMusic = Clip("SewerMusic");
		});
		Add<ObstacleManager>(cam, m => m.obstacles = new[] {
			Obstacle("Barrier", hitAction.deactivate, false, false), Obstacle("Barrel", hitAction.spawnParticles, false, true),
			Obstacle("Car", hitAction.spin, true, true), Obstacle("Cone", hitAction.thrown, false, false) });
		GameObject lamp = Decor("Lamp", V(0.3f, 4, 0.3f));
		Rend(lamp);
		Add<RandomMaterial>(lamp, r => r.materials = new[] { Mat("LampOn"), Mat("LampOff") });
		GameObject siren = Decor("Siren", One);
		Add<AudioSource>(siren, a => a.clip = Clip("Siren"));
		Add<RandomlyDisableSound>(siren);
		GameObject steam = Decor("Steam", One);
		Add<ParticleEmitter>(steam);
		Add<StaticParticle>(steam);
		GameObject tracer = Decor("Tracer", One);
		Add<LineRenderer>(tracer);
		Add<RandomBulletLine>(tracer);
		Add<DecorManager>(cam, m => m.deco = new[] { lamp, siren, steam, tracer });

		// an enemy car with a tracking gun turret and a homing missile launcher
		GameObject enemy = Obj("Enemy", null, V(0, 0, -100), One);
		enemy.tag = "Enemy";
		// Kinematic, because Enemy.Update moves it by setting its position. With speed 10, a level
		// running at 30 brings it toward the player at 30 − 10 = 20 units a second.
		Add<Rigidbody>(enemy, r => r.isKinematic = true);
		Add<BoxCollider>(enemy, b => { b.center = V(0, 0.5f, 0); b.size = V(1.2f, 1, 2.4f); });
		Rend(enemy);
		Add<Health>(enemy, h => h.maxHealth = h.health = 20);
		Add<Enemy>(enemy, e => { e.bounty = 100; e.speed = 10; });
		for (int i = 0; i < 2; i++)
		{
			// The two wheels sit 1 unit ahead of and behind the centre.
			GameObject w = Obj("Wheel", enemy, V(0, 0.3f, i == 0 ? 1 : -1), V(1.3f, 0.6f, 0.6f));
			Rend(w);
			Add<Tire>(w, t => t.dir = TireDirection.x);
		}
		// Both mounts track their target. The turret fires plain fast bullets, and the launcher
		// fires slow homing missiles.
		Turret(enemy, "Turret", V(0, 1.2f, 0.3f), true, Bullet("EnemyBullet", 30, 100, false));
		Turret(enemy, "Launcher", V(0, 1.2f, -0.6f), true, Bullet("Missile", 5, 500, true));
		Prefab(enemy);
		// EnemyManager pools this single enemy prefab.
		Add<EnemyManager>(cam, m => m.enemies = new[] { enemy.GetComponent<Enemy>() });
		Add<SmoothFollow>(cam, s => { s.target = player.transform; s.distance = 6; });
	}
}
