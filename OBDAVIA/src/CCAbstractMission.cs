/*
 * Base for missions: subclasses supply text, symbol, evaluation and progress, while this base
 * fetches the shared stats manager once and builds readouts with a number and a singular or plural
 * suffix.
 */
using UnityEngine;

public abstract class CCAbstractMission : CCMission{

	protected CCStatsManager statsManager;

	public CCAbstractMission(){
		// This runs on every construction, so the game manager must already exist when a mission
		// is created.
		statsManager = CCGameManager.GetInstance().GetStatsManager();
	}


	/// Returns a String representation for the Mission
	public abstract string GetText();
	

	/// Returns a HTML symbol for the Mission
	public abstract string GetSymbol();
	

	/// Evaluates the Mission, this method will decide wether it should be evaluated at the current time.
	public abstract int Evaluate();


	/// Method that is called when the performance of the last evaluate is persisted to Data manager.
	public abstract bool FinishEvaluate();


	/// Returns a textual representation of the mission.
	public abstract string GetProgress();

	protected string GenerateString(int value, string prefix){
		return GenerateString(value, prefix, string.Empty, string.Empty);
	}

	protected string GenerateString(int value, string prefix, string sufixSingular, string sufixPlural){
		// With value 1, prefix "Get" and suffixes "coin"/"coins", this gives "Get 1 coin"; empty
		// suffixes leave a trailing space.
		return string.Concat(prefix, " ", value, " ", value==1 ? sufixSingular : sufixPlural);
	}
}
