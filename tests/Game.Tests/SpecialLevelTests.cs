using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpecialLevelTests
{
	/// <summary>
	/// Steam holds the achievement that unlocks the special level at the row (the profile is filled from Steam at start);
	/// opens it from Singleplayer and PageDown; the pointer waits where a flick starts.
	/// </summary>
	static void OpenSpecialLevel(int row)
	{
		Directory.CreateDirectory(Play.DataFile("steam"));
		File.WriteAllText(Play.DataFile("steam/achievements.txt"), "achievement" + (13 + row) + "\n");
		Play.Start(Play.ToMainMenu);
		AssetStreamer.Instance.Assets = AssetBundle.LoadFromFile(Application.streamingAssetsPath);
		string down = string.Concat(Enumerable.Range(0, row).Select(i => (120 + 20 * i) + " tap DownArrow\n"));
		Play.Frames(440 + 20 * row, "0 tap KeypadEnter\n60 tap PageDown\n" + down + (160 + 20 * row) + " tap KeypadEnter\n" + (200 + 20 * row) + " move 640 200");
		Assert.True(CTIngame.LevelCurrent.SpecialLevel);
	}

	[Fact]
	public void FlayPigeonsShowsItsLightsClosingInOnTheTarget() { Isolated.Run(FlayPigeons); }

	static void FlayPigeons()
	{
		OpenSpecialLevel(0);
		Assert.Equal("specialPigeons", CTIngame.LevelCurrent.Name);

		// The lights have met over the first target and hid; by now they close in on the next one.
		Play.Frames(460);
		LevelObject[] lights = CTIngame.LevelCurrent.ListAllObjects.Where(lo => lo.Type == typeof(ButtonLight) && lo.ColorIndex % 2 == 1).ToArray();
		Assert.Equal(3, lights.Length);
		Assert.All(lights, light => Assert.True(light.Visible && light.Scale > 0f));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheTrialPlaysAnUnlockedSpecialLevelAndKeepsItsTime() { Isolated.Run(PaintThemRed); }

	static void PaintThemRed()
	{
		OpenSpecialLevel(1);
		Assert.True(GuideLink.IsTrialMode);
		Assert.Equal("specialSaws", CTIngame.LevelCurrent.Name);

		// One critter into each saw; the first death starts the clock and drops in the next critter.
		Play.Frames(400, Play.Flick(0, 640, 25, 75) + Play.Flick(150, 890, -25, 75));
		Ruleset rules = CTIngame.LevelCurrent.Ruleset;
		Assert.True(CTMain.CTIngame.msgSpecialComplete.Visible);
		Assert.True(rules.Special_TimerSeconds >= 1);
		Assert.Equal(rules.Special_strSeconds + ":" + rules.Special_strTenths, Play.Read<PlayerStoredInfo>("progress.xml").SpecialScores[1]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ASlowerRunInTheSameSecondKeepsTheBestTime() { Isolated.Run(PaintThemRedSlower, Isolated.Run(PaintThemRed)); }

	static void PaintThemRedSlower()
	{
		PlayerStoredInfo best = Play.Read<PlayerStoredInfo>("progress.xml");
		OpenSpecialLevel(1);

		// The second critter goes in 6 frames later than in the first run.
		Play.Frames(400, Play.Flick(0, 640, 25, 75) + Play.Flick(156, 890, -25, 75));
		Assert.Equal(best.Special_SawsSeconds, CTIngame.LevelCurrent.Ruleset.Special_TimerSeconds);
		Assert.Equal("Not bad, but also not your best.", CTMain.CTIngame.msgSpecialComplete.Text);
		Assert.Equal(best.SpecialScores[1], Play.Read<PlayerStoredInfo>("progress.xml").SpecialScores[1]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AClickOverNothingFiresTheHeldPowerupTheWayTheTargetAims() { Isolated.Run(FireTheLaser); }

	static void FireTheLaser()
	{
		GuideLink.IsTrialMode = false;
		OpenSpecialLevel(3);
		Assert.Equal("specialLaser", CTIngame.LevelCurrent.Name);

		// The target faces the two floating critters, so the beam crosses both; the level ends once it fades.
		Play.Frames(450, "0 tap Mouse0");
		Assert.Equal(2, CTIngame.LevelCurrent.Ruleset.Special_Score);
		Assert.True(CTMain.CTIngame.msgSpecialComplete.Visible);
		Assert.Equal("2", CTMain.PlayerInfo.SpecialScores[3]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AFirstRecordInALevelEndedByADeathReadsAsANewBestAndIsKept() { Isolated.Run(RainOfTerror); }

	static void RainOfTerror()
	{
		GuideLink.IsTrialMode = false;
		OpenSpecialLevel(4);
		Assert.Equal("specialArena", CTIngame.LevelCurrent.Name);

		// The critter is thrown off the side of the level before the first saw falls; its fall ends the run.
		Play.Frames(200, Play.Flick(60, 640, 60, 20));
		Ruleset rules = CTIngame.LevelCurrent.Ruleset;
		Assert.Equal("Woooo, a new personal best!", CTMain.CTIngame.msgSpecialComplete.Text);
		Assert.Equal(rules.Special_strMinutes + ":" + rules.Special_strSeconds, Play.Read<PlayerStoredInfo>("progress.xml").SpecialScores[4]);
		Assert.Empty(EngineHost.Exceptions);
	}
}
