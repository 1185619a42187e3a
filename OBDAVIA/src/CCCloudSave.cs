/*
 * The platform's cloud copy of the saved data: load returns the saved text, save replaces it.
 */
public interface CCCloudSave {
	string load();
	void save(string json);
}
