/*
 * Keeps the saved data as one saved game on Google Play; load gives "" when nothing is saved.
 */
public class CCGooglePlayCloudSave : CCCloudSave
{
	private const string saveName = "ccsavegame";

	public string load()
	{
		string json = GooglePlaySavedGamesManager.Instance.Load(saveName);
		return json ?? string.Empty;
	}

	public void save(string json)
	{
		GooglePlaySavedGamesManager.Instance.Save(saveName, json);
	}
}
