/*
 * A minimum-coins mission whose target is the total coin value the loaded scene can yield, counted
 * once at construction. Evaluate returns 1 once the collected coins reach that target and 0 before
 * that. FinishEvaluate passes only on 1.
 */
using UnityEngine;

public class CCMissionCoinMin : CCAbstractMission
{
	int value;

	string prefix = "Collect ";
	string sufixSingular = "coin";
	string sufixPlural = "coins";
	string progressPrefix = "Collected:";

	public CCMissionCoinMin(int value)
	{
		this.value = this.GetCoinCount();
	}

	public override string GetText()
	{
		return this.GenerateString(this.value, this.prefix, this.sufixSingular, this.sufixPlural);
	}

	public override string GetSymbol()
	{
		return "medal-coins";
	}

	public override int Evaluate()
	{
		return this.value <= statsManager.GetPlayerCollectedCoins() ? 1 : 0;
	}

	public override bool FinishEvaluate()
	{
		return this.Evaluate() == 1;
	}

	public override string GetProgress()
	{
		return this.GenerateString(statsManager.GetPlayerCollectedCoins(), this.progressPrefix);
	}

	/// <summary>
	/// Sums the amount of every Coin collectable, plus one bulk drop for each enemy with
	/// coinsOnDeath. For example, with a coin amount of 1, three coins and two such enemies with a
	/// bulk count of 5 give 3 + 2*5 = 13.
	/// </summary>
	public int GetCoinCount()
	{
		int count = 0;
		//go over every collectable, determine if it's a coin
		foreach (CCCollectable collectable in Object.FindObjectsOfType(typeof(CCCollectable)))
		{
			if (collectable.collectableType == CCCollectable.Type.Coin)
			{
				count += CCCollectable.GetCoinAmount();
			}
		}
		//Now check every enemy.
		foreach (CCEnemy enemy in Object.FindObjectsOfType(typeof(CCEnemy)))
		{
			if (enemy.coinsOnDeath)
			{
				count += CCCoinBulk.GetCoinCount() * CCCollectable.GetCoinAmount();
			}
		}
		//Return Collectable coin count + enemy falling coin count.
		return count;
	}
}
