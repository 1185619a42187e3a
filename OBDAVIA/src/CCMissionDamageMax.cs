/// <summary>
/// A maximum-damage mission. Evaluate yields 0 while the damage taken stays at or below the limit
/// and -1 once it goes over, and FinishEvaluate passes unless the result is -1. A limit of 0 shows
/// a fixed no-damage text instead of the formatted one.
/// </summary>
public class CCMissionDamageMax : CCAbstractMission
{
	int value;

	string prefix = "Take max.";
	string sufixSingular = "damage";
	string sufixPlural = "damage";
	string progressPrefix = "Damage taken:";

	public CCMissionDamageMax(int value)
	{
		this.value = value;
	}

	public override string GetText()
	{
		if (this.value == 0)
		{
			return "Don't take Damage!";
		}

		return this.GenerateString(this.value, this.prefix, this.sufixSingular, this.sufixPlural);
	}

	public override string GetSymbol()
	{
		return "medal-kill";
	}

	public override int Evaluate()
	{
		return this.value >= statsManager.GetPlayerTakenDamage() ? 0 : -1;
	}

	public override bool FinishEvaluate()
	{
		return !(this.Evaluate() == -1);
	}

	public override string GetProgress()
	{
		return this.GenerateString(statsManager.GetPlayerTakenDamage(), this.progressPrefix);
	}
}
