/*
 * Fetches the custom map list from the map server as a JSON array, passes each element to LoadMap,
 * then repositions the grid. Get runs a WWW request in a coroutine and reports either the response
 * text or the error text through one callback, with a flag saying which.
 */
using System;
using System.Collections;
using UnityEngine;
using SimpleJSON;

public class CCCustomMapManager : MonoBehaviour
{

    public UIGrid grid;
    public CCCustomMapItem mapItem;
    public CCMapLoader mapLoader;

    private string uri = "http://maps.example/api/v1/";

    // Use this for initialization
    void Start()
    {
        LoadMaps();
    }
  
    public void LoadMaps()
    {
        Get("categories/custom/maps", delegate(string response, bool error) {
            if (!error && response != null)
            {
                var result = JSON.Parse(response);
                if (result != null)
                {
                    for (int i = 0; i < result.Count; i++)
                    {
                        LoadMap(result[i]);
                    }
                    grid.Reposition();
                }
            }
        });
    }

    private void LoadMap(JSONNode node)
    {

    }

    public void Get(string action, Action<string, bool> onComplete)
    {
        StartCoroutine(Call(action, onComplete));
    }

    public IEnumerator Call(string action, Action<string, bool> onComplete)
    {
        string url = uri + action;

        Debug.Log(url);

        WWW www = new WWW(url);
        yield return www;

        // On failure the callback receives the error message in place of the body, so the flag
        // must be checked before parsing.
        if (www.error != null)
        {
            onComplete(www.error, true);
        }
        else
        {
            onComplete(www.text, false);
        }    
    }


    void Update()
    {
    }
}
