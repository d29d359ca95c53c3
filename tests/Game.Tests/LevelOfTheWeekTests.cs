/*
 * Tests the main menu's level of the week against whatever listens on the HTTP_PROXY port. The
 * tests cover three cases: a LevelHost listener, which leads to the entry being offered and the
 * level played to a save; no listener, which leads to no entry; and a listener answering with an
 * HTML sign-in page, which leaves no level and no logged exceptions. Each body runs inside
 * Isolated.Run.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class LevelOfTheWeekTests
{
	[Fact]
	public void TheLevelOfTheWeekFromTheHostIsOfferedAndPlayed() { Isolated.Run(PlayLevelOfTheWeek); }

	static void PlayLevelOfTheWeek()
	{
		// If HTTP_PROXY is unset, the Uri constructor throws on null before any listener starts.
		TcpListener host = LevelHost.Start(new Uri(Environment.GetEnvironmentVariable("HTTP_PROXY")).Port);
		try
		{
			Play.Start(Play.ToMainMenu);
		}
		finally
		{
			// Stopping in finally frees the port even if startup throws; the later assertions only
			// read menu state built during Play.Start.
			host.Stop();
		}
		Assert.Equal("Level of the Week", CTMain.CTMainMenu.MainMenu.MenuEntryList[1].Text);

		Play.Frames(260, "0 tap DownArrow\n20 tap KeypadEnter\n60 move 640 200");

		Assert.Equal(GameState.Ingame, CTMain.GameState);
		Assert.True(CTMainMenu.IsLevelOfTheWeek);
		Assert.Equal("Weekly Lift", CTIngame.LevelCurrent.Name);
		// The level being played must be a separate object from the offered one, not the same
		// instance.
		Assert.NotSame(CTMainMenu.LevelOfTheWeek, CTIngame.LevelCurrent);

		// A short lob from the critter's block into the open elevator.
		Play.Frames(100, Play.Flick(0, 640, 15, 26));
		// The flick has to save exactly one critter within its 100 frames.
		Assert.Equal(1, CTIngame.LevelCurrent.Ruleset.Tracker_CrittersSaved);
		Play.Frames(500);
		Assert.True(CTMain.CTMainMenu.MainMenu.Active);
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

	[Fact]
	public void AHostAnsweringWithASignInPageLeavesNoLevelOfTheWeek() { Isolated.Run(SignInPage); }

	static void SignInPage()
	{
		TcpListener host = new TcpListener(IPAddress.Loopback, new Uri(Environment.GetEnvironmentVariable("HTTP_PROXY")).Port);
		host.Start();
		// This task serves one connection. It reads request lines up to the blank line ending the
		// headers (ReadLine returns null if the stream closes first), then sends a complete 200
		// response.
		Task.Run(() =>
		{
			using (TcpClient client = host.AcceptTcpClient())
			using (NetworkStream stream = client.GetStream())
			{
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				while (!string.IsNullOrEmpty(reader.ReadLine())) { }
				string body = "<html><body>Sign in to use this network</body></html>";
				// The Content-Length of body.Length matches the byte count because the body is
				// ASCII.
				stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body));
			}
		});
		try
		{
			Play.Start(Play.ToMainMenu);
		}
		finally
		{
			host.Stop();
		}

		Assert.Equal(GameState.MainMenu, CTMain.GameState);
		Assert.Null(CTMainMenu.LevelOfTheWeek);
		Assert.Empty(EngineHost.Exceptions);
	}
}
