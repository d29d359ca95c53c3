// Stand-in for Steamworks.NET's SteamUtils: the running game's app id, which the Steam client hands a game it
// starts in the environment variable SteamAppId (0, the invalid id, when it is not set).
using System;

namespace Steamworks
{
	public static class SteamUtils
	{
		public static AppId_t GetAppID()
		{
			uint id;
			uint.TryParse(Environment.GetEnvironmentVariable("SteamAppId"), out id);
			return new AppId_t(id);
		}
	}
}
