/*
 * The first screen of a new game: the training prompt with its controls hidden, the same texts in
 * Russian when LANG says so, and the FPS label.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void NewGameAsksForTraining()
	{
		Play.Start("wait 1");
		string shown = Play.Run("show");
		Assert.Contains("TutorialText: \"Do you want to start training?", shown);
		Assert.Contains("YesButton: \"Yes\"", shown);
		Assert.Contains("NoButton: \"No\"", shown);
		// Until the prompt is answered the pads, the aim and weapon buttons and the wave bar stay
		// hidden.
		foreach (string hidden in new[] { "MovePad", "ViewPad", "ShootModeButton", "ChangeWeaponButton", "WaveBar" })
			Assert.DoesNotContain("shown " + hidden, shown);
	}
}

public class LanguageAndFpsTests
{
	[Fact]
	public void ARussianSystemGetsRussianTexts()
	{
		string lang = System.Environment.GetEnvironmentVariable("LANG");
		System.Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
		// LANG is changed only around Play.Start and restored in finally, yet the texts stay
		// Russian, so the language is taken while the game starts.
		try { Play.Start("wait 1"); }
		finally { System.Environment.SetEnvironmentVariable("LANG", lang); }
		string shown = Play.Run("show");
		Assert.Contains("TutorialText: \"Хочешь пройти обучение?", shown);
		Assert.Contains("YesButton: \"Да\"", shown);
		Assert.Contains("NoButton: \"Нет\"", shown);
		shown = Play.Run("call uiController TutorialNo", "wait 0.1", "show");
		Assert.Contains("Label in MovePad: \"Движение\"", shown);
		Assert.Contains("Label in ViewPad: \"Обзор\"", shown);
		Assert.Contains("WaveText: \"Волна 1: 3/3\"", shown);
		Assert.Contains("PointsText: \"очки: 0\"", shown);
	}

	[Fact]
	public void TheFpsLabelShowsTheFrameRateWhileShowFpsIsOn()
	{
		Play.InPlay("wait 1");
		// Frames stepped by the host show 30 on the label; with showFPS off the gui line is gone
		// by the next frame.
		Assert.Contains("gui: FPS :30", Play.Run("show"));
		Play.Find<Fps>("FPS").showFPS = false;
		Assert.DoesNotContain("gui:", Play.Run("wait 0.1", "show"));
	}
}
