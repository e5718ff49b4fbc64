/*
 * Checks game rules by building each case as a fresh scene through Host, driving it with
 * Host.Frame and asserting on public fields. Scene points PlayerPrefs at a new temporary file
 * before the scene begins, and test parallelization is off because PlayerData, Connection and
 * PlayerPrefs are static and shared by every test. Prefab makes a GameObject, marks it through
 * Host.MakePrefab and adds the requested component; Part and Bullet build on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The rules the jobs rest on, each in a one-off scene of its own.
public class RulesTests
{
	static void Scene(Action build)
	{
		// A new Guid per scene gives each test its own prefs file, so values saved by one test
		// never show up in the next.
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
		Host.RegisterScene("Rules", build);
		Host.Begin("Rules");
	}

	static T Prefab<T>(string name) where T : Component
	{
		var go = new GameObject(name);
		Host.MakePrefab(go);
		return go.AddComponent<T>();
	}

	static LevelPart Part(LevelPartTipe tipe)
	{
		var part = Prefab<LevelPart>(tipe.ToString());
		part.tipe = tipe;
		// The child named NSP is what the level test later expects to read back as a part's NSP.
		new GameObject("NSP").transform.parent = part.transform;
		return part;
	}

	static Bullets Bullet()
	{
		var bullet = Prefab<Bullets>("Bullet");
		bullet.sparkS = Prefab<ParticleSystem>("Spark");
		return bullet;
	}

	[Fact]
	public void PlayerDataSaveThenLoadKeepsProgressForAnAccountAndAGuest()
	{
		Scene(() => { });
		// The same save and load round trip runs first as an account, then as a guest.
		foreach (bool guest in new[] { false, true })
		{
			Connection.isGuest = guest;
			PlayerData.cash = 4321;
			PlayerData.level = 2;
			PlayerData.primary = "Laser";
			PlayerData.skin = "Red";
			PlayerData.ownedPrimary.Clear();
			PlayerData.ownedPrimary.Add("Laser(Clone)");
			string saved = null;
			PlayerData.Save(str => saved = str);
			// A guest's progress goes to PlayerPrefs "dat"; an account's comes back wrapped in "data".
			Connection.SaveProgress(saved, () => { }).MoveNext();
			string answer = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "data", saved } });

			// Clearing every field before Load means the assertions can only pass if Load restored
			// them.
			PlayerData.cash = PlayerData.level = 0;
			PlayerData.primary = PlayerData.skin = null;
			PlayerData.ownedPrimary.Clear();
			bool called = false;
			// The guest passes no server answer, while the account passes the wrapped string built
			// above.
			PlayerData.Load(guest ? null : answer, str => called = true);

			Assert.True(called);
			Assert.Equal(4321, PlayerData.cash);
			Assert.Equal(2, PlayerData.level);
			Assert.Equal("Laser", PlayerData.primary);
			Assert.Equal("Red", PlayerData.skin);
			Assert.Equal(new object[] { "Laser(Clone)" }, PlayerData.ownedPrimary.ToArray());
		}
		Connection.isGuest = false;
		// An empty "data" string resets progress to defaults: cash 0, MachineGun and Black.
		PlayerData.Load(MiniJSON.Json.Serialize(new Dictionary<string, object> { { "data", "" } }), null);
		Assert.Equal(0, PlayerData.cash);
		Assert.Equal("MachineGun", PlayerData.primary);
		Assert.Equal("Black", PlayerData.skin);
	}

	[Fact]
	public void LevelManagerHandsOutPartsByTypeTakesThemBackAndCountsTheActiveOnes()
	{
		LevelManager levelManager = null;
		Scene(() => {
			new GameObject("LoadingScreen");
			var cam = new GameObject("Main Camera", typeof(Camera), typeof(AudioSource)) { tag = "MainCamera" };
			levelManager = cam.AddComponent<LevelManager>();
			levelManager.highWayParts = new[] { Part(LevelPartTipe.highway), Part(LevelPartTipe.highway) };
			levelManager.tunnelWayParts = new[] { Part(LevelPartTipe.tunnel) };
			levelManager.sewerWayParts = new[] { Part(LevelPartTipe.sewer) };
			levelManager.tunnelEntrance = Part(LevelPartTipe.tunnel);
		});
		Assert.Equal(0, levelManager.GetActivePartCount());
		var parts = new List<LevelPart>();
		// Two highway prefabs still yield four distinct highway parts, and a fifth request returns
		// null.
		for (int i = 0; i < 4; i++)
			parts.Add(levelManager.GetLevelPart());
		Assert.All(parts, part => Assert.Equal(LevelPartTipe.highway, part.tipe));
		Assert.Equal(4, new HashSet<LevelPart>(parts).Count);
		Assert.Null(levelManager.GetLevelPart());
		Assert.Equal(4, levelManager.GetActivePartCount());

		// Returning one handed-out part and the tunnel entrance drops the active count only from
		// four to three.
		levelManager.StorePartToPool(parts[2]);
		levelManager.StorePartToPool(levelManager.tunnelEntrance);
		Assert.Equal(3, levelManager.GetActivePartCount());
		Assert.Same(parts[2], levelManager.GetLevelPart());
		Assert.Equal("NSP", levelManager.GetLastPart().NSP.name);
	}

	[Fact]
	public void GunHeatsUpPerShotKeepsItsRateOverheatsAtAHundredAndCools()
	{
		Gun gun = null;
		Scene(() => {
			gun = new GameObject("Gun").AddComponent<Gun>();
			gun.bullet = Bullet();
			gun.RoF = 10;
			gun.heat = 40;
			gun.coolRate = 50;
		});
		Host.Frame();
		// Two shots in the same frame add heat only once, giving 40, since the second falls inside
		// the rate limit.
		gun.Fire(Vector3.zero, 100);
		gun.Fire(Vector3.zero, 100);
		Assert.Equal(40, gun.coolDown);
		for (int shot = 0; shot < 2; shot++)
		{
			for (int i = 0; i < 6; i++)
				Host.Frame();
			Assert.False(gun.overHeat);
			// Six frames are enough for another shot, and the third shot pushes the gun into
			// overheat with coolDown held at 100.
			gun.Fire(Vector3.zero, 100);
		}
		Assert.True(gun.overHeat);
		Assert.Equal(100, gun.coolDown);
		for (int i = 0; i < 6; i++)
			Host.Frame();
		// This shot adds no heat while overheated, so coolDown shows only the cooling after six
		// frames.
		gun.Fire(Vector3.zero, 100);
		Assert.InRange(gun.coolDown, 93, 95);
		for (int i = 0; i < 100; i++)
			Host.Frame();
		Assert.Equal(0, gun.coolDown);
		Assert.False(gun.overHeat);
	}

	[Fact]
	public void EnemyManagerRefusesOnlyPastItsCap()
	{
		EnemyManager enemyManager = null;
		Scene(() => {
			enemyManager = new GameObject("Enemies").AddComponent<EnemyManager>();
			enemyManager.enemies = new[] { Prefab<Enemy>("Enemy") };
			enemyManager.maxEnemy = 1;
		});
		Host.Frame();
		// With a cap of 1, two spawns are accepted and only the third is refused.
		Assert.True(enemyManager.SpawnAt(Vector3.zero));
		Assert.True(enemyManager.SpawnAt(Vector3.zero));
		Assert.False(enemyManager.SpawnAt(Vector3.zero));
	}
}
