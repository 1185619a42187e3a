/*
 * Game Center leaderboard access: FindOrCreateLeaderboard looks up a board by a normalised name,
 * keeps it in loadedLeaderBoard and passes to the callback whether it was found.
 * UploadLeaderboardScore reports only when a board is held, subscribing OnScoreSubmitted, which
 * logs the outcome and unsubscribes itself.
 */
using System;
using UnityEngine;

public partial class CCIosLeaderboard : CCLeaderboard {
    GK_Leaderboard loadedLeaderBoard;

    void OnScoreSubmitted(ISN_Result result) {

        Debug.Log("OnScoreSubmitted");
        //unsubscribing from the event
        GameCenterManager.OnScoreSubmitted -= OnScoreSubmitted;
        if(result.IsSucceeded) {
            Debug.Log("Score Submited");
        } else {
            Debug.Log("Score Submit Failed");
        }
    }

    public void FindOrCreateLeaderboard(String leaderboard, Action<bool> onComplete) {
        Debug.Log("FindOrCreateLeaderboard");
        // Hyphens are removed and letters lowercased before the lookup, e.g. "Stone-Age" becomes
        // "stoneage".
        leaderboard = leaderboard.Replace("-", string.Empty).ToLower();
        Debug.Log("Leaderboardname:" + leaderboard);
        loadedLeaderBoard = GameCenterManager.GetLeaderboard(leaderboard);
        Debug.Log("this.loadedLeaderBoard:" + loadedLeaderBoard);
        bool found = loadedLeaderBoard != null;
        Debug.Log("FOUND LEADERBOARD:" + found);
        onComplete(found);
    }

    public void UploadLeaderboardScore(int score) {
        Debug.Log("UploadLeaderboardScore");
        Debug.Log("UploadLeaderboardScore:" + score);
        if(this.loadedLeaderBoard != null) {
            Debug.Log("this.loadedLeaderBoard NOT NULL");
            // The subscription made for each upload is removed again in OnScoreSubmitted when the
            // result arrives.
            GameCenterManager.OnScoreSubmitted += OnScoreSubmitted;
            GameCenterManager.ReportScore(score, loadedLeaderBoard.id);
        }
    }

    public void OpenLeaderboardUi()
    {
        GameCenterManager.ShowLeaderboards();
    }

}
