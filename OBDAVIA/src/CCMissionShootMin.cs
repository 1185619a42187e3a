/// <summary>
/// A minimum-shots mission. Evaluate yields 1 once the shoot count reaches the target and 0 before
/// that, and FinishEvaluate passes only on 1. GetText formats the target and GetProgress formats
/// the current count.
/// </summary>
public class CCMissionShootMin : CCAbstractMission
{
	int value;

	string prefix = "Shoot min.";
	string sufixSingular = "time";
	string sufixPlural = "times";
	string progressPrefix = "Shoot count:";

	public CCMissionShootMin(int value)
	{
		this.value = value;
	}

	public override string GetText()
	{
		return this.GenerateString(this.value, this.prefix, this.sufixSingular, this.sufixPlural);
	}

	public override string GetSymbol()
	{
		return "medal_02";
	}

	public override int Evaluate()
	{
		return this.value <= statsManager.GetPlayerShootCount() ? 1 : 0;
	}

	public override bool FinishEvaluate()
	{
		return this.Evaluate() == 1;
	}

	public override string GetProgress()
	{
		return this.GenerateString(statsManager.GetPlayerShootCount(), this.progressPrefix);
	}
}
