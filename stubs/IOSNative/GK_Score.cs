// Stand-in for the iOS native plug-in's GK_Score: one player's score and rank on a board.
public class GK_Score
{
	public string PlayerId { get; private set; }
	public string Alias { get; private set; }
	public long LongScore { get; private set; }
	public int Rank { get; internal set; }

	public GK_Score(string playerId, string alias, long score)
	{
		PlayerId = playerId;
		Alias = alias;
		LongScore = score;
	}
}
