/*
 * Keeps per-run counters for the player: kills, deaths, jumps, shots, damage taken, coins, a
 * diamond flag and elapsed time. Awake stores the most recent instance in the static Instance. The
 * counters only change through the Player* calls and are read back through the matching getters.
 */
using UnityEngine;

public class CCStatsManager : MonoBehaviour
{
	private int killCount;
	private int deathCount;
	private int jumpCount;
	private int shootCount;
	private int playerDamage;
	private float timeElapsed;
	private int collectedCoins;
	private bool collectedDiamond;
	private static CCStatsManager instance = null;
	
	public static CCStatsManager Instance{
        get {
        return instance;
        }
    }

    void Awake(){
    
    
	 // Each Awake overwrites the static reference, so Instance always points to the most recently
	 // awakened object.
	 instance = this;
	
  }
	
	public void Update ()
	{
        // Time only accrues while the game manager is not paused.
        if (!CCGameManager.GetInstance().paused)
        {
            this.timeElapsed += Time.deltaTime;
        }
	}
	
	/// <summary>
	/// Clears every counter and the diamond flag, but leaves timeElapsed as it is.
	/// </summary>
	public void Reset ()
	{
		this.collectedDiamond = false;
		this.collectedCoins = 0;
		this.killCount = 0;
		this.deathCount = 0;
		this.jumpCount = 0;
		this.shootCount = 0;
		this.playerDamage = 0;
	}
	
	public void PlayerCollectDiamond ()
	{
		this.collectedDiamond = true;
	}
	
	public bool GetPlayerCollectedDiamond ()
	{
		return this.collectedDiamond;
	}
	
	/// <summary>
	/// Adds the given amount, so a value of 0 changes nothing.
	/// </summary>
	public void PlayerCollectCoin (int amount)
	{
		this.collectedCoins += amount;
	}
	
	public int GetPlayerCollectedCoins ()
	{
		return this.collectedCoins;
	}
	
	public float GetTimeElapsed () 
	{
		return this.timeElapsed;
	}
	
	public void PlayerKillEnemy ()
	{
		this.killCount++;
	}
	
	public int GetPlayerKillCount()
	{
		return this.killCount;
	}
	
	public void PlayerShoot ()
	{
		this.shootCount++;
	}
	
	public int GetPlayerShootCount ()
	{
		return this.shootCount;
	}
	
	public void PlayerTakeDamage (int damage)
	{
		this.playerDamage += damage;
	}
	
	public int GetPlayerTakenDamage ()
	{
		return this.playerDamage;
	}
	
	/// <summary>
	/// Counts the death, then sends a "PlayerDies" analytics event tagged with the current map file
	/// (only when a tracker exists), and always notifies the ads manager.
	/// </summary>
	public void PlayerDies ()
	{
		this.deathCount++;
		if(Analytics.gua != null){
			Analytics.gua.sendEventHit(CCStateMachine.getInstance().map.GetFile(), "PlayerDies", null, -1);
		}
		CCGameManager.GetInstance().unityAdsManager.PlayerDied();
		
		
	}
	
	public int GetPlayerDeathCount ()
	{
		return this.deathCount;	
	}
	
	public void PlayerJump ()
	{
		this.jumpCount++;
	}
	
	public int GetPlayerJumpCount ()
	{
		return this.jumpCount;	
	}



}
