/// <summary>
/// A maximum-deaths mission. Evaluate yields 0 while the death count stays at or below the limit
/// and -1 once it goes over, and FinishEvaluate passes unless the result is -1. A limit of 0 shows
/// a fixed text instead of the formatted one.
/// </summary>
public class CCMissionDieMax : CCAbstractMission
{
	int value;

	string prefix = "Die max.";
	string sufixSingular = "time";
	string sufixPlural = "times";
	string progressPrefix = "Death count:";

	public CCMissionDieMax(int value)
	{
		this.value = value;
	}

	public override string GetText()
	{
		if (this.value == 0)
		{
			return "Don't die!";
		}

		return this.GenerateString(this.value, this.prefix, this.sufixSingular, this.sufixPlural);
	}

	public override string GetSymbol()
	{
		return "medal-kill";
	}

	public override int Evaluate()
	{
		return this.value >= statsManager.GetPlayerDeathCount() ? 0 : -1;
	}

	public override bool FinishEvaluate()
	{
		return !(this.Evaluate() == -1);
	}

	public override string GetProgress()
	{
		return this.GenerateString(statsManager.GetPlayerDeathCount(), this.progressPrefix);
	}
}
