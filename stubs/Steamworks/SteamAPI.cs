// Stand-in for the Steam client behind Steamworks.NET's SteamAPI: start-up and the pump that hands each
// asynchronous call's answer to its CallResult, and each posted answer to its Callback listeners. Nothing here talks
// to Steam. The client's state is kept in files under one folder, named by the environment variable
// STEAM_STANDIN_PATH, by default ~/.steam-standin.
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
			while (StandIn.Posted.Count > 0)
			{
				object posted = StandIn.Posted.Dequeue();
				foreach (Action<object> listen in StandIn.Listeners.ToArray())
					listen(posted);
			}
		}

		public static void Shutdown()
		{
			StandIn.Completed.Clear();
			StandIn.Waiting.Clear();
			StandIn.Posted.Clear();
			StandIn.Listeners.Clear();
		}
	}

	internal static class StandIn
	{
		internal static readonly Queue<KeyValuePair<ulong, object>> Completed = new Queue<KeyValuePair<ulong, object>>();
		internal static readonly Dictionary<ulong, Action<object>> Waiting = new Dictionary<ulong, Action<object>>();
		internal static readonly Queue<object> Posted = new Queue<object>();
		internal static readonly List<Action<object>> Listeners = new List<Action<object>>();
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
