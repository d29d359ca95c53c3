// Stand-in for Steamworks.NET's CallResult<T> and SteamAPICall_t: the handle of an asynchronous Steam call, and
// the object that receives its answer when SteamAPI.RunCallbacks runs.
namespace Steamworks
{
	public struct SteamAPICall_t
	{
		public ulong m_SteamAPICall;

		public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
	}

	public class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		private readonly APIDispatchDelegate func;

		public CallResult(APIDispatchDelegate func) { this.func = func; }

		public void Set(SteamAPICall_t hAPICall)
		{
			StandIn.Waiting[hAPICall.m_SteamAPICall] = result => func((T)result, false);
		}
	}
}
