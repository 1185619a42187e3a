/*
 * The reading half of the Game Center leaderboard: the world record, the player's own entry and
 * up to three friends, from the board FindOrCreateLeaderboard loaded. Without a board the
 * callbacks get what Steam's gives for no entries: 0, null and no friends.
 */
using System;
using System.Collections.Generic;

public partial class CCIosLeaderboard
{
	public void DownloadTopFriends(Action<CCLeaderboardInfo[]> onCompleted)
	{
		List<CCLeaderboardInfo> infos = new List<CCLeaderboardInfo>();
		if (loadedLeaderBoard != null) {
			foreach (GK_Score score in loadedLeaderBoard.GetFriendsScores()) {
				if (infos.Count == 3) {
					break;
				}
				infos.Add(ToLeaderboardInfo(score));
			}
		}
		onCompleted(infos.ToArray());
	}

	public void DownloadWorldRecord(Action<int> onCompleted)
	{
		GK_Score score = loadedLeaderBoard != null ? loadedLeaderBoard.GetScore(1) : null;
		onCompleted(score != null ? (int)score.LongScore : 0);
	}

	public void DownloadMyScore(Action<CCLeaderboardInfo> onCompleted)
	{
		GK_Score score = loadedLeaderBoard != null ? loadedLeaderBoard.GetCurrentPlayerScore() : null;
		onCompleted(score != null ? ToLeaderboardInfo(score) : null);
	}

	private CCLeaderboardInfo ToLeaderboardInfo(GK_Score score)
	{
		CCLeaderboardInfo info = new CCLeaderboardInfo();
		info.name = score.Alias;
		info.rank = score.Rank;
		info.score = (int)score.LongScore;
		return info;
	}
}
