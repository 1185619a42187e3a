/*
 * Offers a callable method that erases every PlayerPrefs key and value.
 */
using UnityEngine;

public class CCPlayerPrefsDeleteAll : MonoBehaviour {

	public void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}
}
