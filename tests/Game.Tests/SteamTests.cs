/*
 * Drives the game through its menus with scripted keys and clicks, then checks how levels and
 * achievements pass between the game's data folder and the Steam files under the directory an
 * environment variable names. Each test runs inside Isolated.Run and seeds its files before
 * Play.Start, so startup reads them, then asserts both those files and the in-game lists.
 * Play.Frames takes a frame count and a script whose lines are a frame offset, an action and its
 * arguments.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SteamTests
{
	/// <summary>
	/// Paths under the Steam folder; an empty name gives the folder itself, which SteamReadBack
	/// creates before writing into it.
	/// </summary>
	static string SteamFile(string name)
	{
		return Path.Combine(Environment.GetEnvironmentVariable("STEAM_STANDIN_PATH"), name);
	}

	/// <summary>
	/// A bare singleplayer level; only its name matters to these tests.
	/// </summary>
	static Level Room(string name)
	{
		Level level = new Level(RulesetType.Singleplayer);
		level.Name = name;
		return level;
	}

	[Fact]
	public void ALevelSharedFromTheEditorIsListedBackAndItsWorkshopButtonWithdrawsIt() { Isolated.Run(ShareFromEditor); }

	static void ShareFromEditor()
	{
		GuideLink.IsTrialMode = false;
		Play.Write("CustomSP/Shared Room.xml", Room("Shared Room"));
		Play.Start(Play.ToMainMenu);
		// The Level Editor, then the share button on the row of Shared Room.
		Play.Frames(120, "0 tap DownArrow\n4 tap DownArrow\n8 tap DownArrow\n20 tap KeypadEnter");
		Assert.Equal(LevelEditorStatus.LevelSelect, CTLevelEditor.LevelEditorStatus);
		// The share button sits at this point on the first row, which is the only level present.
		Play.Frames(30, "0 move 1056 484\n2 click 1056 484");

		// The shared list holds lowercased names, so "Shared Room" comes back as "shared room",
		// and the first published item gets id 1.
		Assert.Equal(new[] { "shared room" }, SteamMgr.GetSharedLevels());
		Assert.Equal("1", File.ReadAllText(SteamFile("published.txt")).Trim());
		Assert.Equal("Shared Room", File.ReadAllText(SteamFile("workshop/1/title.txt")));
		Assert.Empty(Token.Tokens);
		Assert.Equal(1, CTLevelEditor.iSharedLevels);

		// The Workshop button beside it takes the level off the Workshop again.
		Play.Frames(30, "0 move 944 484\n2 click 944 484");

		// Withdrawing clears every trace: the shared list, the id in published.txt, and the item's
		// workshop folder.
		Assert.Empty(SteamMgr.GetSharedLevels());
		Assert.Equal("", File.ReadAllText(SteamFile("published.txt")).Trim());
		Assert.False(Directory.Exists(SteamFile("workshop/1")));
		Assert.Empty(Token.Tokens);
		Assert.Equal(0, CTLevelEditor.iSharedLevels);
	}

	[Fact]
	public void ASubscribedLevelLandsInSubscribedAndItsDeleteButtonUnsubscribes() { Isolated.Run(Subscribe); }

	static void Subscribe()
	{
		GuideLink.IsTrialMode = false;
		// Item 7 gets a title on the Steam side and a level file, and subscribed.txt lists its id,
		// so startup finds one subscription.
		Directory.CreateDirectory(SteamFile("workshop/7"));
		File.WriteAllText(SteamFile("workshop/7/title.txt"), "Borrowed Room");
		Play.Write("steam/workshop/7/room.xml", Room("Borrowed Room"));
		File.WriteAllText(SteamFile("subscribed.txt"), "7\n");
		Play.Start(Play.ToMainMenu);

		// The copy lands under Subscribed and is named by the item's title, not by room.xml.
		Level landed = Play.Read<Level>("Subscribed/Borrowed Room.xml");
		Assert.Equal("Borrowed Room", landed.Name);
		// Exactly one custom-levels entry carries the workshop flag and the title.
		Assert.Single(CTMain.CTMainMenu.menuCustomLevels.MenuEntryList.FindAll(e => e.WorkshopItem && e.Text == "Borrowed Room"));

		// Singleplayer, the custom levels, then the row's delete button, confirmed.
		Play.Frames(200, "0 tap KeypadEnter\n60 tap PageUp\n120 move 1104 535\n122 click 1104 535\n150 move 448 184\n152 click 448 184");

		// Deleting the row removes the local copy and empties subscribed.txt, so the next start
		// does not bring the level back.
		Assert.False(File.Exists(Play.DataFile("Subscribed/Borrowed Room.xml")));
		Assert.Equal("", File.ReadAllText(SteamFile("subscribed.txt")).Trim());
		Assert.DoesNotContain(CTMain.CTMainMenu.menuCustomLevels.MenuEntryList, e => e.Text == "Borrowed Room");
	}

	[Fact]
	public void ANamedLevelsAchievementEarnedByPlayShowsUnlockedOnTheScreenAndReachesSteam() { Isolated.Run(EarnAchievement); }

	static void EarnAchievement()
	{
		GuideLink.IsTrialMode = false;
		GuideLink.IsDemo = false;
		// Hang Time: its critter saved without ever leaving the screen.
		PlayTests.OpenCampaignLevel(11, 11);
		Assert.Equal("Hang Time", CTIngame.LevelCurrent.Name);
		// The flick is timed so the critter stays on screen, which earns the achievement checked
		// below.
		Play.Frames(500, Play.Flick(0, 640, 25, 75));

		// Go to Menu, back to the main menu, then the achievements.
		PlayTests.GoToMenu(400, "300 tap Escape");
		Play.Frames(60, "0 tap DownArrow\n10 tap KeypadEnter");

		Assert.Equal(GameState.Achievements, CTMain.GameState);
		// In-game index 23 is reported to Steam as achievement24. SteamAchievementReadBack shows
		// the same offset the other way, where achievement14 unlocks index 13.
		Assert.True(CTMain.CTAchieve.IsUnlocked(23));
		// Its floor and wall have no blood on them: blood on every solid is not earned.
		Assert.False(CTMain.CTAchieve.IsUnlocked(13));
		Assert.Contains("achievement24", File.ReadAllLines(SteamFile("achievements.txt")));

		Play.Frames(60, "0 tap Escape");
		Assert.Equal(GameState.MainMenu, CTMain.GameState);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnAchievementOnlySteamHoldsShowsUnlockedAfterAStart() { Isolated.Run(SteamAchievementReadBack); }

	static void SteamAchievementReadBack()
	{
		Directory.CreateDirectory(SteamFile(""));
		// Only Steam holds this achievement and no local progress exists, so an unlock can come
		// only from reading the Steam file at startup.
		File.WriteAllText(SteamFile("achievements.txt"), "achievement14\n");
		Play.Start(Play.ToMainMenu);
		Play.Frames(60, "0 tap DownArrow\n10 tap KeypadEnter");

		Assert.Equal(GameState.Achievements, CTMain.GameState);
		Assert.True(CTMain.CTAchieve.IsUnlocked(13));
		// The neighbouring index stays locked, so the name is matched to one index and does not
		// unlock a range.
		Assert.False(CTMain.CTAchieve.IsUnlocked(12));
	}

	[Fact]
	public void ALevelPublishedBeforeIsListedBackAsSharedOnTheNextStart() { Isolated.Run(PublishedBefore); }

	static void PublishedBefore()
	{
		Play.Write("CustomSP/Old Room.xml", Room("Old Room"));
		// The workshop copy's file name is lowercased, while the editor's file keeps its case. Id
		// 3 in published.txt ties the two together.
		Play.Write("steam/workshop/3/old room.xml", Room("Old Room"));
		File.WriteAllText(SteamFile("workshop/3/title.txt"), "Old Room");
		File.WriteAllText(SteamFile("published.txt"), "3\n");
		Play.Start(Play.ToMainMenu);

		Assert.Equal(new[] { "old room" }, SteamMgr.GetSharedLevels());
		// IsShared takes the entry's index in the editor's list, found here by the displayed name.
		Assert.True(CTLevelEditor.IsShared(CTLevelEditor.menuLevelEditor.MenuEntryList.FindIndex(e => e.Text == "Old Room")));
		Assert.Equal(1, CTLevelEditor.iSharedLevels);
	}
}
