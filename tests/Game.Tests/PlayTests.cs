/*
 * Plays levels through scripted mouse and key input and checks rule trackers, menus and saved
 * progress. Room builds a small level in code, which OpenCustomLevel saves and opens.
 * OpenTrialLevel and OpenCampaignLevel reach built-in levels after assigning AssetStreamer its
 * bundle. Each opener leaves the pointer at (640, 200), where Play.Flick begins, so a flick right
 * after opening takes what the target holds. Click and GoToMenu read a button's Position when the
 * script is built, so they must follow the call that shows the button.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// FormattableString.Invariant prints a fractional Position with a dot whatever the machine's
	/// culture.
	/// </summary>
	static void Click(int frame, MenuButton button, int frames, string then = "")
	{
		Play.Frames(frames, FormattableString.Invariant($"{frame} click {button.Position.x + 10} {Screen.height - button.Position.y - 10}\n") + then);
	}

	/// <summary>
	/// Returns the object so that callers can take its UniqueID in one expression.
	/// </summary>
	static LevelObject Put(Level level, LevelObject o, float x, float y)
	{
		o.Position = new Vector2(x, y);
		// Elevators keep the Origin they were built with. Every other object gets half its
		// bounding size, so the 1280 by 64 floor gets Origin (640, 32).
		if (o.Type != typeof(Elevator))
			o.Origin = o.BoundingRect.size / 2f;
		// IDs follow insertion order from 1. In Room, the floor gets 1, the elevator 2, the
		// critter 3 and the target 4.
		o.UniqueID = level.ListAllObjects.Count + 1;
		level.ListAllObjects.Add(o);
		return o;
	}

	/// <summary>A floor, an open elevator on the right, a critter on the left with the target over it.</summary>
	static Level Room(string name)
	{
		Level level = new Level(RulesetType.Singleplayer) { Name = name };
		// The floor's edge at 688 - 32 = 656 meets the critter's edge at 626 + 30 = 656, so the
		// critter starts on the floor.
		Put(level, new LevelSolidObject(new Rect(0, 0, 1280, 64), 2), 640, 688);
		level.MP_Elevator1 = Put(level, new Elevator(new Rect(0, 0, 132, 164), 19) { Enabled = true }, 1100, 574).UniqueID;
		Put(level, new Critter(new Rect(0, 0, 50, 60), 5), 300, 626);
		level.MP_TargetPlayer1 = Put(level, new Target(new Rect(0, 0, 64, 64), 6), 300, 626).UniqueID;
		return level;
	}

	/// <summary>Singleplayer, PageUp to Custom Levels, Enter on the first row; the pointer waits where Flick starts.</summary>
	static void OpenCustomLevel(Level level)
	{
		GuideLink.IsTrialMode = false;
		Play.Write("CustomSP/" + level.Name + ".xml", level);
		Play.Start(Play.ToMainMenu);
		// Enter at 10 opens Singleplayer and PageUp at 100 opens the custom list. Enter at 200
		// takes the first row, which is this level because it is the only file in the fresh
		// folder.
		Play.Frames(420, "10 tap KeypadEnter\n100 tap PageUp\n200 tap KeypadEnter\n250 move 640 200");
		Assert.Equal(level.Name, CTIngame.LevelCurrent.Name);
	}

	static void OpenTrialLevel()
	{
		Play.Start(Play.ToMainMenu);
		AssetStreamer.Instance.Assets = AssetBundle.LoadFromFile(Application.streamingAssetsPath);
		Play.Frames(320, "10 tap KeypadEnter\n100 tap KeypadEnter\n150 move 640 200");
		Assert.Equal("First Steps", CTIngame.LevelCurrent.Name);
	}

	/// <summary>
	/// Behind the licence check, with the first rows of the campaign beaten: the campaign menu, down to a row and into
	/// its level; the pointer waits where Flick starts.
	/// </summary>
	internal static void OpenCampaignLevel(int beaten, int row)
	{
		PlayerStoredInfo profile = new PlayerStoredInfo();
		// Fills 60 results, setting 1 for the first beaten rows and 0 for the rest.
		profile.PlayerBestResults.AddRange(Enumerable.Range(0, 60).Select(i => i < beaten ? 1 : 0));
		Play.Write("progress.xml", profile);
		Play.Start(Play.ToMainMenu);
		AssetStreamer.Instance.Assets = AssetBundle.LoadFromFile(Application.streamingAssetsPath);
		// DownArrow taps fall at 60 + 3i, so for row 8 they land at 60 to 81. Rows up to 20 keep
		// every tap before the Enter at 120.
		Play.Frames(400, "10 tap KeypadEnter\n" + string.Concat(Enumerable.Range(0, row).Select(i => (60 + 3 * i) + " tap DownArrow\n")) + "120 tap KeypadEnter\n170 move 640 200");
	}

	/// <summary>Clicks low on Go to Menu, clear of Next Level just above it.</summary>
	internal static void GoToMenu(int frames, string then = "")
	{
		MenuButton menu = CTMain.CTIngame.btnMenu;
		Play.Frames(frames, FormattableString.Invariant($"0 click {menu.Position.x + 10} {Screen.height - menu.Position.y - 50}\n") + then);
	}

	[Fact]
	public void ACustomLevelIsPlayedToItsEndAndTheGameReturnsToTheMenu() { Isolated.Run(CustomLevelToItsEnd); }

	static void CustomLevelToItsEnd()
	{
		OpenCustomLevel(Room("Lob"));

		// The flick reaches (890, 950) on its tenth step, then returns the pointer to (890, 200).
		Play.Frames(200, Play.Flick(0, 640, 25, 75));
		Ruleset rules = CTIngame.LevelCurrent.Ruleset;
		Assert.Equal(1, rules.Tracker_CrittersSaved);

		Play.Frames(600);
		Assert.True(rules.Tracker_ElevatorDeparted);
		Assert.Equal(GameState.MainMenu, CTMain.GameState);
		Assert.True(CTMain.CTMainMenu.menuCustomLevels.Active);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ACritterFallingOnSpikesDiesAndTheLevelFailsWithoutCountingAKill() { Isolated.Run(CritterOnSpikes); }

	static void CritterOnSpikes()
	{
		Level level = Room("Spiked");
		// Index 2 is the critter, which Room adds after the floor and the elevator. Raising it to
		// 450 leaves it above the spikes.
		level.ListAllObjects[2].Position = new Vector2(300, 450);
		// The spikes span 640 ± 16, so their far edge at 656 rests on the floor's edge.
		Put(level, new Spikes(new Rect(0, 0, 128, 32), 7), 300, 640);
		OpenCustomLevel(level);

		Play.Frames(60);
		Assert.True(((Critter)CTIngame.LevelCurrent.ListAllObjects.First(o => o.Type == typeof(Critter))).Dead);
		Assert.Equal(0, CTIngame.LevelCurrent.Ruleset.Tracker_CrittersSaved);
		Assert.True(CTMain.CTIngame.msgEverythingDied.Visible);
		Assert.True(CTMain.CTIngame.btnRestart.Visible);
		// Custom levels leave the player's statistics alone.
		Assert.Equal(0, CTMain.PlayerInfo.Ac_TotalKills);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ABrokenCustomLevelFileShowsTheFileNotFoundBox() { Isolated.Run(BrokenCustomLevel); }

	static void BrokenCustomLevel()
	{
		GuideLink.IsTrialMode = false;
		System.IO.Directory.CreateDirectory(Play.DataFile("CustomSP"));
		System.IO.File.WriteAllText(Play.DataFile("CustomSP/Broken.xml"), "<Level><Name>Bro");
		Play.Start(Play.ToMainMenu);
		Play.Frames(420, "10 tap KeypadEnter\n100 tap PageUp\n200 tap KeypadEnter");

		Assert.Same(StorageHandler.mboxFileNotFound, CTHUD.CurrentMessageBox);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ATrialLevelPlayedToItsEndSavesTheBestResultWhichTheNextStartReadsBack()
	{
		// The inner Run executes first as an argument and returns its folder, so ProgressReadBack
		// starts fresh on the files the trial run saved.
		Isolated.Run(ProgressReadBack, Isolated.Run(TrialLevelSavesProgress));
	}

	static void ProgressReadBack()
	{
		Play.Start(Play.ToMainMenu);
		Assert.Equal(1, CTMain.PlayerBestResults[0]);
		Assert.Equal(1, CTMain.PlayerCrittersSaved);
	}

	static void TrialLevelSavesProgress()
	{
		OpenTrialLevel();

		Play.Frames(500, Play.Flick(0, 640, 25, 75));
		Assert.True(CTMain.CTIngame.btnNext.Visible);
		Click(0, CTMain.CTIngame.btnNext, 400);

		Assert.Equal("Second Helping", CTIngame.LevelCurrent.Name);
		// The best result is on disk by the time the next level has loaded.
		Assert.Equal(1, Play.Read<PlayerStoredInfo>("progress.xml").PlayerBestResults[0]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RestartFromThePauseMenuLoadsTheLevelAgain() { Isolated.Run(RestartFromPause); }

	static void RestartFromPause()
	{
		OpenTrialLevel();
		Level before = CTIngame.LevelCurrent;
		// Escape at 30 comes after the flick's release at 14 and its last move at 16.
		Play.Frames(40, Play.Flick(0, 640, 25, 75) + "30 tap Escape");
		Assert.True(CTMain.CTIngame.mboxPause.Visible);

		Click(0, CTHUD.RestartButton, 300);
		// NotSame shows a new Level object was built, and the critter is back at its start.
		Assert.NotSame(before, CTIngame.LevelCurrent);
		Assert.Equal("First Steps", CTIngame.LevelCurrent.Name);
		Assert.Equal(GameState.Ingame, CTMain.GameState);
		Assert.Equal(new Vector2(300, 626), CTIngame.LevelCurrent.ListAllObjects.First(o => o.Type == typeof(Critter)).Position);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void QuitFromThePauseMenuReturnsToTheTrialMenu() { Isolated.Run(QuitFromPause); }

	static void QuitFromPause()
	{
		OpenTrialLevel();
		Play.Frames(10, "0 tap Escape");
		Click(0, CTHUD.QuitButton, 300);

		Assert.Equal(GameState.MainMenu, CTMain.GameState);
		Assert.True(CTMain.CTMainMenu.SPTrialMenu.Active);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AStagesLastLevelOpensInTheSameSessionOnceTheRestOfItsStageIsBeaten() { Isolated.Run(StageEndOpens); }

	static void StageEndOpens()
	{
		GuideLink.IsTrialMode = false;
		OpenCampaignLevel(8, 8);
		Assert.Equal("Nine Lives", CTIngame.LevelCurrent.Name);
		// Row 9 stays disabled while row 8, the level just opened, is unbeaten.
		Assert.False(CTMain.CTMainMenu.SPCampaignMenu.MenuEntryList[9].Enabled);

		// Beaten, then Next Level into the stage's last level, beaten too, and back to the menu.
		Play.Frames(500, Play.Flick(0, 640, 25, 75));
		// The added move returns the pointer to the flick start for the next level.
		Click(0, CTMain.CTIngame.btnNext, 400, "2 move 640 200");
		Assert.Equal("Perfect Ten", CTIngame.LevelCurrent.Name);
		Play.Frames(500, Play.Flick(0, 640, 25, 75));
		GoToMenu(300);

		Assert.True(CTMain.CTMainMenu.SPCampaignMenu.Active);
		// Beating rows 8 and 9 in one session enables row 9 in the menu without a restart.
		Assert.True(CTMain.CTMainMenu.SPCampaignMenu.MenuEntryList[9].Enabled);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ABossesSawChopsACritterItMeets() { Isolated.Run(BossSawChops); }

	static void BossSawChops()
	{
		GuideLink.IsTrialMode = false;
		OpenCampaignLevel(19, 19);
		Assert.Equal("Fighty Fighty Boss Pwns", CTIngame.LevelCurrent.Name);
		LevelObject saw = CTIngame.LevelCurrent.ListAllObjects.First(o => o.Type == typeof(Buzzsaw));
		Critter critter = (Critter)CTIngame.LevelCurrent.ListAllObjects.First(o => o.Type == typeof(Critter));

		// Placing the critter at the saw's position sets up the contact directly. The asserts
		// expect ten frames to be enough.
		critter.Position = saw.Position;
		Play.Frames(10);
		Assert.True(critter.Dead);
		Assert.True(((Buzzsaw)saw).Bloodied);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheLastCampaignLevelRollsTheCreditsThenTheMainMenu() { Isolated.Run(CreditsAfterLastLevel); }

	static void CreditsAfterLastLevel()
	{
		GuideLink.IsTrialMode = false;
		PlayerStoredInfo profile = new PlayerStoredInfo();
		profile.PlayerBestResults.AddRange(Enumerable.Repeat(3, 60));
		Play.Write("progress.xml", profile);
		Play.Start(Play.ToMainMenu);
		AssetStreamer.Instance.Assets = AssetBundle.LoadFromFile(Application.streamingAssetsPath);
		Play.Frames(320, "10 tap KeypadEnter\n100 tap UpArrow\n120 tap KeypadEnter\n150 move 640 200");
		Assert.Equal("The F$@! Stops Here", CTIngame.LevelCurrent.Name);

		Play.Frames(800, Play.Flick(0, 640, 25, 75));
		// After the last level the state is Credits rather than MainMenu, and the Escape that
		// follows leaves the credits.
		Assert.Equal(GameState.Credits, CTMain.GameState);
		Play.Frames(200, "0 tap Escape");
		Assert.Equal(GameState.MainMenu, CTMain.GameState);
		Assert.Empty(EngineHost.Exceptions);
	}
}
