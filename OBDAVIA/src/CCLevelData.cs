/*
 * Describes one story level: its global index, file, episode and unlock thresholds. It links to
 * its neighbours through nextLevel and previousLevel. Saved progress is looked up through an MD5
 * hash of the file name. Lock state combines the cached mission and diamond totals from
 * CCLevelManagerData with a paywall check.
 */
using System;
using UnityEngine;

public class CCLevelData
{
    /// <summary>
    /// Shared by every level; it is queried only when a level reports being behind the paywall.
    /// </summary>
    private static CCInAppPurchases inAppPurchases;
    private string file;
    private string xmlPath;
    private int globalIndex;
    private CCLevelData nextLevel;
    private CCLevelData previousLevel;
    public bool customMap;
    public string episodeName;
    public int requiredDiamonds;
    public int requiredMissions;
    public static int paywallIndex;

    static CCLevelData()
    {
        CCLevelData.paywallIndex = 107;
        CCLevelData.inAppPurchases = new CCGooglePlayInAppPurchases();
    }

    public CCLevelData(string file, string xmlPath, int globalIndex, string episodeName)
    {
        this.file = file;
        this.xmlPath = xmlPath;
        this.globalIndex = globalIndex;
        this.episodeName = episodeName;
    }

    /// <summary>
    /// Constructor for custom maps, with globalIndex fixed at 0 and no episode name, so
    /// GetIdWithinEpisode throws for these.
    /// </summary>
    public CCLevelData(string newFile, string xmlPath, bool custom = false)
    {
        this.xmlPath = xmlPath;
        this.file = newFile;
        this.globalIndex = 0;
        this.customMap = custom;
    }

    public bool IsBehindPayWall()
    {
        return false;
    }

    /// <summary>
    /// For example, episode "StoneAge" with global id 105 gives "StoneAge-105". The d3 format pads
    /// small ids, so 7 would give "007".
    /// </summary>
    public string GetLeadboardName()
    {
        if (this.customMap)
        {
            return string.Empty;
        }
        return string.Format("{0}-{1:d3}", this.episodeName, this.GetGlobalId());
    }

    /// <summary>
    /// When the level is not behind the paywall, onComplete(false) is called synchronously.
    /// Otherwise the answer waits for the purchase check.
    /// </summary>
    public void NeedsToBeBought(Action<bool> onComplete)
    {
        if (this.IsBehindPayWall())
        {
            CCLevelData.inAppPurchases.isFullVersion(delegate (bool isFullVersion)
            {
                onComplete(!isFullVersion);
            });
        }
        else
        {
            onComplete(false);
        }
    }

    /// <summary>
    /// Reads the cached totals, which change only after UpdateMissions or UpdateDiamonds. The level
    /// is locked if either threshold is unmet: with 10 missions and 2 diamonds required, having 12
    /// missions and 1 diamond still locks it.
    /// </summary>
    public void Locked(Action<bool> onComplete)
    {
        int missions = CCLevelManagerData.GetMissions();
        int collectedDiamondCount = CCLevelManagerData.GetCollectedDiamondCount();
        if (this.IsBehindPayWall())
        {
            this.NeedsToBeBought(delegate (bool needsToBeBought)
            {
                onComplete(missions < this.requiredMissions || collectedDiamondCount < this.requiredDiamonds || needsToBeBought);
            });
        }
        else
        {
            onComplete(missions < this.requiredMissions || collectedDiamondCount < this.requiredDiamonds);
        }
    }

    /// <summary>
    /// Save-data key for this level, derived only from the file name, so two levels sharing a file
    /// share all saved progress.
    /// </summary>
    public string GetHash()
    {
        return CCUtils.Md5Sum("story_map_" + this.file);
    }

    public int GetGlobalId()
    {
        return this.globalIndex;
    }

    public string GetFile()
    {
        return CCFilePath.GetMapDirectory(CCMapType.STORY) + this.file;
    }

    public bool IsCompleted()
    {
        return CCDataManager.LoadMapCompleted(this.GetHash());
    }

    /// <summary>
    /// Level 101 has no predecessor, so it counts as unlocked. Every other level needs globalIndex
    /// - 1 to be a registered level.
    /// </summary>
    public bool IsPreviousLevelCompleted()
    {
        return this.globalIndex == 101 || CCLevelManagerData.GetLevelById(this.globalIndex - 1).IsCompleted();
    }

    public CCLevelData GetNextLevel()
    {
        return this.nextLevel;
    }

    private bool HasNextLevel()
    {
        return this.nextLevel != null;
    }

    public CCLevelData GetPreviousLevel()
    {
        return this.previousLevel;
    }

    public bool IsDiamondCollected()
    {
        return CCDataManager.LoadDiamondCollected(this.GetHash());
    }

    /// <summary>
    /// Checks mission slots 0 to 2, giving 0 to 3, which matches the three missions per level
    /// assumed by GetMaxMissions.
    /// </summary>
    public int GetMissionCompletedCount()
    {
        int num = 0;
        if (CCDataManager.LoadMissionCompleted(this.GetHash(), 0))
        {
            num++;
        }
        if (CCDataManager.LoadMissionCompleted(this.GetHash(), 1))
        {
            num++;
        }
        if (CCDataManager.LoadMissionCompleted(this.GetHash(), 2))
        {
            num++;
        }
        return num;
    }

    public void SetNextLevel(CCLevelData nextLevel)
    {
        this.nextLevel = nextLevel;
    }

    public void SetPreviousLevel(CCLevelData previousLevel)
    {
        this.previousLevel = previousLevel;
    }

    public string getXmlPath()
    {
        return this.xmlPath;
    }

    /// <summary>
    /// Maps a global index to its position in the episode, for example Pirates 203 gives 3. A null
    /// or unrecognised episode throws.
    /// </summary>
    public int GetIdWithinEpisode()
    {
        string episode = this.episodeName;
        if (episode != null)
        {
            if (episode == "StoneAge")
            {
                return this.globalIndex - 100;
            }
            if (episode == "Pirates")
            {
                return this.globalIndex - 200;
            }
            if (episode == "Future")
            {
                return this.globalIndex - 300;
            }
        }
        throw new Exception("Unkown Episode name" + this.episodeName);
    }
}
