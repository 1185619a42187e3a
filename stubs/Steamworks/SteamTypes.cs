// Stand-in for Steamworks.NET's handles, result structs, enums and CallResult<T>: plain values; a CallResult hands
// over the result the in-memory API posted for its call handle, at once when Set is called.
using System.Collections.Generic;

namespace Steamworks
{
	public struct CSteamID
	{
		public ulong m_SteamID;
		public CSteamID(ulong id) { m_SteamID = id; }
		public static bool operator ==(CSteamID a, CSteamID b) { return a.m_SteamID == b.m_SteamID; }
		public static bool operator !=(CSteamID a, CSteamID b) { return a.m_SteamID != b.m_SteamID; }
		public override bool Equals(object other) { return other is CSteamID && ((CSteamID)other).m_SteamID == m_SteamID; }
		public override int GetHashCode() { return m_SteamID.GetHashCode(); }
	}

	public struct SteamAPICall_t { public ulong m_SteamAPICall; public SteamAPICall_t(ulong value) { m_SteamAPICall = value; } }
	public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; public SteamLeaderboard_t(ulong value) { m_SteamLeaderboard = value; } }
	public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; public SteamLeaderboardEntries_t(ulong value) { m_SteamLeaderboardEntries = value; } }

	public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodAscending = 1 }
	public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeTimeMilliSeconds = 3 }
	public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal = 0, k_ELeaderboardDataRequestFriends = 2 }
	public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest = 1 }

	public struct LeaderboardFindResult_t
	{
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public byte m_bLeaderboardFound;
	}

	public struct LeaderboardScoreUploaded_t
	{
		public byte m_bSuccess;
	}

	public struct LeaderboardScoresDownloaded_t
	{
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
		public int m_cEntryCount;
	}

	public struct LeaderboardEntry_t
	{
		public CSteamID m_steamIDUser;
		public int m_nGlobalRank;
		public int m_nScore;
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		private APIDispatchDelegate m_Func;

		public static CallResult<T> Create(APIDispatchDelegate func = null)
		{
			return new CallResult<T> { m_Func = func };
		}

		/// <summary>
		/// The callback runs at once, inside Set, and bIOFailure is always false, whereas
		/// Steamworks.NET runs it later, during SteamAPI.RunCallbacks, once Steam has the result.
		/// </summary>
		public void Set(SteamAPICall_t hAPICall)
		{
			object result;
			if (SteamCalls.Take(hAPICall, out result) && result is T && m_Func != null)
				m_Func((T)result, false);
		}
	}

	// The stand-in's own: results of calls waiting for their CallResult.
	internal static class SteamCalls
	{
		private static ulong next;
		private static readonly Dictionary<ulong, object> pending = new Dictionary<ulong, object>();

		internal static SteamAPICall_t Post(object result)
		{
			next++;
			pending[next] = result;
			return new SteamAPICall_t(next);
		}

		internal static bool Take(SteamAPICall_t call, out object result)
		{
			return pending.Remove(call.m_SteamAPICall, out result);
		}
	}
}
