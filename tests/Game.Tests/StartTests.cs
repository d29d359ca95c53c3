/*
 * Checks that a start reads the stored options and profile, falls back to defaults on an
 * unreadable options.xml, and runs the readme's exit script through to a quit request.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartReadsTheStoredOptionsAndProfileAndReachesTheMainMenu() { Isolated.Run(StartReadsStoredFiles); }

	static void StartReadsStoredFiles()
	{
		// Only two fields are set, and the rest keep PlayerOptionsInfo's defaults.
		Play.Write("options.xml", new PlayerOptionsInfo { MouseSensitivity = 7f, KeyHold = KeyCode.LeftShift });
		PlayerStoredInfo profile = new PlayerStoredInfo();
		profile.Special_BossScore = 41;
		Play.Write("progress.xml", profile);

		Play.Start(Play.ToMainMenu);

		Assert.Equal(GameState.MainMenu, CTMain.GameState);
		Assert.Equal(7f, CTMain.PlayerOptions.MouseSensitivity);
		Assert.Equal(KeyCode.LeftShift, CTMain.PlayerOptions.KeyHold);
		Assert.Equal(41, CTMain.PlayerInfo.Special_BossScore);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ACorruptOptionsFileStillStartsWithDefaults() { Isolated.Run(CorruptOptions); }

	static void CorruptOptions()
	{
		// The file is cut off mid-tag, so it cannot be parsed.
		File.WriteAllText(Play.DataFile("options.xml"), "<PlayerOptionsInfo><MouseSens");

		Play.Start(Play.ToMainMenu);

		Assert.Equal(GameState.MainMenu, CTMain.GameState);
		// The expected value comes from a fresh PlayerOptionsInfo, so the check follows whatever
		// the default is.
		Assert.Equal(new PlayerOptionsInfo().MouseSensitivity, CTMain.PlayerOptions.MouseSensitivity);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheReadmeExampleExitsFromTheMainMenu() { Isolated.Run(ExitExample); }

	static void ExitExample()
	{
		// exit.txt sits beside the test assemblies. 2000 frames leave its script room well past
		// the main menu.
		Play.Start(2000, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "exit.txt")));

		Assert.Equal(GameState.Exiting, CTMain.GameState);
		Assert.True(EngineHost.QuitRequested);
	}
}
