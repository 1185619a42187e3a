/*
 * Told by a player's CCPlayerController when that player presses up or down.
 */
public interface CCPlayerInputListener {
	void UpWasPressed(CCPlayer player);
	void DownWasPressed(CCPlayer player);
}
