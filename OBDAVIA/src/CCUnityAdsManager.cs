/*
 * Decides when to show a full-screen Unity video ad. There are four thresholds: the start, finish
 * and death counts, plus the id of a level that must be completed first. Each starts from a
 * default, is replaced by a value persisted through CCDataManager, and is refreshed from a remote
 * JSON config at most once a minute. AppStarted, LevelFinished and PlayerDied each increase their
 * own persisted counter. When a counter reaches its threshold it is reset, and the shared purchase
 * object is asked whether ads were bought off; an ad is shown only on a mobile platform without
 * that purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.Advertisements;

public class CCUnityAdsManager : MonoBehaviour
{

    /// <summary>
    /// Shared by every instance and created once by the static constructor, so InitDelegates in
    /// Awake and RemoveDelegates in OnDestroy act on the same object.
    /// </summary>
    private static CCInAppPurchases inAppPurchases;


    /// <summary>
    /// Defaults used until a saved or downloaded value replaces them: an ad every 6th start, 3rd
    /// finish or 9th death, with counting only after level 103 is completed.
    /// </summary>
    private int startAds = 6;
    private int finishAds = 3;
    private int deathAds = 9;
    private int levelIdAds = 103;

    private const string ADS_API_KEY = "YOUR_UNITY_ADS_GAME_ID";

    static CCUnityAdsManager()
    {
        inAppPurchases = new CCGooglePlayInAppPurchases();
    }


    public void OnDestroy()
    {
        inAppPurchases.RemoveDelegates();
    }

    // Use this for initialization
    private void Awake()
    {
        inAppPurchases.InitDelegates();
        // atempt to load ads settings from files
        string startAdsString = CCDataManager.Load("startAds");
        // A null load means nothing was saved yet, so the default stays; a saved value that is not
        // an integer makes int.Parse throw and ends Awake there.
        if (startAdsString != null)
        {
            startAds = int.Parse(startAdsString);
        }
        string finishAdsString = CCDataManager.Load("finishAds");
        if (finishAdsString != null)
        {
            finishAds = int.Parse(finishAdsString);
        }
        string deathAdsString = CCDataManager.Load("deathAds");
        if (deathAdsString != null)
        {
            deathAds = int.Parse(deathAdsString);
        }
        string levelIdAdsString = CCDataManager.Load("levelIdAds");
        if (levelIdAdsString != null)
        {
            levelIdAds = int.Parse(levelIdAdsString);
        }

        // if more then 60s from last successful download start background task for downloading config file
        string adsDownloadLastTimeInSecondsString = CCDataManager.Load("adsDownloadLastTimeInSeconds");
        bool downloadConfigRequired = true; // if no file exists
        if (adsDownloadLastTimeInSecondsString != null)
        {
            // The timestamp is written only after a successful download, so a failed download is
            // retried on the next Awake. Example: saved 1000 and now 1045 gives 45, so there is no
            // download; now 1061 gives 61, so the download starts.
            int lastTimeDownloadTriedInSeconds = int.Parse(adsDownloadLastTimeInSecondsString);
            var epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            int cur_time = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
            int timeDiff = cur_time - lastTimeDownloadTriedInSeconds;
            downloadConfigRequired = (timeDiff > 60);
        }
        if (downloadConfigRequired)
        {
            StartCoroutine("DownloadConfig");
        }
    }


    /// <summary>
    /// Keys missing from the JSON leave the current values. On success all four values and the
    /// current time are saved, so later runs start from them without a download; on error nothing
    /// is saved.
    /// </summary>
    private IEnumerator DownloadConfig()
    {
        string url = "http://config.example/api/config.json";
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null)
        {
            var dataJSON = JSONObject.Create(www.text);
            var loaded = dataJSON.ToDictionary();
            if (loaded.ContainsKey("startAds"))
            {
                startAds = int.Parse(loaded["startAds"]);
            }
            if (loaded.ContainsKey("finishAds"))
            {
                finishAds = int.Parse(loaded["finishAds"]);
            }
            if (loaded.ContainsKey("deathAds"))
            {
                deathAds = int.Parse(loaded["deathAds"]);
            }
            if (loaded.ContainsKey("levelIdAds"))
            {
                levelIdAds = int.Parse(loaded["levelIdAds"]);
            }
            var epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            int cur_time = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
            CCDataManager.Save("startAds", startAds);
            CCDataManager.Save("finishAds", finishAds);
            CCDataManager.Save("deathAds", deathAds);
            CCDataManager.Save("levelIdAds", levelIdAds);
            CCDataManager.Save("adsDownloadLastTimeInSeconds", cur_time);
        }
        else
        {
            Debug.Log("DownloadConfig ERROR: " + www.error);
        }
    }

    /// <summary>
    /// Before the player completes the level with id levelIdAds, the counters are neither increased
    /// nor saved.
    /// </summary>
    public bool AllowedToStartCounting()
    {
        CCLevelData levelData = CCLevelManagerData.GetLevelById(this.levelIdAds);
        return levelData != null && levelData.IsCompleted();
    }

    // When app is started add 1 to counter and if >= startAds then show video
    public void AppStarted()
    {
        if (AllowedToStartCounting())
        {
            var count = CCDataManager.LoadStartAppCount();
            count++;
            // The counter resets on reaching the threshold even when no ad is shown because of
            // ad-free or non-mobile. Example with startAds 6: starts 1 to 5 save 1 to 5, and the
            // 6th calls the ad check and saves 0.
            if (count >= startAds)
            {
                CheckFullVersionAndShowAds();
                count = 0;
            }
            CCDataManager.SaveStartAppCount(count);
        }
    }

    // When finishing a level add 1 to counter and if >= finishAds then show video
    public void LevelFinished()
    {
        if (AllowedToStartCounting())
        {
            var count = CCDataManager.LoadFinishLevelCount();
            count++;
            if (count >= finishAds)
            {
                CheckFullVersionAndShowAds();
                count = 0;
            }
            CCDataManager.SaveFinishLevelCount(count);
        }
    }

    // When player died add 1 and if counter >= deathAds then show video and open pause overlay
    public void PlayerDied()
    {
        if (AllowedToStartCounting())
        {
            var count = CCDataManager.LoadPlayerDeathCount();
            count++;
            if (count >= deathAds)
            {
                // Only a death threshold also opens the ad-free overlay before the ad.
                CheckFullVersionAndOpenPauseOverlayAndShowAds();
                count = 0;
            }
            CCDataManager.SavePlayerDeathCount(count);
        }
    }

    private void CheckFullVersionAndOpenPauseOverlayAndShowAds()
    {
        if (Application.isMobilePlatform)
        {
            // isAdFree answers through a callback, so the ad decision happens when the purchase
            // check completes, not during this call.
            inAppPurchases.isAdFree(delegate(bool fullVersion) {
                if (!fullVersion)
                {
                    OpenPauseOverlayAndShowAds();
                }
            });
        }
    }

    private void OpenPauseOverlayAndShowAds()
    {
        CCGuiManager.GetInstance().OpenAdsFreeOverlay();
        ShowAds();
    }

    private void CheckFullVersionOnFinishAndSelectAdFree()
    {
        if (Application.isMobilePlatform)
        {
            inAppPurchases.isAdFree(delegate(bool fullVersion) {
                if (!fullVersion)
                {
                    CCGuiManager.GetInstance().SelectAdFreeTabOnFinish();
                    ShowAds();
                }
            });
        } 
    }


    private void CheckFullVersionAndShowAds()
    {
        if (Application.isMobilePlatform)
        {
            inAppPurchases.isAdFree(delegate(bool fullVersion) {
                if (!fullVersion)
                {
                    ShowAds();
                }
            });
        } 
    }


    private void ShowAds()
    {
        Advertisement.Initialize(ADS_API_KEY, false);
        StartCoroutine(ShowAdWhenReady());
    }


    private IEnumerator ShowAdWhenReady()
    {
        // Polls once per frame with no timeout, until an ad is ready or this object is destroyed.
        while (!Advertisement.IsReady())
        {
            yield return null;
        }
        Advertisement.Show();
    }


}
