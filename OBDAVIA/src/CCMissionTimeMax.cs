/// <summary>
/// A time-limit mission that compares the elapsed time, cut to whole seconds, with the limit.
/// Evaluate yields 0 while within the limit and -1 once over, and FinishEvaluate passes unless the
/// result is -1. For example, 30.9 s elapsed against a limit of 30 still passes.
/// </summary>
public class CCMissionTimeMax : CCAbstractMission
{
	int value;

	string prefix = "Finish within";
	string sufixSingular = "second";
	string sufixPlural = "seconds";
	string progressPrefix = "Current time:";

	public CCMissionTimeMax(int value)
	{
		this.value = value;
	}

	public override string GetText()
	{
		return this.GenerateString(this.value, this.prefix, this.sufixSingular, this.sufixPlural);
	}

	public override string GetSymbol()
	{
		return "medal-time";
	}

	public override int Evaluate()
	{
		return this.value >= (int)statsManager.GetTimeElapsed() ? 0 : -1;
	}

	public override bool FinishEvaluate()
	{
		return !(this.Evaluate() == -1);
	}

	public override string GetProgress()
	{
		return this.GenerateString((int)statsManager.GetTimeElapsed(), this.progressPrefix);
	}
}
