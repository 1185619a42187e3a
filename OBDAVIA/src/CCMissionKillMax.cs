/// <summary>
/// A maximum-kills mission. Evaluate yields 0 while the kill count stays at or below the limit and
/// -1 once it goes over, and FinishEvaluate passes unless the result is -1. A limit of 0 shows a
/// fixed text instead of the formatted one.
/// </summary>
public class CCMissionKillMax : CCAbstractMission
{
	int value;

	string prefix = "Kill max.";
	string sufixSingular = "enemy";
	string sufixPlural = "enemies";
	string progressPrefix = "Kill count:";

	public CCMissionKillMax(int value)
	{
		this.value = value;
	}

	public override string GetText()
	{
		if (this.value == 0)
		{
			return "Don't kill some one!";
		}

		return this.GenerateString(this.value, this.prefix, this.sufixSingular, this.sufixPlural);
	}
     
	public override string GetSymbol()
	{
		return "medal_02";
	}

	public override int Evaluate()
	{
		return this.value >= statsManager.GetPlayerKillCount() ? 0 : -1;
	}

	public override bool FinishEvaluate()
	{
		return !(this.Evaluate() == -1);
	}

	public override string GetProgress()
	{
		return this.GenerateString(statsManager.GetPlayerKillCount(), this.progressPrefix);
	}
}
