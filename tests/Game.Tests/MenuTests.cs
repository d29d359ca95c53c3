/*
 * Checks main menu links, stray keys, the developer console and the Options screen through
 * scripted input. Output captures console text so a test can count and order the link lines. The
 * options test runs two isolated starts on one data folder. The first changes settings and leaves
 * the screen, and the second, with fresh statics, must read them back from options.xml and
 * progress.xml.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Swaps Console.Out for a StringWriter while run executes, and restores the old writer in
	/// finally, so an assertion failing inside run still leaves the console as it was.
	/// </summary>
	static string Output(Action run)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			run();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	[Fact]
	public void TheBlogLinkTheWorkshopItemAndBuyOpenTheirPages() { Isolated.Run(LinkAndWorkshop); }

	static void LinkAndWorkshop()
	{
		Play.Start(Play.ToMainMenu);
		// Blog, then Steam Workshop, then Buy the Game.
		string output = Output(() => Play.Frames(60, "0 move 1198 149\n2 click 1198 149\n10 tap DownArrow\n14 tap DownArrow\n20 tap KeypadEnter\n"
			+ "30 tap DownArrow\n34 tap DownArrow\n38 tap DownArrow\n45 tap KeypadEnter"));

		// Split gives one more piece than there are matches, so subtracting one counts the OpenURL
		// lines. The count is two, one for the blog and one for Buy the Game.
		Assert.Equal(2, output.Split("OpenURL: http://www.studio.example").Length - 1);
		Assert.Contains("Steam overlay: http://steamcommunity.com/app/", output);
		// The overlay line comes before the last OpenURL, matching Workshop before Buy.
		Assert.True(output.IndexOf("Steam overlay") < output.LastIndexOf("OpenURL"));
		Assert.Equal(GameState.MainMenu, CTMain.GameState);
	}

	[Fact]
	public void PageDownOnTheMainMenuLeavesTheLevelListsShut() { Isolated.Run(PageDownOnTheMainMenu); }

	static void PageDownOnTheMainMenu()
	{
		Play.Start(Play.ToMainMenu);
		Play.Frames(100, "0 tap PageDown");

		Assert.True(CTMain.CTMainMenu.MainMenu.Active);
		Assert.False(CTMain.CTMainMenu.menuSpecialLevels.Active);
		Assert.False(CTMain.CTMainMenu.SPCampaignMenu.Active);
	}

	[Fact]
	public void TheDevConsoleRunsATypedCommand() { Isolated.Run(DevConsole); }

	static void DevConsole()
	{
		Play.Start(Play.ToMainMenu);
		// A and L are held together for two frames before BackQuote and the typed "tsa". The
		// asserts expect this to turn on the title-safe overlay while Achievements, reached by
		// Down and Enter, stays open.
		Play.Frames(150, "0 tap DownArrow\n10 tap KeypadEnter\n100 press A\n100 press L\n102 release A\n102 release L\n110 tap BackQuote\n120 type tsa\n130 tap KeypadEnter");

		Assert.Equal(GameState.Achievements, CTMain.GameState);
		Assert.True(CTHUD.ShowTitleSafeArea);
		Assert.Null(CTHUD.CurrentMessageBox);
	}

	/// <summary>
	/// Four DownArrow taps, four frames apart, move from Singleplayer to Options before Enter.
	/// </summary>
	const string ToOptions = "0 tap DownArrow\n4 tap DownArrow\n8 tap DownArrow\n12 tap DownArrow\n20 tap KeypadEnter\n";

	[Fact]
	public void OptionsChangedOnTheScreenAreSavedOnEscapeAndReadBackOnTheNextStart()
	{
		// Run returns the folder it used. Handing that folder to the second Run lets the next
		// start find the saved files, as a restart would.
		string data = Isolated.Run(ChangeOptions);
		Isolated.Run(ReadOptionsBack, data);
	}

	static void ChangeOptions()
	{
		Play.Start(Play.ToMainMenu);
		// Sound FX to its lowest, mouse sensitivity to its highest, profanity to "Salty.", then the window to full screen.
		Play.Frames(120, ToOptions);
		Play.Frames(60, "0 move 985 319\n2 click 985 319\n6 move 1175 351\n8 click 1175 351\n12 move 838 226\n14 click 838 226\n18 move 838 154\n20 click 838 154\n"
			+ "24 move 1000 417\n26 click 1000 417\n30 move 1000 393\n32 click 1000 393\n40 tap Escape");

		Assert.Equal(GameState.MainMenu, CTMain.GameState);
		Assert.Equal(0m, AudioManager.VolumeSound);
		Assert.Contains(AudioManager.vocAboutToDie_Salty[0], AudioManager.VocList_AboutToDie);
		// Sensitivity is read from options.xml but the sound volume from progress.xml, since the
		// two settings live in separate files.
		Assert.Equal(8f, Play.Read<PlayerOptionsInfo>("options.xml").MouseSensitivity);
		Assert.Equal(0, Play.Read<PlayerStoredInfo>("progress.xml").VolumeSoundFX);
	}

	static void ReadOptionsBack()
	{
		Play.Start(Play.ToMainMenu);

		Assert.Equal(8f, CTMain.PlayerOptions.MouseSensitivity);
		Assert.True(CTMain.PlayerOptions.FullScreen);
		Assert.Equal(0, CTMain.PlayerInfo.VolumeSoundFX);
		// Profanity 2 together with the Salty voice list is how the "Salty." choice reads back.
		Assert.Equal(2, CTMain.PlayerInfo.Profanity);
		Assert.Contains(AudioManager.vocAboutToDie_Salty[0], AudioManager.VocList_AboutToDie);
	}

	[Fact]
	public void AKeyReboundToAnotherActionsKeySwapsTheTwoAndIsSaved() { Isolated.Run(RebindKey); }

	static void RebindKey()
	{
		Play.Start(Play.ToMainMenu);
		Play.Frames(120, ToOptions);
		// Remap, then the Move Left slot; Escape only cancels the wait for a key.
		Play.Frames(180, "0 move 1088 148\n2 click 1088 148\n100 move 1056 540\n102 click 1056 540\n110 tap Escape");
		// decoyMenu is still active, which shows that Escape backed out of the key wait without
		// leaving the remap screen.
		Assert.True(CTMain.CTOptions.decoyMenu.Active);
		Assert.Equal("A", CTOptionsPC.cmdKeys[0].Text);

		// The slot again, then D, which Move Right holds.
		Play.Frames(80, "0 click 1056 540\n10 tap D\n30 tap Escape");

		PlayerOptionsInfo saved = Play.Read<PlayerOptionsInfo>("options.xml");
		// D was Move Right's key, so the two actions trade keys instead of sharing D.
		Assert.Equal(KeyCode.D, saved.KeyLeft);
		Assert.Equal(KeyCode.A, saved.KeyRight);
		Assert.Equal(GameState.Options, CTMain.GameState);
	}
}
