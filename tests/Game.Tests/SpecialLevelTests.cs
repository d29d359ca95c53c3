using System.IO;
using UnityEngine;
using Xunit;

public class SpecialLevelTests
{
	[Fact]
	public void TheTrialOpensAnUnlockedSpecialLevelFromTheMenu() { Isolated.Run(OpenFlayPigeons); }

	static void OpenFlayPigeons()
	{
		// Steam holds the achievement that unlocks it; the profile is filled from Steam at start.
		Directory.CreateDirectory(Play.DataFile("steam"));
		File.WriteAllText(Play.DataFile("steam/achievements.txt"), "achievement13\n");
		Play.Start(Play.ToMainMenu);
		AssetStreamer.Instance.Assets = AssetBundle.LoadFromFile(Application.streamingAssetsPath);

		Play.Frames(400, "0 tap KeypadEnter\n60 tap PageDown\n120 tap KeypadEnter");

		Assert.True(GuideLink.IsTrialMode);
		Assert.Equal(GameState.Ingame, CTMain.GameState);
		Assert.Equal("specialPigeons", CTIngame.LevelCurrent.Name);
		Assert.True(CTIngame.LevelCurrent.SpecialLevel);
		Assert.True(CTIngame.LevelCurrent.Ruleset.Special_ScoreEnable);
		Assert.Empty(EngineHost.Exceptions);
	}
}
