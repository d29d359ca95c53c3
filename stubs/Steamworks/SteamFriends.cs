// Stand-in for the Steam overlay (Steamworks.NET's SteamFriends): it prints the page the overlay would show.
using System;

namespace Steamworks
{
	public static class SteamFriends
	{
		public static void ActivateGameOverlayToWebPage(string pchURL)
		{
			Console.WriteLine("Steam overlay: " + pchURL);
		}
	}
}
