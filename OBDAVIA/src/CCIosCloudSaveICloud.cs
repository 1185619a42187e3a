/*
 * Keeps the saved data in the iCloud key-value store; load gives "" when nothing is saved.
 */
public partial class CCIosCloudSave
{
	private const string saveKey = "ccsavegame";

	public string load()
	{
		string json = ISN_CloudKeyValueStore.GetString(saveKey);
		return json ?? string.Empty;
	}

	public void save(string json)
	{
		ISN_CloudKeyValueStore.SetString(saveKey, json);
	}
}
