/*
 * Satisfies the leaderboard contract with empty members: nothing is fetched or uploaded, and no
 * callback passed in is ever invoked.
 */
using System;

public class CCXboxOneLeaderboard : CCLeaderboard {

	public void FindOrCreateLeaderboard(string leaderboard, Action<bool> onComplete) {
	}

	public void UploadLeaderboardScore(int score) {
	}

	public void DownloadTopFriends(Action<CCLeaderboardInfo[]> onCompleted) {
	}

	public void DownloadWorldRecord(Action<int> onCompleted) {
	}

	public void DownloadMyScore(Action<CCLeaderboardInfo> onCompleted) {
	}

	public void OpenLeaderboardUi() {
	}
}
