/*
 * Holds the static registry of episodes and levels, built once by the static constructor. That
 * constructor sets unlock thresholds and flattens the episodes into allLevels. It also caches the
 * mission and diamond totals from saved progress, which CCLevelData.Locked reads. Those totals are
 * not recomputed on their own, so UpdateMissions and UpdateDiamonds must be called after progress
 * is saved for unlocks to change. Lookups by id, by hash and by last-selected level are all linear
 * scans over allLevels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CCLevelManagerData
{
    public static List<CCEpisodeData> episodes;
    public static CCEpisodeData currentEpisode;
    public static List<CCLevelData> allLevels;
    private static int missionCount;
    private static int diamondCount;

    static CCLevelManagerData()
    {
        CCLevelManagerData.episodes = new List<CCEpisodeData>();
        CCEpisodeData episode = new CCEpisodeData("StoneAge", 100, 101, 34);
        // Only every fifth level from 105 to 130 gets thresholds, for example 120 needs 19
        // missions and 8 diamonds. All other levels keep 0 and 0, so counts never lock them.
        episode.GetLevels().ForEach(delegate (CCLevelData levelData)
        {
            if (levelData.GetGlobalId() == 105)
            {
                levelData.requiredDiamonds = 1;
                levelData.requiredMissions = 4;
            }
            if (levelData.GetGlobalId() == 110)
            {
                levelData.requiredDiamonds = 2;
                levelData.requiredMissions = 10;
            }
            if (levelData.GetGlobalId() == 115)
            {
                levelData.requiredDiamonds = 4;
                levelData.requiredMissions = 15;
            }
            if (levelData.GetGlobalId() == 120)
            {
                levelData.requiredDiamonds = 8;
                levelData.requiredMissions = 19;
            }
            if (levelData.GetGlobalId() == 125)
            {
                levelData.requiredDiamonds = 10;
                levelData.requiredMissions = 25;
            }
            if (levelData.GetGlobalId() == 130)
            {
                levelData.requiredDiamonds = 17;
                levelData.requiredMissions = 30;
            }
        });
        CCLevelManagerData.episodes.Add(episode);
        // Order is episode order, then each episode's level order, so GetAllLevels()[0] is the
        // fallback level used elsewhere.
        CCLevelManagerData.allLevels = new List<CCLevelData>();
        using (List<CCEpisodeData>.Enumerator enumerator = CCLevelManagerData.episodes.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                CCEpisodeData current = enumerator.Current;
                CCLevelManagerData.allLevels.AddRange(current.GetLevels());
            }
        }
        // Seeds the cached totals from saved data before any caller can read them.
        CCLevelManagerData.UpdateMissions();
        CCLevelManagerData.UpdateDiamonds();
    }

    /// <summary>
    /// Recounts from zero over every level, adding 0 to 3 per level, so repeated calls do not
    /// double count.
    /// </summary>
    public static void UpdateMissions()
    {
        CCLevelManagerData.missionCount = 0;
        CCLevelManagerData.GetAllLevels().ForEach(delegate (CCLevelData map)
        {
            CCLevelManagerData.missionCount += map.GetMissionCompletedCount();
        });
    }

    /// <summary>
    /// One diamond per level, so the result ranges from 0 to GetMaxDiamondCount().
    /// </summary>
    public static void UpdateDiamonds()
    {
        CCLevelManagerData.diamondCount = 0;
        CCLevelManagerData.GetAllLevels().ForEach(delegate (CCLevelData map)
        {
            if (map.IsDiamondCollected())
            {
                CCLevelManagerData.diamondCount++;
            }
        });
    }

    /// <summary>
    /// Compares by reference and falls back to the first episode when currentEpisode is null or not
    /// in the list.
    /// </summary>
    public static CCEpisodeData GetCurrentEpisode()
    {
        for (int i = 0; i < CCLevelManagerData.episodes.Count; i++)
        {
            CCEpisodeData episode = CCLevelManagerData.episodes[i];
            if (episode == CCLevelManagerData.currentEpisode)
            {
                return episode;
            }
        }
        return CCLevelManagerData.episodes[0];
    }

    public static List<CCLevelData> GetAllLevels()
    {
        return CCLevelManagerData.allLevels;
    }

    public static int GetMaxDiamondCount()
    {
        return CCLevelManagerData.GetAllLevels().Count;
    }

    public static int GetCollectedDiamondCount()
    {
        return CCLevelManagerData.diamondCount;
    }

    public static int GetMaxMissions()
    {
        return CCLevelManagerData.GetAllLevels().Count * 3;
    }

    public static int GetMissions()
    {
        return CCLevelManagerData.missionCount;
    }

    /// <summary>
    /// Returns the first level with that global id, or null if none matches.
    /// </summary>
    public static CCLevelData GetLevelById(int levelId)
    {
        using (List<CCLevelData>.Enumerator enumerator = CCLevelManagerData.GetAllLevels().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                CCLevelData current = enumerator.Current;
                if (current.GetGlobalId() == levelId)
                {
                    return current;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Recomputes each level's MD5 hash on every call until one matches.
    /// </summary>
    public static CCLevelData GetLevelByHash(string hash)
    {
        foreach (CCLevelData current in CCLevelManagerData.GetAllLevels())
        {
            if (current.GetHash() == hash)
            {
                return current;
            }
        }
        return null;
    }

    public static void SetLastSelectedLevel(string hash)
    {
        CCDataManager.SaveLastSelectedMapHash(hash);
    }

    /// <summary>
    /// Falls back to the first registered level when no hash is saved or none matches a level.
    /// </summary>
    public static CCLevelData GetLastSelectedLevel()
    {
        string hash = CCDataManager.LoadLastSelectedMapHash();
        CCLevelData levelByHash = CCLevelManagerData.GetLevelByHash(hash);
        return (levelByHash == null) ? CCLevelManagerData.GetAllLevels()[0] : levelByHash;
    }

    /// <summary>
    /// Returns null both for the last episode and for an episode that is not registered.
    /// </summary>
    public static CCEpisodeData GetNextEpisode(CCEpisodeData currentEpisode)
    {
        if (CCLevelManagerData.episodes.Contains(currentEpisode))
        {
            int nextIndex = CCLevelManagerData.episodes.IndexOf(currentEpisode) + 1;
            if (nextIndex < CCLevelManagerData.episodes.Count)
            {
                return CCLevelManagerData.episodes[nextIndex];
            }
        }
        return null;
    }
}
