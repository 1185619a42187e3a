/*
 * Keeps the saved data in the console's connected storage; load gives "" when nothing is saved.
 */
public partial class CCXboxOneCloudSave
{
	private const string saveName = "ccsavegame.dat";

	public string load()
	{
		return XboxConnectedStorage.Read(saveName) ?? string.Empty;
	}

	public void save(string json)
	{
		XboxConnectedStorage.Write(saveName, json);
	}
}
