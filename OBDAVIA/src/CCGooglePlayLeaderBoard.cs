/*
 * Wraps Google Play Games leaderboards behind CCLeaderboard so each request waits until the game
 * is connected and the board list is loaded. Every public operation packs its work into an Action
 * and hands it to doStuffWithLeaderBoard. That method runs the action at once, or parks it in
 * connectedQueue or loadQueue until the matching result handler drains that queue.
 * FindOrCreateLeaderboard has to succeed first, because the other operations read
 * currentLeaderBoardId only when their action finally runs, not when it is queued.
 */
using System;
using System.Collections.Generic;

public class CCGooglePlayLeaderBoard : CCLeaderboard
{
    /// <summary>
    /// Actions waiting for a successful connection; each one may in turn load the boards and move
    /// its inner action to loadQueue.
    /// </summary>
    private List<Action> connectedQueue = new List<Action>();
    /// <summary>
    /// Set only by FindOrCreateLeaderboard; every queued score action reads whatever value it holds
    /// when that action runs.
    /// </summary>
    private string currentLeaderBoardId;
    private List<Action> loadQueue = new List<Action>();

    public CCGooglePlayLeaderBoard()
    {
        GooglePlayConnection.ActionConnectionResultReceived += this.ActionConnectionResultReceived;
        GooglePlayManager.ActionLeaderboardsLoaded += this.OnLeaderBoardsLoaded;
    }

    /// <summary>
    /// On success this runs the queued actions in order and then empties the queue. On failure the
    /// queue is left as it is, so those actions stay pending until a later successful load.
    /// </summary>
    private void OnLeaderBoardsLoaded(GooglePlayResult result)
    {
        if (result.isSuccess)
        {
            this.loadQueue.ForEach(delegate (Action action)
            {
                action();
            });
            this.loadQueue.Clear();
        }
        else
        {
            UnityEngine.Debug.Log("Connection failed with code: " + result.message);
        }
    }

    /// <summary>
    /// Same drain-on-success pattern as OnLeaderBoardsLoaded. A failed connection keeps the queued
    /// actions for a later successful result.
    /// </summary>
    private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        if (result.IsSuccess)
        {
            this.connectedQueue.ForEach(delegate (Action action)
            {
                action();
            });
            this.connectedQueue.Clear();
        }
        else
        {
            UnityEngine.Debug.Log("Connection failed with code: " + result.code.ToString());
        }
    }

    /// <summary>
    /// Matches on the board's display name, not its id, and the first match wins. It only searches
    /// boards that are already loaded and never creates one, so onComplete(false) means no loaded
    /// board has that name.
    /// </summary>
    public void FindOrCreateLeaderboard(string leaderboard, Action<bool> onComplete)
    {
        Action loadAction = delegate
        {
            using (Dictionary<string, GPLeaderBoard>.ValueCollection.Enumerator enumerator = GooglePlayManager.Instance.leaderBoards.Values.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    GPLeaderBoard current = enumerator.Current;
                    if (current.name.Equals(leaderboard))
                    {
                        this.currentLeaderBoardId = current.id;
                        onComplete(true);
                        return;
                    }
                }
            }
            onComplete(false);
        };
        this.doStuffWithLeaderBoard(loadAction);
    }

    /// <summary>
    /// Three paths: not connected means connect and queue a step that checks the board list after
    /// connecting. Connected but with no boards means request a load and queue the action.
    /// Otherwise the action runs synchronously, before this method returns.
    /// </summary>
    private void doStuffWithLeaderBoard(Action loadAction)
    {
        if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayConnection.Instance.connect();
            Action item = delegate
            {
                if (GooglePlayManager.Instance.leaderBoards.Count == 0)
                {
                    GooglePlayManager.Instance.LoadLeaderBoards();
                    this.loadQueue.Add(loadAction);
                }
                else
                {
                    loadAction();
                }
            };
            this.connectedQueue.Add(item);
        }
        else if (GooglePlayManager.Instance.leaderBoards.Count == 0)
        {
            GooglePlayManager.Instance.LoadLeaderBoards();
            this.loadQueue.Add(loadAction);
        }
        else
        {
            loadAction();
        }
    }

    /// <summary>
    /// After submitting, it requests refreshed all-time player scores for both global and friends
    /// collections, which DownloadMyScore and DownloadTopFriends read.
    /// </summary>
    public void UploadLeaderboardScore(int score)
    {
        Action loadAction = delegate
        {
            GooglePlayManager.Instance.SubmitScoreById(this.currentLeaderBoardId, score);
            GooglePlayManager.Instance.UpdatePlayerScore(this.currentLeaderBoardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
            GooglePlayManager.Instance.UpdatePlayerScore(this.currentLeaderBoardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS);
        };
        this.doStuffWithLeaderBoard(loadAction);
    }

    /// <summary>
    /// Builds the friends list from the all-time friends scores. Entries with score or rank of -1
    /// (no score yet) are dropped, and so is the signed-in player's own entry. A score with no
    /// resolvable player is still listed, under the name "Unknown" and with no avatar. If the board
    /// id is not found, onCompleted is never called.
    /// </summary>
    public void DownloadTopFriends(Action<CCLeaderboardInfo[]> onCompleted)
    {
        Action loadAction = delegate
        {
            GPLeaderBoard leaderBoard;
            if (GooglePlayManager.Instance.leaderBoards.TryGetValue(this.currentLeaderBoardId, out leaderBoard))
            {
                List<GPScore> scoresList = leaderBoard.GetScoresList(GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS);
                List<CCLeaderboardInfo> list = new List<CCLeaderboardInfo>();
                GooglePlayerTemplate signedInPlayer = GooglePlayManager.Instance.player;
                using (List<GPScore>.Enumerator enumerator = scoresList.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        GPScore current = enumerator.Current;
                        CCLeaderboardInfo item = new CCLeaderboardInfo();
                        if (current.score == -1 || current.rank == -1)
                        {
                            continue;
                        }
                        // The long score is narrowed to int.
                        item.score = (int)current.score;
                        item.rank = current.rank;
                        GooglePlayerTemplate playerById = GooglePlayManager.Instance.GetPlayerById(current.playerId);
                        if (playerById != null)
                        {
                            if (playerById.playerId.Equals(signedInPlayer.playerId))
                            {
                                continue;
                            }
                            item.name = playerById.name;
                            item.avatar = playerById.image;
                        }
                        else
                        {
                            item.name = "Unknown";
                        }
                        list.Add(item);
                    }
                }
                onCompleted(list.ToArray());
            }
            else
            {
                UnityEngine.Debug.Log("got no board for playerscore");
            }
        };
        this.doStuffWithLeaderBoard(loadAction);
    }

    /// <summary>
    /// Returns the global all-time score at rank 1, or -1 when that entry is absent. When the board
    /// id is not loaded, onCompleted is never invoked.
    /// </summary>
    public void DownloadWorldRecord(Action<int> onCompleted)
    {
        Action loadAction = delegate
        {
            GPLeaderBoard leaderBoard;
            if (GooglePlayManager.Instance.leaderBoards.TryGetValue(this.currentLeaderBoardId, out leaderBoard))
            {
                GPScore score = leaderBoard.GetScore(1, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
                if (score != null)
                {
                    onCompleted((int)score.score);
                }
                else
                {
                    onCompleted(-1);
                }
            }
        };
        this.doStuffWithLeaderBoard(loadAction);
    }

    /// <summary>
    /// Passes null when the player has no rank or score (-1). When the player score object itself
    /// is null or the board is missing, onCompleted is never invoked.
    /// </summary>
    public void DownloadMyScore(Action<CCLeaderboardInfo> onCompleted)
    {
        Action loadAction = delegate
        {
            GPLeaderBoard leaderBoard;
            if (GooglePlayManager.Instance.leaderBoards.TryGetValue(this.currentLeaderBoardId, out leaderBoard))
            {
                GPScore currentPlayerScore = leaderBoard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
                if (currentPlayerScore != null)
                {
                    if (currentPlayerScore.score == -1 || currentPlayerScore.rank == -1)
                    {
                        onCompleted(null);
                    }
                    else
                    {
                        CCLeaderboardInfo info = new CCLeaderboardInfo();
                        info.score = (int)currentPlayerScore.score;
                        info.rank = currentPlayerScore.rank;
                        GooglePlayerTemplate playerById = GooglePlayManager.Instance.GetPlayerById(currentPlayerScore.playerId);
                        if (playerById != null)
                        {
                            info.name = playerById.name;
                            info.avatar = playerById.image;
                        }
                        else
                        {
                            info.name = "Unknown";
                        }
                        onCompleted(info);
                    }
                }
            }
        };
        this.doStuffWithLeaderBoard(loadAction);
    }

    public void OpenLeaderboardUi()
    {
        GooglePlayManager.Instance.ShowLeaderBoardsUI();
    }

    private void OnScoreSubmited(GP_GamesResult result)
    {
        string leaderboardId = result.leaderboardId;
        string message = result.message;
    }
}
