// Stand-in for the iOS native plug-in's GK_Player: a Game Center player's id and name.
public class GK_Player
{
	public string PlayerId { get; private set; }
	public string Alias { get; private set; }

	public GK_Player(string playerId, string alias)
	{
		PlayerId = playerId;
		Alias = alias;
	}
}
