// Stand-in for the Android native plug-in's Google Play games services (GooglePlayManager and its leaderboard, score,
// player and result types): keeps what it is given and answers from it. Leaderboards keep the best score per player
// and rank lower scores first (the game's boards hold times); achievements keep unlocks and steps; the UI calls are
// counted. What the game sends (unlocks, steps, scores, opened views) is logged, a line each. Members marked
// "stand-in's own" are not the plug-in's: they let a host set up what the Play console and other players would hold,
// and let a test read what the game sent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GPBoardTimeSpan
{
	ALL_TIME
}

public enum GPCollectionType
{
	GLOBAL,
	FRIENDS
}

public class GooglePlayResult
{
	public bool isSuccess;
	public string message;
}

public class GP_GamesResult : GooglePlayResult
{
	public string leaderboardId;
}

public class GooglePlayerTemplate
{
	public string playerId;
	public string name;
	public Texture2D image;

	public GooglePlayerTemplate(string playerId, string name)
	{
		this.playerId = playerId;
		this.name = name;
	}
}

public class GPScore
{
	public long score;
	public int rank;
	public string playerId;

	public GPScore(long score, int rank, string playerId)
	{
		this.score = score;
		this.rank = rank;
		this.playerId = playerId;
	}
}

public class GPLeaderBoard
{
	public string id;
	public string name;

	private readonly Dictionary<string, long> best = new Dictionary<string, long>();

	public GPLeaderBoard(string id, string name)
	{
		this.id = id;
		this.name = name;
	}

	// Stand-in's own: keeps the player's better (lower) score; the game's own submits go through SubmitScoreById.
	public void SubmitScore(string playerId, long score)
	{
		long old;
		if (!best.TryGetValue(playerId, out old) || score < old)
			best[playerId] = score;
	}

	// FRIENDS: the signed-in player and the friends, ranked among themselves. Every time span answers from all scores.
	public List<GPScore> GetScoresList(GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		GooglePlayManager manager = GooglePlayManager.Instance;
		return best.Where(p => collection == GPCollectionType.GLOBAL || p.Key == manager.player.playerId || manager.friends.Any(f => f.playerId == p.Key))
			.OrderBy(p => p.Value)
			.Select((p, i) => new GPScore(p.Value, i + 1, p.Key))
			.ToList();
	}

	public GPScore GetScore(int rank, GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		return GetScoresList(timeSpan, collection).FirstOrDefault(s => s.rank == rank);
	}

	// A player without a score gets score and rank -1.
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		string me = GooglePlayManager.Instance.player.playerId;
		return GetScoresList(timeSpan, collection).FirstOrDefault(s => s.playerId == me) ?? new GPScore(-1, -1, me);
	}
}

public class GooglePlayManager
{
	private static GooglePlayManager instance;

	public static GooglePlayManager Instance
	{
		get { return instance ?? (instance = new GooglePlayManager()); }
	}

	// Raised on the frame after LoadLeaderBoards, when leaderBoards holds the boards. They are held only while it is
	// raised, so each of the game's requests loads them anew and is answered on a later frame, as the service does.
	public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;

	public GooglePlayerTemplate player = new GooglePlayerTemplate("player", "Player");
	public Dictionary<string, GPLeaderBoard> leaderBoards = new Dictionary<string, GPLeaderBoard>();

	// Stand-in's own: the boards the Play console defines (by id), the player's friends, and what the game sent.
	public readonly Dictionary<string, GPLeaderBoard> definedBoards = new Dictionary<string, GPLeaderBoard>();
	public readonly List<GooglePlayerTemplate> friends = new List<GooglePlayerTemplate>();
	public readonly HashSet<string> unlockedAchievements = new HashSet<string>();
	public readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
	public int achievementsUIShown;
	public int leaderBoardsUIShown;

	// Stand-in's own: defines a board as the Play console would; LoadLeaderBoards then lists it.
	public GPLeaderBoard DefineLeaderBoard(string id, string name)
	{
		GPLeaderBoard board = new GPLeaderBoard(id, name);
		definedBoards[id] = board;
		return board;
	}

	public void LoadLeaderBoards()
	{
		AndroidNativeFrames.Later(delegate
		{
			foreach (GPLeaderBoard board in definedBoards.Values)
				leaderBoards[board.id] = board;
			if (ActionLeaderboardsLoaded != null)
				ActionLeaderboardsLoaded(new GooglePlayResult { isSuccess = true, message = "" });
			leaderBoards.Clear();
		});
	}

	public GooglePlayerTemplate GetPlayerById(string playerId)
	{
		if (player.playerId == playerId)
			return player;
		return friends.FirstOrDefault(f => f.playerId == playerId);
	}

	public void SubmitScoreById(string leaderboardId, long score)
	{
		GPLeaderBoard board;
		Debug.Log("Google Play: score " + score + " submitted to leaderboard " + leaderboardId);
		if (definedBoards.TryGetValue(leaderboardId, out board))
			board.SubmitScore(player.playerId, score);
	}

	// The boards answer from the scores they keep, so there is nothing to refresh.
	public void UpdatePlayerScore(string leaderboardId, GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
	}

	public void ShowLeaderBoardsUI()
	{
		leaderBoardsUIShown++;
		Debug.Log("Google Play: leaderboards view opened");
	}

	public void UnlockAchievement(string achievementName)
	{
		unlockedAchievements.Add(achievementName);
		Debug.Log("Google Play: achievement " + achievementName + " unlocked");
	}

	public void IncrementAchievement(string achievementName, int numsteps)
	{
		int steps;
		achievementSteps.TryGetValue(achievementName, out steps);
		achievementSteps[achievementName] = steps + numsteps;
		Debug.Log("Google Play: achievement " + achievementName + " stepped by " + numsteps + " to " + achievementSteps[achievementName]);
	}

	// As Google Play's setSteps: the steps never go down.
	public void SetAchievementSteps(string achievementName, int steps)
	{
		int old;
		achievementSteps.TryGetValue(achievementName, out old);
		achievementSteps[achievementName] = Math.Max(old, steps);
		Debug.Log("Google Play: achievement " + achievementName + " steps set to " + steps);
	}

	public void ShowAchievementsUI()
	{
		achievementsUIShown++;
		Debug.Log("Google Play: achievements view opened");
	}
}
