/*
 * Defines the platform-neutral leaderboard contract, whose results arrive through callbacks, plus
 * the plain rank, name, score and avatar record used for entries.
 */
using System;
using UnityEngine;

public interface CCLeaderboard {
	void FindOrCreateLeaderboard(string leaderboard, Action<bool> onComplete);
	void UploadLeaderboardScore(int score);
	void DownloadTopFriends(Action <CCLeaderboardInfo[] > onCompleted);
	void DownloadWorldRecord(Action <int> onCompleted);
	void DownloadMyScore(Action <CCLeaderboardInfo> onCompleted);
	void OpenLeaderboardUi();
}

public class CCLeaderboardInfo {
	public int rank;
	public string name;
	public int score;
	public Texture2D avatar;
}
