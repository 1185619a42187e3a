/*
 * Keeps game data in one static string dictionary, loaded once by the static constructor from
 * cloud save or, failing that, from the PlayerPrefs "DataJson" entry. Every Save writes the value
 * into the dictionary and then stores the whole dictionary as JSON both locally and to the cloud.
 * The typed wrappers build keys from a template plus a map hash or player index, turn values into
 * strings, and parse them back with defaults when a key is missing. Input bindings and the start,
 * finish and death counters go straight to PlayerPrefs instead, so they are never part of the JSON
 * or the cloud copy.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CCDataManager
{

    #region player
    /// <summary>
    /// Key templates are filled with string.Format; for example missionKey with hash "abc" and
    /// mission 2 gives "Map_abc_Mission2".
    /// </summary>
    private const string playerSkin = "Player_{0}_Skin";
    private const string fullScreenSettingsKey = "SettingsFullScreen";
    private const string resolutionSettingsKey = "SettingsResolution";
    private const string musicVolumeSettingsKey = "SettingsMusicVolume";
    private const string soundVolumeSettingsKey = "SettingsSoundVolume";
    private const string settingsXKey = "Settings_X_{0}";
    private const string lastSelectedMap = "LastSelectedMap";
    #endregion

    #region maps
    private const string mapCompletedKey = "Map_{0}_Completed";
    private const string missionKey = "Map_{0}_Mission{1}";
    private const string diamondInMapCollectedKey = "Map_{0}_Diamond";
    private const string maxCoinsInMapKey = "Map_{0}_Coins";
    private const string minTimeInMapKey = "Map_{0}_Time";
    #endregion

    private const string playerControllerKey = "Player_{0}_Controller";

    private const string keyboardBindings = "KeyboardBindings";
    private const string gamepadBindings = "GamepadBindings";
    private const string skipMenu = "SkipMenu";
    private const string startAppCount = "StartAppCount";
    private const string finishLevelCount = "FinishLevelCount";
    private const string playerDeathCount = "PlayerDeathCount";

    /// <summary>
    /// Holds every value as a string; it starts empty and is swapped for the loaded data only when
    /// that data has at least one entry.
    /// </summary>
    private static Dictionary<string, string> data;

    static CCDataManager()
    {
        data = new Dictionary<string, string>();

        string jsonData = string.Empty;

        try
        {
            // Cloud save is tried first; a NotImplementedException is caught and logged, but any
            // other exception escapes the static constructor, and every later use of the class
            // then throws TypeInitializationException.
            jsonData = SocialManager.socialFeatures.getCloudSave().load();
        }
        catch (System.NotImplementedException e)
        {
            Debug.Log(e.Message);
        }                

        // An empty cloud result falls back to the local copy.
        if (jsonData.Length == 0 || jsonData == string.Empty)
        {
            jsonData = PlayerPrefs.GetString("DataJson");
        }

        Dictionary<string, string> loadedData = JSONObject.Create(jsonData).ToDictionary();

        // If nothing is found or nothing parses into entries, the empty dictionary from above is
        // kept.
        if (loadedData != null && loadedData.Count > 0)
        {
            data = loadedData;
        }
    }

    public static void Save(string key, float value)
    {
        // Floats are written with ToString and read back with float.Parse, and both use the
        // current culture.
        Save(key, value.ToString());
    }

    public static void Save(string key, int value)
    {
        Save(key, value.ToString());
    }

    public static void Save(string key, string value)
    {
        if (data != null)
        {
            // Assigning by key overwrites any earlier value, so saving the same key twice keeps
            // only the last value.
            data[key] = value;
            // Each call serializes the entire dictionary and writes it locally before the cloud,
            // so every single-key save costs a full write.
            string jsonString = JSONObject.Create(data).Print(false);
            PlayerPrefs.SetString("DataJson", jsonString);
            PlayerPrefs.Save();

            try
            {
                SocialManager.socialFeatures.getCloudSave().save(jsonString);
            }
            catch (System.NotImplementedException e)
            {
                Debug.Log(e.Message);
            }            
        }
        else
        {
            Debug.Log("!ERROR SAVE:" + key + "==" + value);
        }
    }

    /// <summary>
    /// Returns null for a missing key, and the typed loaders use that to apply their defaults.
    /// </summary>
    public static string Load(string key)
    {
        if (data != null && data.ContainsKey(key))
        {
            return data[key];
        }
        return null;
    }

    #region Player
    public static void SaveFullScreenSettings(bool fullScreen)
    {
        Save(fullScreenSettingsKey, fullScreen ? 1 : 0);
    }

    public static bool LoadFullScreenSettings()
    {
        // A key that was never saved compares unequal to "1", so the result is false.
        return Load(fullScreenSettingsKey) == "1";
    }

    public static void SaveResolutionSettings(string resolution)
    {
        Save(resolutionSettingsKey, resolution);
    }

    public static string LoadResolutionSettings()
    {
        return Load(resolutionSettingsKey);
    }

    public static void SaveMusicVolumeSettings(float musicVolume)
    {
        Save(musicVolumeSettingsKey, musicVolume);
    }

    public static float LoadMusicVolumeSettings()
    {
        string val = Load(musicVolumeSettingsKey);

        if (val != null)
        {
            return float.Parse(val);
        }

        // A volume that was never saved defaults to full volume.
        return 1.0f;
    }

    public static void SaveSoundVolumeSettings(float soundVolume)
    {
        Save(soundVolumeSettingsKey, soundVolume);
    }

    public static float LoadSoundVolumeSettings()
    {
        string val = Load(soundVolumeSettingsKey);

        if (val != null)
        {
            return float.Parse(val);
        }

        return 1.0f;
    }

    public static void SaveLastSelectedMapHash(string hash)
    {
        Save(lastSelectedMap, hash);
    }

    public static string LoadLastSelectedMapHash()
    {
        return Load(lastSelectedMap);
    }
    #endregion

    #region Maps
    public static void SaveMapComplete(string hash)
    {
        string key = string.Format(mapCompletedKey, hash);
        Save(key, 1);
    }

    public static bool LoadMapCompleted(string hash)
    {
        string key = string.Format(mapCompletedKey, hash);
        string val = Load(key);

        return val == "1";
    }

    public static void SaveMissionComplete(string hash, int missionID)
    {
        string key = string.Format(missionKey, hash, missionID);
        Save(key, 1);
    }

    public static bool LoadMissionCompleted(string hash, int missionID)
    {
        string key = string.Format(missionKey, hash, missionID);
        string val = Load(key);

        return val == "1";
    }

    public static void SaveDiamondCollected(string hash)
    {
        string key = string.Format(diamondInMapCollectedKey, hash);
        Save(key, 1);
    }

    public static bool LoadDiamondCollected(string hash)
    {
        string key = string.Format(diamondInMapCollectedKey, hash);
        string val = Load(key);

        return val == "1";
    }

    public static void SaveMaxCollectedCoins(string hash, int coins)
    {
        string key = string.Format(maxCoinsInMapKey, hash);
        Save(key, coins);
    }

    public static int LoadMaxCollectedCoins(string hash)
    {
        string key = string.Format(maxCoinsInMapKey, hash);
        string val = Load(key);

        if (val != null)
        {
            // int.Parse throws if the stored text is not an integer.
            return int.Parse(val);
        }

        return 0;
    }

    public static void SaveMinRequiredTime(string hash, float time)
    {
        string key = string.Format(minTimeInMapKey, hash);
        Save(key, time);
    }

    public static float LoadMinRequiredTime(string hash)
    {
        string key = string.Format(minTimeInMapKey, hash);
        string val = Load(key);

        // Zero or a negative stored time counts as unset; for example a saved "0" loads as 99.99.
        float minTime = 99.99f;
        if (val != null)
        {
            minTime = float.Parse(val);
            if (minTime <= 0)
            {
                minTime = 99.99f;
            }
        }
        return minTime;
    }
    #endregion

    public static void SaveSkinForPlayer(int player, string skin)
    {
        string key = string.Format(playerSkin, player);
        Save(key, skin);
    }

    public static string LoadSkinForPlayer(int player)
    {
        string key = string.Format(playerSkin, player);
        return Load(key);
    }

    public static void SaveSetting(string setting, int value)
    {
        string key = string.Format(settingsXKey, setting);
        Save(key, value);
    }

    public static void SaveControllerForPlayer(int player, string controllerMD5)
    {
        string key = string.Format(playerControllerKey, player);
        Save(key, controllerMD5);
    }

    public static string LoadControllerForPlayer(int player)
    {
        string key = string.Format(playerControllerKey, player);
        return Load(key);
    }

    public static void ClearControllerForPlayer()
    {
        // Clears players 0 to 3 by storing an empty string instead of removing the key, so
        // LoadControllerForPlayer then returns "" rather than null; each call saves in full, which
        // makes four writes.
        for(int p = 0; p < 4; p ++)
        {
            SaveControllerForPlayer(p, string.Empty);
        }
    }

    public static int LoadSetting(string setting)
    {
        string key = string.Format(settingsXKey, setting);
        string val = Load(key);

        if (val != null)
        {
            return int.Parse(val);
        }
        return 0;
    }

    public static void SaveGamepadBindings(string bindingData)
    {
        // Goes only to PlayerPrefs and does not call PlayerPrefs.Save, so the value is not in the
        // JSON or the cloud copy.
        PlayerPrefs.SetString(gamepadBindings, bindingData);
    }

    public static string LoadGamepadBindings()
    {
        // Returns null when nothing is stored, instead of PlayerPrefs' empty-string default.
        if (PlayerPrefs.HasKey(gamepadBindings))
        {
            return PlayerPrefs.GetString(gamepadBindings);
        }
        return null;
    }

    public static void SaveKeyboardBindings(string bindingData)
    {
        PlayerPrefs.SetString(keyboardBindings, bindingData);
    }

    public static string LoadKeyboardBindings()
    {
        if (PlayerPrefs.HasKey(keyboardBindings))
        {
            return PlayerPrefs.GetString(keyboardBindings);
        }
        return null;
    }

    public static void SaveSkipMenu(bool skip)
    {
        Save(skipMenu, skip ? 1 : 0);
    }

    public static bool LoadSkipMenu()
    {
        return Load(skipMenu) == "1";
    }

    public static void SaveStartAppCount(int count)
    {
        // The counters are stored as PlayerPrefs integers outside the dictionary, so they stay on
        // this device.
        PlayerPrefs.SetInt(startAppCount, count);
    }

    public static int LoadStartAppCount()
    {
        if (PlayerPrefs.HasKey(startAppCount))
        {
            return PlayerPrefs.GetInt(startAppCount);
        }
        return 0;
    }

    public static void SaveFinishLevelCount(int count)
    {
        PlayerPrefs.SetInt(finishLevelCount, count);
    }

    public static int LoadFinishLevelCount()
    {
        if (PlayerPrefs.HasKey(finishLevelCount))
        {
            return PlayerPrefs.GetInt(finishLevelCount);
        }
        return 0;
    }

    public static void SavePlayerDeathCount(int count)
    {
        PlayerPrefs.SetInt(playerDeathCount, count);
    }

    public static int LoadPlayerDeathCount()
    {
        if (PlayerPrefs.HasKey(playerDeathCount))
        {
            return PlayerPrefs.GetInt(playerDeathCount);
        }
        return 0;
    }
}
