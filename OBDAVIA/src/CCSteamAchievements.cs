/*
 * Steam achievements and stats, with every Steam call guarded by SteamManager.Initialized. Visit,
 * boss and two-player methods unlock one named achievement each. The Complete, CollectStars and
 * CollectDiamonds methods overwrite a per-era or overall stat with the given amount. KillEnemys,
 * CollectCoins and DieSeveralTimes read their stat and add the amount to it. Each stat change is
 * followed by StoreStats.
 */
using Steamworks;
using UnityEngine;

public class CCSteamAchievements : CCAchievements
{
    public void VisitStoneAge()
    {
        // Without an initialised Steam client the visit is dropped; nothing is kept here to unlock
        // it later.
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("STONEAGE_VISIT");
    }

    public void VisitPirates()
    {
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("PIRATES_VISIT");
    }

    public void VisitFuture()
    {
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("FUTURE_VISIT");
    }

    public void CompleteStoneAge(int amount)
    {
        if (SteamManager.Initialized)
        {
            // SetStat replaces the value, so amount must be the running total for the era, e.g.
            // calling with 3 and then 2 leaves 2.
            SteamUserStats.SetStat("stat_stoneage_complete", amount);
            // StoreStats sends the changed stats to Steam; without it the SetStat value would stay
            // only in the client's local copy.
            SteamUserStats.StoreStats();
        }
    }

    public void CompletePirates(int amount)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetStat("stat_pirate_complete", amount);
            SteamUserStats.StoreStats();
        }
    }

    public void CompleteFuture(int amount)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetStat("stat_future_complete", amount);
            SteamUserStats.StoreStats();
        }
    }

    public void CollectStarsStoneAge(int amount)
    {
        if (SteamManager.Initialized)
        {
            // Like the completion stats, the star count is overwritten with amount rather than
            // added to.
            SteamUserStats.SetStat("stat_stoneage_stars", amount);
            SteamUserStats.StoreStats();
        }
    }

    public void CollectStarsPirates(int amount)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetStat("stat_pirate_stars", amount);
            SteamUserStats.StoreStats();
        }
    }

    public void CollectStarsFuture(int amount)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetStat("stat_future_stars", amount);
            SteamUserStats.StoreStats();
        }
    }

    public void CollectDiamondsStoneAge(int amount)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetStat("stat_stoneage_diamonds", amount);
            SteamUserStats.StoreStats();
        }
    }

    public void CollectDiamondsPirates(int amount)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetStat("stat_pirate_diamonds", amount);
            SteamUserStats.StoreStats();
        }
    }

    public void CollectDiamondsFuture(int amount)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetStat("stat_future_diamonds", amount);
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// The overall totals come from the caller; nothing here sums the per-era star or diamond
    /// stats.
    /// </summary>
    public void CollectAllStars(int amount)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetStat("stat_all_stars", amount);
            SteamUserStats.StoreStats();
        }
    }

    public void CollectAllDiamonds(int amount)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetStat("stat_all_diamonds", amount);
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// Each boss method unlocks its own achievement: six for Stone Age and three each for Pirates
    /// and Future.
    /// </summary>
    public void BossBattle1StoneAge()
    {
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("STONEAGE_BOSS_1");
    }

    public void BossBattle2StoneAge()
    {
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("STONEAGE_BOSS_2");
    }

    public void BossBattle3StoneAge()
    {
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("STONEAGE_BOSS_3");
    }

    public void BossBattle4StoneAge()
    {
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("STONEAGE_BOSS_4");
    }

    public void BossBattle5StoneAge()
    {
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("STONEAGE_BOSS_5");
    }

    public void BossBattle6StoneAge()
    {
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("STONEAGE_BOSS_6");
    }

    public void BossBattle1Pirates()
    {
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("PIRATES_BOSS_1");
    }

    public void BossBattle2Pirates()
    {
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("PIRATES_BOSS_2");
    }

    public void BossBattle3Pirates()
    {
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("PIRATES_BOSS_3");
    }

    public void BossBattle1Future()
    {
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("FUTURE_BOSS_1");
    }

    public void BossBattle2Future()
    {
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("FUTURE_BOSS_2");
    }

    public void BossBattle3Future()
    {
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("FUTURE_BOSS_3");
    }

    public void KillEnemys(int amount)
    {
        if (SteamManager.Initialized)
        {
            int enemysKilled = 0;
            // The stored count is read first and amount is added to it, e.g. 40 stored plus 5
            // writes 45; if the read fails, nothing is written and the kills are lost.
            if (SteamUserStats.GetStat("stat_kills", out enemysKilled))
            {
                SteamUserStats.SetStat("stat_kills", enemysKilled + amount);
                SteamUserStats.StoreStats();
            }
        }
    }

    public void CollectCoins(int amount)
    {
        if (SteamManager.Initialized)
        {
            int coins = 0;
            // This is the same read-add-store as KillEnemys, so a failed read skips the update and
            // these coins are not counted.
            if (SteamUserStats.GetStat("stat_coins", out coins))
            {
                SteamUserStats.SetStat("stat_coins", coins + amount);
                SteamUserStats.StoreStats();
            }
        }
    }

    public void DieSeveralTimes(int amount)
    {
        if (SteamManager.Initialized)
        {
            int deaths = 0;
            // Deaths accumulate the same way, e.g. 7 stored plus 1 writes 8.
            if (SteamUserStats.GetStat("stat_deaths", out deaths))
            {
                SteamUserStats.SetStat("stat_deaths", deaths + amount);
                SteamUserStats.StoreStats();
            }
        }
    }

    public void PlayStoryWith2Players()
    {
        // Unlocked as soon as it is called; any check on the player count is left to the caller.
        if (SteamManager.Initialized)
            SteamUserStats.SetAchievement("STORY_WITH_2_PLAYERS");
    }

    public void OpenAchievementsUi()
    {
        Debug.Log("Open steam overlay here");
    }
}
