/*
 * The training run and the machine-gun offer and pause that go with it. Steps are driven by button
 * calls, looks and by moving objects straight into place with move, and the tutorial line is read
 * through Text.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// Takes the rest of the line after the label; 15 is the 14 characters of "TutorialText: " plus
	/// the opening quote. Without the label IndexOf gives -1 and reading starts at index 14 of the
	/// whole output.
	/// </summary>
	static string Text(string shown) => shown.Substring(shown.IndexOf("TutorialText: ") + 15).Split('\n')[0];

	[Fact]
	public void TheTenStepsLeadIntoPlay()
	{
		Play.Start("wait 1", "call uiController TutorialYes", "wait 0.1");
		Assert.StartsWith("Welcome to", Text(Play.Run("show")));
		// Training starts the player at 50 health, so the aid kit picked up later shows as a rise
		// to 100.
		Assert.Equal(50, linksFromObjects.HealthScrS.health);
		Assert.StartsWith("Use the right touchpad", Text(Play.Run("call uiController TutorialTextClick", "wait 0.1", "show")));
		Assert.StartsWith("Switch to the aiming mode", Text(Play.Run("look 30 0", "wait 3.2", "show")));
		Assert.StartsWith("Kill the zombie!", Text(Play.Run("call uiController ShootModeButton", "wait 0.5", "show")));
		// The first zombie is moved into the crosshair; 0.6 s later it is dead and the text moves
		// on.
		Assert.StartsWith("Good!", Text(Play.Run("move FirstTutorialZombie 22.8 10.05 64.2", "wait 0.6", "show")));
		// Each pickup is moved to (20, 10.4, 58) in turn, 0.2 s apart, and is taken there: aid
		// kit, ammo clip, then the gun.
		Play.Run("move AidKit(Clone) 20 10.4 58", "wait 0.2", "move AmmoClipGun(Clone) 20 10.4 58", "wait 0.2");
		Assert.Equal(100, linksFromObjects.HealthScrS.health);
		string shown = Play.Run("move GunStatic(Clone) 20 10.4 58", "wait 0.2", "show");
		Assert.StartsWith("Careful!", Text(shown));
		Assert.Contains("SecondTutorialZombie", shown);
		Assert.StartsWith("Switch to the machine gun", Text(Play.Run("wait 1.2", "show")));
		// By the gun step the character has been turned to a yaw between 310 and 315 degrees.
		Assert.InRange(linksFromObjects.CharacterTrS.eulerAngles.y, 310f, 315f);
		Assert.StartsWith("Kill the zombie from a gun!", Text(Play.Run("call uiController ChangeWeaponButton", "wait 1", "show")));
		// The second zombie is set back on the same point after 0.3 s so that the gun's later
		// shots still meet it.
		Play.Run("call uiController ShootModeButton", "wait 0.5", "move SecondTutorialZombie 16.77 10.4 61.59", "wait 0.3", "move SecondTutorialZombie 16.77 10.4 61.59", "wait 0.5");
		shown = Play.Run("show");
		Assert.StartsWith("Great!", Text(shown));
		// The tutorial's gun is taken back when training ends: NotAvailable, one available weapon,
		// and play opens wave 1 with the change button hidden.
		Assert.Equal(weaponStatus.NotAvailable, Play.Weapon(weaponType.Gun).status);
		Assert.Equal(1, linksFromObjects.shootScrS.countAvailableWeapons);
		shown = Play.Run("call uiController TutorialTextClick", "wait 0.1", "show");
		Assert.Contains("WaveText: \"Wave 1: 3/3\"", shown);
		Assert.False(linksFromObjects.isTutorial);
		Assert.DoesNotContain("shown ChangeWeaponButton", shown);
	}

	[Fact]
	public void WithAnAdLoadedTheGunIsOfferedAndGrantedForTheVideo()
	{
		Play.Start("wait 1", "ad loaded", "call uiController TutorialNo", "wait 0.5");
		string shown = Play.Run("show");
		Assert.Contains("Do you want to get a machine gun for ads?", shown);
		// The offer stops time until it is answered; accepting grants the gun at 30/30 while the
		// video is still up, and closing it restarts time and wave 1.
		Assert.Equal(0f, Time.timeScale);
		shown = Play.Run("call uiController TutorialYes", "show");
		Assert.Contains("ad: rewarded video on screen", shown);
		Assert.Equal((30, 30, weaponStatus.Ready), (Play.Weapon(weaponType.Gun).ammoCurrent, Play.Weapon(weaponType.Gun).ammoTotal, Play.Weapon(weaponType.Gun).status));
		shown = Play.Run("ad close", "wait 0.1", "show");
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("WaveText: \"Wave 1: 3/3\"", shown);
		Assert.Contains("shown ChangeWeaponButton", shown);
	}

	[Fact]
	public void DecliningTheGunResumesWithoutIt()
	{
		Play.Start("wait 1", "ad loaded", "call uiController TutorialNo", "wait 0.5", "call uiController TutorialNo", "wait 0.1");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(weaponStatus.NotAvailable, Play.Weapon(weaponType.Gun).status);
		Assert.Equal(1, Enemy.enemyCurrentNumWave);
	}

	[Fact]
	public void WithNoAdPlayStartsAtOnceAndAnalyticsHearsOfIt()
	{
		Play.InPlay();
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("Ads: Don't show on gun event", UserAnalytics.Messages);
		Assert.Equal(1, Enemy.enemyCurrentNumWave);
	}

	[Fact]
	public void AnAutoReloadInPlayOffersTheGunOnceWhenAnAdIsLoaded()
	{
		Play.InPlay("call uiController ShootModeButton", "wait 0.5");
		// A short burst, then aim mode is left; with an ad loaded, the automatic reload 5 s later
		// brings up the gun offer and stops time.
		Play.ShootFor("wait 0.1", "call uiController ShootModeButton");
		Play.Run("ad loaded", "wait 5.5");
		Assert.Contains("Do you want to get a machine gun for ads?", Play.Run("show"));
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void PauseStopsTimeBlursAndHidesTheControlsThenRestoresThem()
	{
		Play.InPlay("call uiController PauseButton", "wait 0.5");
		string shown = Play.Run("show");
		Assert.Equal(0f, Time.timeScale);
		// Pause blurs the view and hides the controls; unpausing turns both effects off and shows
		// the controls again.
		Assert.Contains("blur 2.00, overlay 0.50", shown);
		Assert.Contains("PauseText: \"Pause\"", shown);
		Assert.DoesNotContain("shown MovePad", shown);
		Assert.DoesNotContain("shown ShootModeButton", shown);
		shown = Play.Run("call uiController PauseButton", "wait 0.5", "show");
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("blur off, overlay off", shown);
		Assert.Contains("shown MovePad", shown);
		Assert.Contains("shown ShootModeButton", shown);
	}

	[Fact]
	public void PauseDuringTheTutorialRestoresOnlyTheStepsButtons()
	{
		// Pause at the touchpad step: after unpausing only that step's ViewPad returns, not
		// MovePad or the aim button.
		Play.Start("wait 1", "call uiController TutorialYes", "call uiController TutorialTextClick", "wait 0.1",
			"call uiController PauseButton", "wait 0.5", "call uiController PauseButton", "wait 0.5");
		string shown = Play.Run("show");
		Assert.Contains("shown ViewPad", shown);
		Assert.DoesNotContain("shown MovePad", shown);
		Assert.DoesNotContain("shown ShootModeButton", shown);
		Assert.Contains("Use the right touchpad", shown);
	}
}
