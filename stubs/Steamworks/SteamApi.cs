// Stand-in for Steamworks.NET's SteamUserStats, SteamUser, SteamFriends, SteamUtils and SteamRemoteStorage: no Steam
// client here, so everything is kept in memory: stats and achievements set, leaderboards with the best score per user
// (ranked lower first, as the game's time boards ask), remote files. The only user is the local one; there are no
// friends and no avatars.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
	public static class SteamUserStats
	{
		private class Board { public string name; public readonly Dictionary<ulong, int> best = new Dictionary<ulong, int>(); }

		private static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
		private static readonly HashSet<string> achievements = new HashSet<string>();
		private static readonly List<Board> boards = new List<Board>();
		private static readonly List<LeaderboardEntry_t[]> downloads = new List<LeaderboardEntry_t[]>();

		public static bool SetAchievement(string pchName) { achievements.Add(pchName); return true; }

		public static bool SetStat(string pchName, int nData) { stats[pchName] = nData; return true; }

		/// <summary>
		/// Returns true with a value of zero for a stat never set, whereas Steam returns false for
		/// a stat it does not know.
		/// </summary>
		public static bool GetStat(string pchName, out int pData) { stats.TryGetValue(pchName, out pData); return true; }

		public static bool StoreStats() { return true; }

		/// <summary>
		/// This stub ignores the sort method and display type, so every board ranks lower scores
		/// first, whereas Steam sorts as the call asks.
		/// </summary>
		public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
		{
			int index = boards.FindIndex(b => b.name == pchLeaderboardName);
			if (index < 0)
			{
				boards.Add(new Board { name = pchLeaderboardName });
				index = boards.Count - 1;
			}
			return SteamCalls.Post(new LeaderboardFindResult_t { m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)index + 1), m_bLeaderboardFound = 1 });
		}

		/// <summary>
		/// This stub ignores the upload method and the score details: it always keeps the lower
		/// score, and the posted result fills only m_bSuccess.
		/// </summary>
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			Board board = Find(hSteamLeaderboard);
			if (board == null)
				return SteamCalls.Post(new LeaderboardScoreUploaded_t());
			ulong user = SteamUser.GetSteamID().m_SteamID;
			int old;
			if (!board.best.TryGetValue(user, out old) || nScore < old)
				board.best[user] = nScore;
			return SteamCalls.Post(new LeaderboardScoreUploaded_t { m_bSuccess = 1 });
		}

		// Global: the ranks nRangeStart..nRangeEnd. Friends: the entries of the local user and friends (none), range ignored.
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			LeaderboardEntry_t[] ranked = Ranked(Find(hSteamLeaderboard));
			if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
				return Download(hSteamLeaderboard, ranked.Where(e => e.m_steamIDUser == SteamUser.GetSteamID()));
			return Download(hSteamLeaderboard, ranked.Where(e => e.m_nGlobalRank >= nRangeStart && e.m_nGlobalRank <= nRangeEnd));
		}

		public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers)
		{
			CSteamID[] users = prgUsers.Take(cUsers).ToArray();
			return Download(hSteamLeaderboard, Ranked(Find(hSteamLeaderboard)).Where(e => users.Contains(e.m_steamIDUser)));
		}

		/// <summary>
		/// pDetails is left untouched, whereas Steam copies up to cDetailsMax detail values into
		/// it.
		/// </summary>
		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
		{
			pLeaderboardEntry = default(LeaderboardEntry_t);
			ulong handle = hSteamLeaderboardEntries.m_SteamLeaderboardEntries;
			if (handle == 0 || handle > (ulong)downloads.Count)
				return false;
			LeaderboardEntry_t[] entries = downloads[(int)handle - 1];
			if (index < 0 || index >= entries.Length)
				return false;
			pLeaderboardEntry = entries[index];
			return true;
		}

		private static Board Find(SteamLeaderboard_t handle)
		{
			ulong index = handle.m_SteamLeaderboard;
			return index == 0 || index > (ulong)boards.Count ? null : boards[(int)index - 1];
		}

		private static LeaderboardEntry_t[] Ranked(Board board)
		{
			if (board == null)
				return new LeaderboardEntry_t[0];
			return board.best.OrderBy(p => p.Value)
				.Select((p, i) => new LeaderboardEntry_t { m_steamIDUser = new CSteamID(p.Key), m_nGlobalRank = i + 1, m_nScore = p.Value })
				.ToArray();
		}

		private static SteamAPICall_t Download(SteamLeaderboard_t board, IEnumerable<LeaderboardEntry_t> entries)
		{
			LeaderboardEntry_t[] list = entries.ToArray();
			downloads.Add(list);
			return SteamCalls.Post(new LeaderboardScoresDownloaded_t
			{
				m_hSteamLeaderboard = board,
				m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t((ulong)downloads.Count),
				m_cEntryCount = list.Length
			});
		}
	}

	public static class SteamUser
	{
		/// <summary>
		/// Always gives the same fixed ID, whereas Steam gives the signed-in user's own ID.
		/// </summary>
		public static CSteamID GetSteamID() { return new CSteamID(1); }
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() { return "Player"; }

		public static string GetFriendPersonaName(CSteamID steamIDFriend)
		{
			return steamIDFriend == SteamUser.GetSteamID() ? GetPersonaName() : "";
		}

		// 0: no avatar.
		public static int GetSmallFriendAvatar(CSteamID steamIDFriend) { return 0; }
	}

	public static class SteamUtils
	{
		public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
		{
			pnWidth = 0;
			pnHeight = 0;
			return false;
		}

		public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize) { return false; }
	}

	public static class SteamRemoteStorage
	{
		private static readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

		public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
		{
			byte[] copy = new byte[cubData];
			Array.Copy(pvData, copy, cubData);
			files[pchFile] = copy;
			return true;
		}

		public static int GetFileSize(string pchFile)
		{
			byte[] data;
			return files.TryGetValue(pchFile, out data) ? data.Length : 0;
		}

		public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
		{
			byte[] data;
			if (!files.TryGetValue(pchFile, out data))
				return 0;
			int count = Math.Min(cubDataToRead, data.Length);
			Array.Copy(data, pvData, count);
			return count;
		}
	}
}
