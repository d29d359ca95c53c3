// Stand-in for Steamworks.NET's Callback<T>: a listener for the answers the Steam client sends on its own, such as
// UserStatsReceived_t after RequestCurrentStats. SteamAPI.RunCallbacks hands each posted answer to the listeners
// of its type.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		private readonly DispatchDelegate func;

		private Callback(DispatchDelegate func) { this.func = func; }

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> callback = new Callback<T>(func);
			StandIn.Listeners.Add(posted =>
			{
				if (posted is T answer)
					callback.func(answer);
			});
			return callback;
		}
	}

	public struct UserStatsReceived_t
	{
		public EResult m_eResult;
	}
}
