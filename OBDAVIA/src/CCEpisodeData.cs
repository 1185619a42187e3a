/*
 * Builds one story episode as an ordered chain of levels: CreateLevels makes mapCount levels with
 * consecutive ids starting at firstLevelId, links each to its neighbours and keeps them in order.
 * The count methods walk that list to total missions and diamonds.
 */
using System.Collections.Generic;

public class CCEpisodeData {

	private string name;
	private int episodeId;
	private int mapCount;

	private List<CCLevelData> levels;
	public CCEpisodeData(string name, int episodeId, int firstLevelId, int mapCount) {
		this.name = name;
		this.episodeId = episodeId;
		this.nextFreeLevelId = firstLevelId;
		this.mapCount = mapCount;
		CreateLevels();
	}

	private void CreateLevels() {

		this.levels = new List<CCLevelData>();

		string mapPath = CCFilePath.GetMapXmlPath(CCMapType.STORY);
		CCLevelData previousLevel = null;

		// With firstLevelId 5 and mapCount 3 this yields ids 5, 6, 7 and files map5.tmx to
		// map7.tmx; a mapCount of zero leaves the list empty.
		for (var index = 1; index <= mapCount; index++) {
			int currentLevelId = GetNextFreeLevelId();
			string mapfileName = string.Format("map{0}.tmx", currentLevelId);
			CCLevelData current = new CCLevelData(mapfileName, mapPath, currentLevelId, name);
			if (previousLevel != null) {
				previousLevel.SetNextLevel(current);
				current.SetPreviousLevel(previousLevel);
			}
			previousLevel = current;
			levels.Add(current);
		}
	}

	public List<CCLevelData> GetLevels() {
		return levels;
	}

	public string GetName() {
		return name;
	}

	public int GetEpisodeId() {
		return episodeId;
	}

	public int getMissionCompletedCount() {
		int missionCompleted = 0;
		foreach (CCLevelData lvl in levels) {
			missionCompleted += lvl.GetMissionCompletedCount();
		}
		return missionCompleted;
	}

	public int getDiamondsCollectedCount() {
		int diamondsCollected = 0;
		foreach (CCLevelData lvl in levels) {
			if (lvl.IsDiamondCollected()) {
				diamondsCollected++;
			}
		}
		return diamondsCollected;
	}

	private int nextFreeLevelId;
	/// <summary>
	/// Post-increment returns the current id, then advances it for the next call.
	/// </summary>
	private int GetNextFreeLevelId() {
		return this.nextFreeLevelId++;
	}
}
