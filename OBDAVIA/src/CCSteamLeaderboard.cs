/*
 * Implements the leaderboard contract on Steamworks: each public request stores the caller's
 * callback, issues an asynchronous Steam call and binds its handle to a CallResult, whose handler
 * converts the Steam data and invokes that callback. FindOrCreateLeaderboard must succeed first,
 * because it fills the handle every download and upload uses. When SteamManager is not initialized
 * no call is made and the stored callback is never invoked. A new request of the same kind
 * replaces the stored callback, so only the latest caller hears back.
 */
using System;
using Steamworks;
using UnityEngine;

public class CCSteamLeaderboard : CCLeaderboard {

	private CallResult<LeaderboardFindResult_t> LeaderboardFindResult;
	private CallResult<LeaderboardScoreUploaded_t> LeaderboardScoreUploaded;

	/// <summary>
	/// Handle for the board found by FindOrCreateLeaderboard; stays at its default until a lookup
	/// succeeds.
	/// </summary>
	private SteamLeaderboard_t m_SteamLeaderboard;

	private Action<bool> findLeaderboardCallback;
	private CallResult<LeaderboardScoresDownloaded_t> WorldRecordDownloaded;
	private SteamLeaderboardEntries_t m_SteamLeaderboardWorldRecordEntries;
	private Action<int> worldRecordDownloadedCallback;

	private CallResult<LeaderboardScoresDownloaded_t> topFriendsDownloaded;
	private SteamLeaderboardEntries_t topFriendsEntries;
	private Action<CCLeaderboardInfo[]> topFriendsDownloadedCallback;

	private CallResult<LeaderboardScoresDownloaded_t> myScoreDownloaded;
	private SteamLeaderboardEntries_t myScoreEntries;
	private Action<CCLeaderboardInfo> myScoreDownloadedCallback;

	/// <summary>
	/// Each CallResult ties a Steam call's completion to its handler; they are created once here
	/// and reused by every request.
	/// </summary>
	public CCSteamLeaderboard() {

		LeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
		LeaderboardScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoreUploaded);

		topFriendsDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnTopFriendsDownloaded);
		WorldRecordDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnWorldRecordDownloaded);
		myScoreDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnMyScoreDownloaded);
	}

	private void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure) {

		// A nonzero found flag means the board exists; only then is the handle kept, and the
		// caller gets true or false accordingly.
		if (pCallback.m_bLeaderboardFound != 0) {
			m_SteamLeaderboard = pCallback.m_hSteamLeaderboard;
			findLeaderboardCallback(true);
		} else {
			findLeaderboardCallback(false);
		}
	}

	private void OnLeaderboardScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure) {}

	public void FindOrCreateLeaderboard(string leaderboard, Action<bool> onComplete) {
		findLeaderboardCallback = onComplete;
		if (SteamManager.Initialized) {
			// Ascending sort with a milliseconds display means lower times rank higher.
			SteamAPICall_t hSteamAPICall =  SteamUserStats.FindOrCreateLeaderboard(leaderboard, ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeMilliSeconds);
			LeaderboardFindResult.Set(hSteamAPICall);
		}
	}

	public void DownloadTopFriends(Action <CCLeaderboardInfo[]> onCompleted) {
		topFriendsDownloadedCallback = onCompleted;
		if (SteamManager.Initialized) {
			SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(m_SteamLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, 1, 3);
			topFriendsDownloaded.Set(hSteamAPICall);
		}
	}

	private void OnTopFriendsDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure) {
		topFriendsEntries = pCallback.m_hSteamLeaderboardEntries;
		// The array is sized to the entry count, but slots whose read fails or that hold the local
		// player stay null, so the callback can receive gaps, such as a null middle slot when the
		// player is second of three.
		CCLeaderboardInfo[] infos = new CCLeaderboardInfo[pCallback.m_cEntryCount];
		LeaderboardEntry_t leaderboardEntry;
		for (var index = 0; index < pCallback.m_cEntryCount; index++) {
			bool success = SteamUserStats.GetDownloadedLeaderboardEntry(topFriendsEntries, index, out leaderboardEntry, null, 0);
			if (success && leaderboardEntry.m_steamIDUser != SteamUser.GetSteamID()) {
				CCLeaderboardInfo info = new CCLeaderboardInfo();
				info.name = SteamFriends.GetFriendPersonaName(leaderboardEntry.m_steamIDUser);
				info.rank = leaderboardEntry.m_nGlobalRank;
				info.score = leaderboardEntry.m_nScore;
				info.avatar = LoadAvatarImage(leaderboardEntry.m_steamIDUser);
				infos[index] = info;
			}
		}
		topFriendsDownloadedCallback(infos);
	}

	public Texture2D LoadAvatarImage(CSteamID steamUserId) {
		// Starts as a 32x32 placeholder, replaced by a texture of the real size when Steam reports
		// one; either way a flipped copy is returned and the intermediate texture is destroyed.
		Texture2D valueToReturn = new Texture2D(32, 32);

		//copy the small picture (32x32 pt) of specific player to our field
		int imageId = SteamFriends.GetSmallFriendAvatar(steamUserId);

		uint imageWidth; uint imageHeight;
		bool success = SteamUtils.GetImageSize(imageId, out imageWidth, out imageHeight);

		if (success && imageWidth > 0 && imageHeight > 0) {
			// Four bytes per pixel for RGBA: a 32x32 avatar needs 4096 bytes.
			byte[] Image = new byte[imageWidth * imageHeight * 4];
			success = SteamUtils.GetImageRGBA(imageId, Image, (int)(imageWidth * imageHeight * 4));
			UnityEngine.Object.Destroy(valueToReturn);
			valueToReturn = new Texture2D((int)imageWidth, (int)imageHeight, TextureFormat.RGBA32, false, true);
			valueToReturn.LoadRawTextureData(Image);
			valueToReturn.Apply();
		}
		//flip image because SteamAPI returns i vertically flipped form Unity Texture
		Texture2D flipped = FlipTexture(valueToReturn);
		UnityEngine.Object.Destroy(valueToReturn);
		return flipped;
	}

	private Texture2D FlipTexture(Texture2D original){
		Texture2D flipped = new Texture2D(original.width, original.height);
		int xN = original.width;
		int yN = original.height;
		for (int x = 0; x < xN; x++){
			for (int y = 0; y < yN; y++){
				// Row y moves to row yN - y - 1, so with height 32 row 0 becomes row 31 and row 31
				// becomes row 0; columns keep their place.
				flipped.SetPixel(x, yN - y - 1, original.GetPixel(x,y));
			}
		}
		flipped.Apply();
		return flipped;
	}

	public void DownloadWorldRecord(Action<int> onCompleted) {
		worldRecordDownloadedCallback = onCompleted;
		if (SteamManager.Initialized) {
			// Fetches the top five global entries, though only the first, the best time, is read.
			SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(m_SteamLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 5);
			WorldRecordDownloaded.Set(hSteamAPICall);
		}
	}

	public void DownloadMyScore(Action<CCLeaderboardInfo> onCompleted) {
		myScoreDownloadedCallback = onCompleted;
		if (SteamManager.Initialized) {
			// Requests the entry of the local player alone.
			CSteamID[] rgUsers = { SteamUser.GetSteamID()};
			
			SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntriesForUsers(m_SteamLeaderboard, rgUsers, rgUsers.Length);
			myScoreDownloaded.Set(hSteamAPICall);
		}
	}

	private void OnMyScoreDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure) {
		myScoreEntries = pCallback.m_hSteamLeaderboardEntries;
		LeaderboardEntry_t leaderboardEntry;
		// Only index 0 is read; on a failed read the callback gets null instead of a record.
		bool success = SteamUserStats.GetDownloadedLeaderboardEntry(myScoreEntries, 0, out leaderboardEntry, null, 0);
		if (myScoreDownloadedCallback != null && success) {
			CCLeaderboardInfo info = new CCLeaderboardInfo();
			info.name = SteamFriends.GetPersonaName();
			info.rank = leaderboardEntry.m_nGlobalRank;
			info.score = leaderboardEntry.m_nScore;
			info.avatar = LoadAvatarImage(leaderboardEntry.m_steamIDUser);
			myScoreDownloadedCallback(info);
		} else if (myScoreDownloadedCallback != null) {
			myScoreDownloadedCallback(null);
		}
	}

	private void OnWorldRecordDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure) {
		m_SteamLeaderboardWorldRecordEntries = pCallback.m_hSteamLeaderboardEntries;
		LeaderboardEntry_t leaderboardEntry;
		bool success = SteamUserStats.GetDownloadedLeaderboardEntry(m_SteamLeaderboardWorldRecordEntries, 0, out leaderboardEntry, null, 0);
		// A failed read reports 0 in place of a record.
		if (worldRecordDownloadedCallback != null && success) {
			worldRecordDownloadedCallback(leaderboardEntry.m_nScore);
		} else if (worldRecordDownloadedCallback != null) {
			worldRecordDownloadedCallback(0);
		}
	}

	public void UploadLeaderboardScore(int score) {
		if (SteamManager.Initialized) {
			// KeepBest lets Steam keep whichever of the stored and new score ranks better under
			// the ascending sort; StoreStats runs at once, without waiting for the upload result,
			// whose handler does nothing.
			SteamAPICall_t hSteamAPICall =  SteamUserStats.UploadLeaderboardScore(m_SteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
			LeaderboardScoreUploaded.Set(hSteamAPICall);
			SteamUserStats.StoreStats();
		}
	}

	public void OpenLeaderboardUi() {
	}
}
