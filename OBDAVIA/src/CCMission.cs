/*
 * One mission of a level, as the game manager keeps them and the mission overlay shows them.
 */
public interface CCMission {
	/// 1 when done, 0 while open, -1 when failed.
	int Evaluate();
	bool FinishEvaluate();
	string GetText();
	string GetSymbol();
	string GetProgress();
}
