/*
 * Drives the zombie game world through the Play helper, which starts the scene, runs text commands
 * such as wait, move, look, stick, call and show, and returns what show prints. The tests check
 * wave size and timing, pickup placement on the threaded and single-core paths, pickup effects,
 * free zombie behaviour, eating bait and the hero, pad input and camera pull-in. Shared helpers
 * clear wave zombies, block spawning by moving every spawn point beside the player, and parse
 * pickup positions out of show output. Game state is read straight from static objects such as
 * linksFromObjects and Enemy once the commands have run.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Object = UnityEngine.Object;
using UnityEngine;
using Xunit;

public class WorldTests
{
	/// <summary>
	/// Deals 10000 damage to each zombie outside the free-walk group, so only wave zombies die and
	/// the free walkers stay for the tests that count them.
	/// </summary>
	static void KillWave()
	{
		foreach (EnemyData z in Play.Zombies().Where(z => !z.enemyFreeWalkGroup))
			z.GetComponentInChildren<EnemyGetDMG>().TakeDamage(10000);
	}

	[Fact]
	public void WavesGrowAlternateAndToughenFromWaveEight()
	{
		Play.InPlay();
		// Huge health keeps zombies that reach the player from ending the run during the long
		// waits.
		linksFromObjects.HealthScrS.health = 1000000;
		Assert.Equal(3, Play.Zombies("FastWaveZombie(Clone)").Length);
		Play.Zombies("FastWaveZombie(Clone)")[0].GetComponentInChildren<EnemyGetDMG>().TakeDamage(10000);
		// After one of the three is killed, the text shows the remaining and total counts for wave
		// 1.
		Assert.Contains("WaveText: \"Wave 1: 2/3\"", Play.Run("show"));
		KillWave();
		string shown = Play.Run("wait 0.5", "show");
		Assert.Contains("WaveText: \"Time to wave\"", shown);
		// Half a second into the break, the bar still reads above 0.9.
		Assert.Matches(@"shown WaveBar fill 0\.9\d", shown);
		// Adding the earlier 0.5 s gives 19.9 s with no big zombies yet; the next 0.2 s reaches
		// 20.1 s, when wave 2 appears, so the break lasts about 20 seconds.
		Play.Run("wait 19.4");
		Assert.Empty(Play.Zombies("BigWaveZombie(Clone)"));
		Play.Run("wait 0.2");
		Assert.Equal(5, Play.Zombies("BigWaveZombie(Clone)").Length);
		Assert.Contains("WaveText: \"Wave 2: 5/5\"", Play.Run("show"));
		for (int wave = 3; wave <= 8; wave++)
		{
			KillWave();
			Play.Run("wait 20.1");
			// Odd waves are fast zombies and even waves are big ones, with 1 + 2n zombies capped
			// at 22. Wave 3 therefore has 7 and wave 8 has 17.
			Assert.Equal(Math.Min(1 + 2 * wave, 22), Play.Zombies(wave % 2 == 1 ? "FastWaveZombie(Clone)" : "BigWaveZombie(Clone)").Length);
		}
		// Every wave-8 big zombie must carry 315 HP and 25 damage.
		Assert.All(Play.Zombies("BigWaveZombie(Clone)"), z => Assert.Equal((300 + 15, 20 + 5), (z.enemyHP, z.enemyDamage)));
		// With every spawn point near the player the next wave waits until the player is far from one.
		NearEverySpawnPoint();
		KillWave();
		Play.Run("wait 20.1");
		// Wave 9 is held back while all spawn points are near the player. Moving the player to z
		// 110 releases it with 1 + 2·9 = 19 fast zombies.
		Assert.Empty(Play.Zombies("FastWaveZombie(Clone)"));
		Play.Run("move Player 20 10.4 110", "wait 0.1");
		Assert.Equal(19, Play.Zombies("FastWaveZombie(Clone)").Length);
	}

	static void NearEverySpawnPoint()
	{
		// Every spawn point is put 5 units along x from the player start, and it stays there for
		// the rest of the test.
		foreach (Transform point in Enemy.enemySpawnPoints) point.position = ZombieScene.PlayerStart + new Vector3(5f, 0f, 0f);
	}

	/// <summary>
	/// Collects AidKit, AmmoClipGun and Bonus positions from show lines. GunStatic is not matched.
	/// Invariant culture keeps the decimal point parsing the same under any locale.
	/// </summary>
	static Vector3[] Pickups(string shown) => Regex.Matches(shown, @"object (AidKit|AmmoClipGun|Bonus)\(Clone\) at \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)")
		.Select(m => new Vector3(float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture))).ToArray();

	/// <summary>
	/// Requires exactly eight pickups, each at height 10.89 or more, at least 5 units from the
	/// player start and at least 2 units from every other pickup.
	/// </summary>
	static void AssertApart(Vector3[] pickups)
	{
		Assert.Equal(8, pickups.Length);
		foreach (Vector3 p in pickups)
		{
			Assert.True(p.y >= 10.89f);
			Assert.True(Vector3.Distance(p, ZombieScene.PlayerStart) >= 5f);
			Assert.All(pickups.Where(q => q != p), q => Assert.True(Vector3.Distance(p, q) >= 2f));
		}
	}

	/// <summary>
	/// The script dismisses the tutorial, enters shoot mode, and moves FastWaveZombie(Clone) to one
	/// spot three times with pauses. It then waits and prints with show. The commands are
	/// newline-separated so they can be split for Play.Start or written as standard input to a
	/// separate process.
	/// </summary>
	const string ClearFirstWave = "wait 1\ncall uiController TutorialNo\ncall uiController ShootModeButton\nwait 0.5\n"
		+ "move FastWaveZombie(Clone) 20.5 10.05 66\nwait 0.5\nmove FastWaveZombie(Clone) 20.5 10.05 66\nwait 0.5\nmove FastWaveZombie(Clone) 20.5 10.05 66\nwait 2\nshow\n";

	[Fact]
	public void EachWaveAfterTheFirstSpreadsItsPickupsApartOnTheThreadedPath()
	{
		Play.Start(ClearFirstWave.Split('\n'));
		// Pickups may appear a little after the wave ends, so the test polls until all eight are
		// shown.
		Play.Until(() => Pickups(Play.Run("show")).Length == 8);
		string shown = Play.Run("show");
		// The test only covers the threaded path when the machine reports more than one core.
		Assert.True(Environment.ProcessorCount > 1);
		Assert.Contains("WaveText: \"Time to wave\"", shown);
		AssertApart(Pickups(shown));
	}

	[Fact]
	public void PickupsSpreadApartOnTheSingleCorePath()
	{
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "ZombieATD.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
		};
		// The runtime reads DOTNET_PROCESSOR_COUNT for Environment.ProcessorCount, so the child
		// process sees a single processor.
		start.Environment["DOTNET_PROCESSOR_COUNT"] = "1";
		using Process example = Process.Start(start);
		example.StandardInput.Write(ClearFirstWave);
		// Closing input ends the script, which lets the process exit and ReadToEnd return.
		example.StandardInput.Close();
		string shown = example.StandardOutput.ReadToEnd();
		example.WaitForExit();
		Assert.DoesNotContain("Calculating Ended", shown);
		AssertApart(Pickups(shown));
	}

	[Fact]
	public void PickupsHealGiveAmmoTheGunAndPoints()
	{
		Play.InPlay();
		// Spawns one pickup of the given type, waits until it exists, and returns a move command
		// that puts the player 0.5 below it. Invariant formatting keeps the decimal points
		// readable by the command parser.
		string Take(TypeSupportObjects type, string name)
		{
			linksFromObjects.randomGenSupp.SpawnSupportObjects(type, 1);
			Play.Until(() => GameObject.Find(name) != null);
			Vector3 at = GameObject.Find(name).transform.position;
			return FormattableString.Invariant($"move Player {at.x} {at.y - 0.5f} {at.z}");
		}
		Play.Run(Take(TypeSupportObjects.AidKit, "AidKit(Clone)"), "wait 0.1");
		// At full health the kit stays in place. Once health drops to 40, the next tick heals to
		// 100 and removes the kit.
		Assert.Single(EngineHost.Objects, g => g.name == "AidKit(Clone)");
		linksFromObjects.HealthScrS.health = 40;
		Play.Run("wait 0.1");
		Assert.Equal(100, linksFromObjects.HealthScrS.health);
		Assert.DoesNotContain(EngineHost.Objects, g => g.name == "AidKit(Clone)");

		Play.Run(Take(TypeSupportObjects.AmmoClip, "AmmoClipGun(Clone)"), "wait 0.1");
		// One clip gives the gun 30 rounds.
		Assert.Equal(30, Play.Weapon(weaponType.Gun).ammoTotal);
		Play.Run(Take(TypeSupportObjects.GunStatic, "GunStatic(Clone)"), "wait 0.1");
		Play.Run(Take(TypeSupportObjects.Bonus, "Bonus(Clone)"));
		string shown = Play.Run("wait 0.1", "show");
		// The gun pickup makes the gun Ready and shows the change-weapon button, and the bonus
		// adds 100 points.
		Assert.Equal(weaponStatus.Ready, Play.Weapon(weaponType.Gun).status);
		Assert.Contains("shown ChangeWeaponButton", shown);
		Assert.Contains("PointsText: \"scores: 100\"", shown);
		Play.Run(Take(TypeSupportObjects.Bonus, "Bonus(Clone)"), "wait 0.1");
		// A gun already held only adds a clip: one weapon more is not counted, and one pickup sound plays.
		Play.Run("wait 1", Take(TypeSupportObjects.GunStatic, "GunStatic(Clone)"), "wait 0.1");
		// The second gun pickup adds another clip, bringing ammo from 30 to 60, while the weapon
		// count stays 2.
		Assert.Equal(60, Play.Weapon(weaponType.Gun).ammoTotal);
		Assert.Equal(2, linksFromObjects.shootScrS.countAvailableWeapons);
		Assert.Single(Regex.Matches(Play.Run("show"), "sound get_ammo"));
		// Only the first find of each type is reported, so the second bonus and second gun add no
		// messages.
		Assert.Equal(new[] { "FindFirst: Aidkit", "FindFirst: Ammo", "FindFirst: MachineGun", "FindFirst: Bonus" }, UserAnalytics.Messages.Where(m => m.StartsWith("FindFirst")));
	}

	[Fact]
	public void FreeZombiesSpawnFarWalkOrHoldAndChaseInsideTheSecurityZone()
	{
		Play.InPlay("wait 0.5");
		EnemyData[] free = Play.Zombies().Where(z => z.enemyFreeWalkGroup).ToArray();
		Assert.Equal(10, free.Length);
		// Ten free zombies start more than 35 units from the player, each either walking or
		// holding.
		Assert.All(free, z => Assert.True(Vector3.Distance(z.transform.position, ZombieScene.PlayerStart) > 35f));
		Assert.All(free, z => Assert.Contains(z.enemyTask, new[] { "walking", "holdPosition" }));
		EnemyData hunter = free[0];
		// At 12 units the zombie switches to chasing, runs and plays the rage sound.
		hunter.transform.position = ZombieScene.PlayerStart + new Vector3(0f, 0f, 12f);
		string shown = Play.Run("wait 0.1", "show");
		Assert.Equal("followToPlayer", hunter.enemyTask);
		Assert.True(hunter.zombieAnimator.GetBool("Run"));
		Assert.Matches("sound zombie_rage", shown);
		float before = hunter.enemyDistancePlayer;
		Play.Run("wait 1");
		// After one second it must be at least 0.5 units nearer.
		Assert.True(hunter.enemyDistancePlayer < before - 0.5f);
		hunter.Death();
		Play.Run("wait 0.1");
		// The dead free zombie is replaced within 0.1 s, keeping the group at ten.
		Assert.Equal(10, Play.Zombies().Count(z => z.enemyFreeWalkGroup));
		// With every spawn point near the player none takes the dead one's place until the player is far from one.
		NearEverySpawnPoint();
		free[1].Death();
		Play.Run("wait 0.5");
		Assert.Equal(9, Play.Zombies().Count(z => z.enemyFreeWalkGroup));
		Play.Run("move Player 20 10.4 110", "wait 0.1");
		Assert.Equal(10, Play.Zombies().Count(z => z.enemyFreeWalkGroup));
	}

	[Fact]
	public void AWalkingFreeZombieGoesForTheBaitAndAHoldingOneIgnoresIt()
	{
		Play.InPlay("wait 0.5");
		// The fourth support prefab is placed at z 95, one unit from each of the two zombies
		// placed next.
		var meat = (GameObject)Object.Instantiate(linksFromObjects.SupportObjects[3], new Vector3(20f, 10.4f, 95f), Quaternion.identity);
		EnemyData[] free = Play.Zombies().Where(z => z.enemyFreeWalkGroup).ToArray();
		free[0].enemyTask = "walking";
		free[1].enemyTask = "holdPosition";
		free[0].transform.position = new Vector3(21f, 10.4f, 95f);
		free[1].transform.position = new Vector3(19f, 10.4f, 95f);
		Play.Run("wait 0.1");
		Assert.Equal("eatMeat", free[0].enemyTask);
		// The walker's destination is the bait's first child, not its root.
		Assert.Equal(meat.transform.GetChild(0).position, free[0].enemyDestination);
		Assert.Equal("holdPosition", free[1].enemyTask);
		Play.Run("wait 3");
		Assert.True(free[0].zombieAnimator.GetBool("EatMeat"));
	}

	[Fact]
	public void ThreeZombiesNearTheDeadHeroGoToSlotsAndEat()
	{
		Play.InPlay("wait 0.5");
		// The first four zombies are lined up 2 units along -x from the player, at z offsets -1.5,
		// -0.5, 0.5 and 1.5.
		EnemyData[] near = Play.Zombies().Take(4).ToArray();
		for (int i = 0; i < near.Length; i++)
			near[i].transform.position = ZombieScene.PlayerStart + new Vector3(-2f, 0f, i - 1.5f);
		linksFromObjects.HealthScrS.GetDamage(1000);
		Play.Run("wait 2.7");
		// Eating starts between 2.7 and 2.9 seconds after the hero dies.
		Assert.DoesNotContain(near, z => z.enemyTask == "eatHero");
		Play.Run("wait 0.2");
		EnemyData[] eaters = near.Where(z => z.enemyTask == "eatHero").ToArray();
		// Only three of the four get slots: 0.8 along +x and 0.6 on either side in z, filled in
		// that order.
		Assert.Equal(3, eaters.Length);
		Vector3 body = ZombieScene.PlayerStart;
		Assert.Equal(new[] { body + new Vector3(0.8f, 0, 0), body + new Vector3(0, 0, 0.6f), body + new Vector3(0, 0, -0.6f) }, eaters.Select(z => z.enemyDestination));
		Play.Run("wait 8");
		// After 8 s each eater must be eating and within 0.35 of its slot.
		Assert.All(eaters, z => Assert.True(z.zombieAnimator.GetBool("EatMeat") && Vector3.Distance(z.transform.position, z.enemyDestination) <= 0.35f));
	}

	[Fact]
	public void ThePadsTurnPitchAndDriveTheCharacter()
	{
		// These inputs yaw the character to 20 degrees, pitch the camera to 30 and push forward to
		// 2.
		Play.InPlay("look 30 0", "look 0 -50", "stick 0 300", "wait 0.1");
		Animator anim = linksFromObjects.CharacterS.GetComponent<Animator>();
		Assert.Equal(20f, linksFromObjects.CharacterTrS.eulerAngles.y, 1);
		Assert.Equal(30f, linksFromObjects.MainCameraTr.localEulerAngles.x, 1);
		Assert.Equal(2f, anim.GetFloat("forward"), 2);
		Play.Run("stick 0 -300", "wait 0.1");
		// Pulling the stick back gives -1.
		Assert.Equal(-1f, anim.GetFloat("forward"), 2);
		Play.Run("call uiController ShootModeButton", "stick 0 300", "wait 0.1");
		// In shoot mode forward is capped at 0.7.
		Assert.Equal(0.7f, anim.GetFloat("forward"), 2);
		Play.Run("stick 0 0", "wait 0.1");
		// Releasing the stick eases forward down: it sits between 0.1 and 0.6 after 0.1 s and
		// reaches 0 by 0.25 s.
		Assert.InRange(anim.GetFloat("forward"), 0.1f, 0.6f);
		Play.Run("wait 0.15");
		Assert.Equal(0f, anim.GetFloat("forward"), 2);
		// A grab while the pad eases back holds again.
		Play.Run("stick 0 300", "stick 0 0", "wait 0.05", "stick 0 300", "wait 0.3");
		Assert.Equal(0.7f, anim.GetFloat("forward"), 2);
	}

	[Fact]
	public void TheCameraPullsInWithAWallBehindAndGoesBackWhenClear()
	{
		// At z 53 a wall behind pulls the camera in past -2. At z 58 it settles back at -3 within
		// a second.
		Play.InPlay("move Player 20 10.4 53", "wait 0.5");
		Assert.True(linksFromObjects.MainCameraTr.localPosition.z > -2f);
		Play.Run("move Player 20 10.4 58", "wait 1");
		Assert.Equal(-3f, linksFromObjects.MainCameraTr.localPosition.z, 2);
	}

	[Fact]
	public void TestButtonsStopAndStartTheZombies()
	{
		// TestStopWaves sets the stop flag, TestDestroyAllZombie removes every zombie and clears
		// the free-spawn flag, and TstRunInitEnemy restores the first wave of three and the ten
		// free zombies.
		Play.InPlay("wait 0.5", "call Enemy TestStopWaves", "wait 0.5");
		Assert.True(Enemy.enemyWaveStop);
		Play.Run("call Enemy TestDestroyAllZombie", "wait 1");
		Assert.Empty(Play.Zombies());
		Assert.False(Enemy.enemyStartSpawnFreeZombie);
		Play.Run("call Enemy TstRunInitEnemy", "wait 0.5");
		Assert.Equal(3, Play.Zombies("FastWaveZombie(Clone)").Length);
		Assert.Equal(10, Play.Zombies().Count(z => z.enemyFreeWalkGroup));
	}
}
