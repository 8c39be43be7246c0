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
		foreach (string hidden in new[] { "MovePad", "ViewPad", "ShootModeButton", "ChangeWeaponButton", "WaveBar" })
			Assert.DoesNotContain("shown " + hidden, shown);
	}
}
