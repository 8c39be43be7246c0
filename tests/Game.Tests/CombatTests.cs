/*
 * Combat is driven through Play: each test starts a fresh game, puts zombies, a bomb or the player
 * at fixed world points, waits game time, then checks health, ammo, score, statistics and the show
 * output. The point (20.5, y, 65) is in the aiming crosshair, the spot Play.ShootFor also uses;
 * the first test shows that y 10.4 takes a body shot and 10.05 a head shot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
	[Fact]
	public void AimedShotsDamageThenAHeadshotKills()
	{
		Play.InPlay("call uiController ShootModeButton", "wait 0.5");
		EnemyData zombie = Play.Zombies("FastWaveZombie(Clone)")[0];
		// After 0.1 s in aim mode one pistol shot has landed: 11 of 12 rounds left, HP down to 75,
		// and the zombie now follows the player.
		zombie.transform.position = new Vector3(20.5f, 10.4f, 65f);
		Play.Run("wait 0.1");
		Assert.Equal(75, zombie.enemyHP);
		Assert.Equal(11, Play.Weapon(weaponType.Pistol).ammoCurrent);
		Assert.Equal("followToPlayer", zombie.enemyTask);
		Assert.Contains(EngineHost.Objects, g => g.name.StartsWith("Blood"));
		Assert.Contains(EngineHost.Objects, g => g.name == "TraceBulletStatic" && g.activeSelf);

		// Lowered to 10.05 the head meets the crosshair, so the next shot kills it as a headshot:
		// stat 1, 5 points, and two of the wave's three zombies left.
		zombie.transform.position = new Vector3(20.5f, 10.05f, 65f);
		string shown = Play.Run("wait 0.5", "show");
		Assert.True(zombie.enemyDead);
		Assert.Equal(1, EnemyStat.enemyHeadshotKillsStat);
		Assert.Contains("PointsText: \"scores: 5\"", shown);
		Assert.Contains("WaveText: \"Wave 1: 2/3\"", shown);
		Assert.Contains("shown AmmoBar fill 0.83", shown);
		// The killed zombie keeps its object: a death model is added as a child and the live model
		// is switched off.
		Assert.NotNull(zombie.transform.FindChild("zombieDeathFast(Clone)"));
		Assert.False(zombie.transform.FindChild("zombieModel").gameObject.activeSelf);
	}

	[Fact]
	public void BigZombieHeadshotTakesFiveTimesAndAKillScoresTen()
	{
		Play.InPlay("call uiController ShootModeButton", "wait 0.5");
		// Placed at 9.85, lower than the 10.05 used for the fast zombie; HP 175 after 0.1 s, dead
		// within 1.2 s more, and worth 10 points where the fast zombie gives 5.
		var big = (GameObject)Object.Instantiate(Resources.Load("Prefub/BigWaveZombie"), new Vector3(20.5f, 9.85f, 65f), Quaternion.identity);
		EnemyData data = big.GetComponent<EnemyData>();
		Play.Run("wait 0.1");
		Assert.Equal(175, data.enemyHP);
		Play.Run("wait 1.2");
		Assert.True(data.enemyDead);
		Assert.Equal(10, Enemy.enemyScores);
	}

	[Fact]
	public void AShotAtNothingSpendsNoAmmo()
	{
		// No zombie stands in the crosshair at the start, so two seconds in aim mode leave all 12
		// rounds.
		Play.InPlay("call uiController ShootModeButton", "wait 2");
		Assert.Equal(12, Play.Weapon(weaponType.Pistol).ammoCurrent);
	}

	[Fact]
	public void ReloadRefillsTheMagazineWhenTheClipEnds()
	{
		Play.InPlay("call uiController ShootModeButton", "wait 0.5");
		// ShootFor holds an unkillable zombie in the crosshair for 1 s: three shots, 12 − 3 = 9
		// rounds.
		Play.ShootFor("wait 1");
		weaponInfo pistol = Play.Weapon(weaponType.Pistol);
		Assert.Equal(9, pistol.ammoCurrent);
		// The reload takes between 1 and 1.6 s: the magazine is unchanged at 1 s and full by 1.6
		// s, while the pistol's reserve stays at 120.
		Play.Run("call uiController ReloadWeaponButton", "wait 1");
		Assert.Equal(9, pistol.ammoCurrent);
		Play.Run("wait 0.6");
		Assert.Equal(12, pistol.ammoCurrent);
		Assert.Equal(120, pistol.ammoTotal);
	}

	[Fact]
	public void GunReloadSpendsItsReserveAndAnEmptyMagazineReloadsOnTheNextAim()
	{
		Play.Start("wait 1", "ad loaded", "call uiController TutorialNo", "call uiController TutorialYes", "ad close",
			"call uiController ChangeWeaponButton", "wait 1", "call uiController ShootModeButton", "wait 0.5");
		weaponInfo gun = Play.Weapon(weaponType.Gun);
		// The gun granted for the ad comes with 30/30; with one round left the next shot empties
		// it and weapState turns to Reload, which draws all 30 from the reserve.
		gun.ammoCurrent = 1;
		gun.RefreshAmmoBar();
		Play.ShootFor("wait 0.3");
		Assert.Equal(weaponState.Reload, linksFromObjects.shootScrS.charState.weapState);
		Play.Run("wait 2");
		Assert.Equal(30, gun.ammoCurrent);
		Assert.Equal(0, gun.ammoTotal);
	}

	[Fact]
	public void FiveSecondsWithoutAShotReloadOnTheirOwn()
	{
		Play.InPlay("call uiController ShootModeButton", "wait 0.5");
		// A short burst, then aim mode is left and no shot follows: the count holds through 4.5 s
		// and is back to 12 by 7 s.
		Play.ShootFor("wait 0.1", "call uiController ShootModeButton", "wait 0.3");
		weaponInfo pistol = Play.Weapon(weaponType.Pistol);
		int left = pistol.ammoCurrent;
		Assert.True(left < 12);
		Play.Run("wait 4.5");
		Assert.Equal(left, pistol.ammoCurrent);
		Play.Run("wait 2.5");
		Assert.Equal(12, pistol.ammoCurrent);
	}

	[Fact]
	public void ChangeWeaponWhileAimingSwapsModelsAtTheChangePose()
	{
		Play.Start("wait 1", "ad loaded", "call uiController TutorialNo", "call uiController TutorialYes", "ad close", "wait 0.5",
			"call uiController ShootModeButton", "wait 0.5", "call uiController ChangeWeaponButton", "wait 0.1");
		shootScript shoot = linksFromObjects.shootScrS;
		// 0.1 s after the switch the pose is Change and the gun model is up; Find giving null
		// means no active object named Pistol.
		Assert.Equal(weaponType.Gun, shoot.currentWeap.weapon);
		Assert.Equal(weaponState.Change, shoot.charState.weapState);
		Assert.True(GameObject.Find("Gun").activeSelf);
		Assert.Null(GameObject.Find("Pistol"));
		string shown = Play.Run("wait 1", "show");
		Assert.Equal(weaponState.Ready, shoot.charState.weapState);
		Assert.Contains("AmmoText: \"30\"", shown);
		Play.Run("call uiController ChangeWeaponButton", "wait 1");
		Assert.Equal(weaponType.Pistol, shoot.currentWeap.weapon);
	}

	[Fact]
	public void AZombieWithinAMetreHitsEveryOneAndAHalfSeconds()
	{
		Play.InPlay();
		EnemyData zombie = Play.Zombies("FastWaveZombie(Clone)")[0];
		// Half a metre from the player start is within reach: health 100 → 90 by 2.1 s and 80
		// after 1.5 s more, each hit also shaking the camera and showing the blood overlays.
		zombie.transform.position = ZombieScene.PlayerStart + new Vector3(0f, 0f, 0.5f);
		Play.Run("wait 2.1");
		Assert.Equal(90, linksFromObjects.HealthScrS.health);
		Assert.True(linksFromObjects.CamContrS.camShake);
		Assert.True(linksFromObjects.UIControllerS.bloodL.color.a + linksFromObjects.UIControllerS.bloodR.color.a > 0.5f);
		Play.Run("wait 1.5");
		Assert.Equal(80, linksFromObjects.HealthScrS.health);
		// Ten seconds hold six more hits of 10, so 80 − 60 = 20 of 100 matches the 0.20 HP bar;
		// two more hits within 3 s bring health to 0 and Game over.
		Play.Run("wait 10");
		string shown = Play.Run("show");
		Assert.Contains("sound low_health volume 0.33 3D 0.00", shown);
		Assert.Contains("shown HpBar fill 0.20", shown);
		Play.Run("wait 3");
		Assert.Equal(0, linksFromObjects.HealthScrS.health);
		Assert.Contains("Game over...", Play.Run("wait 0.1", "show"));
	}

	[Fact]
	public void ABombShotKillsZombiesWithinNineMetresAndHurtsThePlayer()
	{
		Play.InPlay("call uiController ShootModeButton", "wait 0.5");
		EnemyData[] wave = Play.Zombies("FastWaveZombie(Clone)");
		// From the bomb at (20.5, 10.4, 64) the first zombie is √(0.5² + 4²) ≈ 4.0 m away and the
		// second √(3.5² + 6²) ≈ 6.9 m, both under nine; the third, left where it spawned,
		// survives.
		wave[0].transform.position = new Vector3(20f, 10.4f, 60f);
		wave[1].transform.position = new Vector3(24f, 10.4f, 70f);
		GameObject bomb = GameObject.Find("Bomb0");
		// The bomb is set in the crosshair so aim-mode fire sets it off: two kills by bomb, one
		// bomb counted, and 50 health taken from the player.
		bomb.transform.position = new Vector3(20.5f, 10.4f, 64f);
		Play.Run("wait 0.2");
		Assert.True(wave[0].enemyDead && wave[1].enemyDead);
		Assert.False(wave[2].enemyDead);
		Assert.Equal(2, EnemyStat.enemyKillsByBombStat);
		Assert.Equal(1, EnemyStat.enemyBombStat);
		Assert.Equal(50, linksFromObjects.HealthScrS.health);
		Assert.Contains("sound zombie_explosion", Play.Run("show"));
		Play.Run("wait 3.5");
		Assert.Null(GameObject.Find("Bomb0"));
	}
}
