using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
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
	public void TheBlogLinkAndTheWorkshopItemOpenTheirPages() { Isolated.Run(LinkAndWorkshop); }

	static void LinkAndWorkshop()
	{
		Play.Start(Play.ToMainMenu);
		string output = Output(() => Play.Frames(30, "0 move 1198 149\n2 click 1198 149\n10 tap DownArrow\n14 tap DownArrow\n20 tap KeypadEnter"));

		Assert.Contains("OpenURL: http://www.studio.example", output);
		Assert.Contains("Steam overlay: http://steamcommunity.com/app/", output);
		Assert.Equal(GameState.MainMenu, CTMain.GameState);
	}

	[Fact]
	public void TheDevConsoleRunsATypedCommand() { Isolated.Run(DevConsole); }

	static void DevConsole()
	{
		Play.Start(Play.ToMainMenu);
		Play.Frames(150, "0 tap DownArrow\n10 tap KeypadEnter\n100 press A\n100 press L\n102 release A\n102 release L\n110 tap BackQuote\n120 type tsa\n130 tap KeypadEnter");

		Assert.Equal(GameState.Achievements, CTMain.GameState);
		Assert.True(CTHUD.ShowTitleSafeArea);
		Assert.Null(CTHUD.CurrentMessageBox);
	}
}
