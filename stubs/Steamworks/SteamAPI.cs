// Stand-in for the Steam client behind Steamworks.NET's SteamAPI: start-up and the pump that hands each
// asynchronous call's answer to its CallResult. Nothing here talks to Steam. The client's state is kept in
// files under one folder, named by the environment variable STEAM_STANDIN_PATH, by default ~/.steam-standin.
using System;
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool Init()
		{
			Directory.CreateDirectory(StandIn.Root);
			SteamUserStats.Load();
			return true;
		}

		public static void RunCallbacks()
		{
			while (StandIn.Completed.Count > 0)
			{
				KeyValuePair<ulong, object> call = StandIn.Completed.Dequeue();
				if (StandIn.Waiting.Remove(call.Key, out Action<object> run))
					run(call.Value);
			}
		}

		public static void Shutdown()
		{
			StandIn.Completed.Clear();
			StandIn.Waiting.Clear();
		}
	}

	internal static class StandIn
	{
		internal static readonly Queue<KeyValuePair<ulong, object>> Completed = new Queue<KeyValuePair<ulong, object>>();
		internal static readonly Dictionary<ulong, Action<object>> Waiting = new Dictionary<ulong, Action<object>>();
		static ulong lastCall;

		internal static string Root
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("STEAM_STANDIN_PATH");
				return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".steam-standin") : path;
			}
		}

		/// <summary>Queues the answer of an asynchronous call; the next RunCallbacks hands it over.</summary>
		internal static SteamAPICall_t Complete(object result)
		{
			Completed.Enqueue(new KeyValuePair<ulong, object>(++lastCall, result));
			return new SteamAPICall_t(lastCall);
		}
	}
}
