using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void FirstBootWritesSystemSaveAndTheNextLoadsIt()
	{
		var run = new GameRun().Boot("Title", frames: 30);
		string file = Path.Combine(run.DataDir, "Saves", "SystemData.save");
		Assert.True(File.Exists(file), run.Tail());
		Assert.Contains("game start", run.Log);
		// Defaults: 1920x1080 full screen, quality High (Unity level 2).
		Assert.Equal(1920, Screen.width);
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		var bytes = File.ReadAllBytes(file);

		new GameRun(run.DataDir).Boot("Title", frames: 30);
		Assert.Equal(bytes, File.ReadAllBytes(file));
	}
}
