using System;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class LevelOfTheWeekTests
{
	[Fact]
	public void TheLevelOfTheWeekFromTheHostIsOfferedAndPlayed() { Isolated.Run(PlayLevelOfTheWeek); }

	static void PlayLevelOfTheWeek()
	{
		TcpListener host = LevelHost.Start(new Uri(Environment.GetEnvironmentVariable("HTTP_PROXY")).Port);
		try
		{
			Play.Start(Play.ToMainMenu);
		}
		finally
		{
			host.Stop();
		}
		Assert.Equal("Level of the Week", CTMain.CTMainMenu.MainMenu.MenuEntryList[1].Text);

		Play.Frames(200, "0 tap DownArrow\n20 tap KeypadEnter");

		Assert.Equal(GameState.Ingame, CTMain.GameState);
		Assert.True(CTMainMenu.IsLevelOfTheWeek);
		Assert.Equal("Weekly Lift", CTIngame.LevelCurrent.Name);
		Assert.NotSame(CTMainMenu.LevelOfTheWeek, CTIngame.LevelCurrent);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WithNoLevelHostTheMainMenuHasNoLevelOfTheWeek() { Isolated.Run(NoHost); }

	static void NoHost()
	{
		Play.Start(Play.ToMainMenu);

		Assert.Equal(GameState.MainMenu, CTMain.GameState);
		Assert.Null(CTMainMenu.LevelOfTheWeek);
		Assert.DoesNotContain(CTMain.CTMainMenu.MainMenu.MenuEntryList, e => e.Text == "Level of the Week");
	}
}
