// Stand-in for the iOS native plug-in's GK_Leaderboard: one Game Center board with one score per
// player, ranked lowest first (the game's boards hold times).
using System.Collections.Generic;

public class GK_Leaderboard
{
	public string id;
	private readonly List<GK_Score> scores = new List<GK_Score>();

	public GK_Leaderboard(string id)
	{
		this.id = id;
	}

	internal void SetScore(GK_Player player, long score)
	{
		scores.RemoveAll(s => s.PlayerId == player.PlayerId);
		scores.Add(new GK_Score(player.PlayerId, player.Alias, score));
		scores.Sort((a, b) => a.LongScore.CompareTo(b.LongScore));
		for (int i = 0; i < scores.Count; i++)
		{
			scores[i].Rank = i + 1;
		}
	}

	/// The score at that rank (1 is the best), or null.
	public GK_Score GetScore(int rank)
	{
		return rank >= 1 && rank <= scores.Count ? scores[rank - 1] : null;
	}

	/// The signed-in player's score, or null when the player has none here.
	public GK_Score GetCurrentPlayerScore()
	{
		return scores.Find(s => s.PlayerId == GameCenterManager.Player.PlayerId);
	}

	/// The scores of the player's friends, best first. The stand-in knows no strangers: every other
	/// player on the board counts as a friend.
	public List<GK_Score> GetFriendsScores()
	{
		return scores.FindAll(s => s.PlayerId != GameCenterManager.Player.PlayerId);
	}
}
