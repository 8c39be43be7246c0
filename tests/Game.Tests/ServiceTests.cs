/*
 * Tests of the death flow, analytics, the ad API and pooled sound, each from a fresh game run
 * through Play. Death is forced with GetDamage(100) after a head-height kill worth 5 points, so
 * the game-over text, stored best score and analytics messages have known values; "ad loaded"
 * makes an ad available.
 */
using System;
using System.Linq;
using Advertising;
using AppodealAds.Unity.Api;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	[Fact]
	public void DeathShowsGameOverTheVoteAndATapRestartsAtTheGunOffer()
	{
		// Moving the zombie into the crosshair at head height lets it die for 5 points before the
		// player is killed.
		Play.InPlay("call uiController ShootModeButton", "wait 0.5", "move FastWaveZombie(Clone) 20.5 10.05 66", "wait 0.5");
		linksFromObjects.HealthScrS.GetDamage(100);
		string shown = Play.Run("wait 1", "show");
		Assert.Contains("TutorialText: \"Game over...\\nPoints: 5\\nBest score: 5", shown);
		Assert.DoesNotContain("shown HpBar", shown);
		// On death the camera is raised and the body goes ragdoll, the spine joint tied to the
		// hips' rigidbody.
		Assert.True(linksFromObjects.MainCameraTr.localPosition.y > 5f);
		Assert.Same(GameObject.Find("Hips").GetComponent<Rigidbody>(), GameObject.Find("spine1").GetComponent<CharacterJoint>().connectedBody);
		Assert.Equal(5, PlayerPrefs.GetInt("MaxScore"));
		// The vote panel follows 1.5 s after the game-over text; with no ad loaded the death ad is
		// skipped and logged.
		shown = Play.Run("wait 1.5", "show");
		Assert.Contains("Help us to win zombies!", shown);
		Assert.Contains("Ads: Don't show on death", UserAnalytics.Messages);
		shown = Play.Run("call voteScript Vote 14", "call voteScript Vote 23", "show");
		Assert.Contains("shown Star14 sprite starOn", shown);
		Assert.Contains("shown Star15 sprite starOff", shown);
		shown = Play.Run("call uiController VoteConfurm", "show");
		Assert.Contains("Thanks for your opinion!", shown);
		Assert.Contains("Vote: Control difficulty: 4", UserAnalytics.Messages);
		Assert.Contains("Vote: Game difficulty: 3", UserAnalytics.Messages);
		// With an ad loaded, a tap on the game-over text restarts at full health with the gun
		// offer and no vote panel.
		shown = Play.Run("ad loaded", "call uiController TutorialTextClick", "wait 0.1", "show");
		Assert.Equal(100, linksFromObjects.HealthScrS.health);
		Assert.Contains("Do you want to get a machine gun for ads?", shown);
		Assert.DoesNotContain("VotePanel", shown);

		// Second death, with an ad loaded: the rewarded video is up within 2.5 s, and after it
		// closes a run of 0 points leaves the stored best of 5 as it was.
		Play.Run("call uiController TutorialNo", "wait 0.1");
		linksFromObjects.HealthScrS.GetDamage(100);
		shown = Play.Run("wait 2.5", "show");
		Assert.Contains("ad: rewarded video on screen", shown);
		shown = Play.Run("ad close", "show");
		Assert.Contains("Points: 0\\nBest score: 5\\n\\nTo try again click anywhere", shown);
		Assert.Equal(5, PlayerPrefs.GetInt("MaxScore"));
	}

	[Fact]
	public void AnalyticsHearsTheRunFirstPickupsAndFocusLoss()
	{
		Play.InPlay("call uiController ShootModeButton", "wait 0.5", "move FastWaveZombie(Clone) 20.5 10.05 66", "wait 0.5");
		linksFromObjects.HealthScrS.GetDamage(100);
		Play.Run("wait 0.2", "focus 0");
		Assert.Equal(new[] { "Игрок дошел до волны №: 1", "Набрано очков: 5", "Набрано максимум очков: 5", "Убито зомби из волны: 1", "Количество убийств в голову: 1" },
			UserAnalytics.Messages.Skip(1).Take(5));
		// Losing focus reports the session's deaths and resets the wave kill count to 0.
		Assert.Equal(0, EnemyStat.enemyKillsWaveStat);
		Assert.Contains("Deaths on session: 1", UserAnalytics.Messages);
	}

	[Fact]
	public void TheAdsApiFollowsWhatTheNetworkHasLoaded()
	{
		Play.Start("wait 0.1");
		Assert.Equal("zombie-atd-example-key", Appodeal.AppKey);
		Assert.Equal(Appodeal.BANNER | Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO, Appodeal.InitializedTypes);
		AdCernel.ShowBanner();
		Assert.True(Appodeal.BannerShown);
		AdCernel.HideAd();
		Assert.False(Appodeal.BannerShown);
		// With IsBanner false ShowBanner leaves the banner hidden.
		AdCernel.IsBanner = false;
		AdCernel.ShowBanner();
		Assert.False(Appodeal.BannerShown);

		// calls counts both the AdShow event and the callback: 0 while nothing is loaded, 2 once
		// an interstitial is, one from each.
		int calls = 0;
		AdCernel.AdShow += type => calls++;
		Assert.False(AdCernel.ShowInterstitialWithCallback(() => calls++));
		Assert.Equal(0, calls);
		Play.Run("ad loaded");
		Assert.True(AdCernel.ShowInterstitialWithCallback(() => calls++));
		Assert.Equal(2, calls);
		Assert.Contains("interstitial on screen", Play.Run("show"));
	}

	[Fact]
	public void AnEmptyKeyIsReported()
	{
		Play.Start();
		var log = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		// Console output is captured to read the warning and put back in finally, so later tests
		// print as before even if InitAd throws.
		System.Console.SetOut(log);
		try { AdCernel.InitAd(""); }
		finally { System.Console.SetOut(console); }
		Assert.Contains("AppKey is empty", log.ToString());
	}

	[Fact]
	public void SoundsPlayThroughThePoolIn3DOr2D()
	{
		Play.InPlay();
		EnemyData zombie = Play.Zombies("FastWaveZombie(Clone)")[0];
		zombie.transform.position = ZombieScene.PlayerStart + new Vector3(0f, 0f, 0.5f);
		// Five attack sounds asked for at once: exactly three are expected to play, each in 3D at
		// full blend.
		for (int i = 0; i < 5; i++) zombie.EnemyPlayAttackSound();
		string shown = Play.Run("show");
		Assert.Equal(3, shown.Split('\n').Count(l => l.StartsWith("sound zombie_attack") && l.EndsWith("3D 1.00")));
		shown = Play.Run("wait 2.1", "show");
		// The player's damage sound plays in 2D (3D 0.00).
		Assert.Matches("sound damage_player\\d volume 1.00 3D 0.00", shown);
		linksFromObjects.HealthScrS.GetDamage(65);
		Assert.Contains("sound low_health volume 0.17 3D 0.00", Play.Run("show"));
		zombie.Death();
		// randomGenSupp places support objects from a worker thread, so Play.Until waits for the
		// kit in real time; walking onto it heals and the low-health sound stops.
		linksFromObjects.randomGenSupp.SpawnSupportObjects(TypeSupportObjects.AidKit, 1);
		Play.Until(() => GameObject.Find("AidKit(Clone)") != null);
		Vector3 kit = GameObject.Find("AidKit(Clone)").transform.position;
		Assert.DoesNotContain("sound low_health", Play.Run(FormattableString.Invariant($"move Player {kit.x} {kit.y} {kit.z}"), "wait 0.1", "show"));
		GameObject.Find("Bomb1").GetComponent<BombExplosion>().ExplosionStart();
		Assert.Contains("sound explosion volume 1.00 3D 1.00", Play.Run("show"));
	}
}
