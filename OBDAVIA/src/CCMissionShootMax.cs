/// <summary>
/// A maximum-shots mission. Evaluate yields 0 while the shoot count stays at or below the limit and
/// -1 once it goes over, and FinishEvaluate passes unless the result is -1. A limit of 0 shows a
/// fixed text instead of the formatted one.
/// </summary>
public class CCMissionShootMax : CCAbstractMission
{
	int value;

	string prefix = "Shoot max.";
	string sufixSingular = "time";
	string sufixPlural = "times";
	string progressPrefix = "Shoot count:";

	public CCMissionShootMax(int value)
	{
		this.value = value;
	}

	public override string GetText()
	{
		if (this.value == 0)
		{
			return "Don't shoot!";
		}

		return this.GenerateString(this.value, this.prefix, this.sufixSingular, this.sufixPlural);
	}

	public override string GetSymbol()
	{
		return "medal_04";
	}

	public override int Evaluate()
	{
		return this.value >= statsManager.GetPlayerShootCount() ? 0 : -1;
	}

	public override bool FinishEvaluate()
	{
		return !(this.Evaluate() == -1);
	}

	public override string GetProgress()
	{
		return this.GenerateString(statsManager.GetPlayerShootCount(), this.progressPrefix);
	}
}
