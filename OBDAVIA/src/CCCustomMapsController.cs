using System.IO;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class CCCustomMapsController : MonoBehaviour {

    private string[] fileNames;
    public CCMapType mapType;
    public Transform mapGrid;
    public CCCustomMapItem mapItemPrefab;
    public TextMeshPro customMapsPathLabel;

    public string URL;
    public bool loadMapsFromURL = false;

    public UIPanel loadingPanel;
    public TextMeshPro loadingLabel;
    public TextMeshPro loadingFailLabel;

    /// <summary>
    /// Null until the first OnEnable; after that it points to whichever controller was enabled most
    /// recently.
    /// </summary>
    private static CCCustomMapsController instance = null;
    public static CCCustomMapsController Instance
    {
        get
        {
            return instance;
        }
    }

    private void ShowLoadingLabel()
    {
        loadingLabel.gameObject.SetActive(true);
        loadingFailLabel.gameObject.SetActive(false);
    }

    private void ShowFailLabel()
    {
        loadingLabel.gameObject.SetActive(false);
        loadingFailLabel.gameObject.SetActive(true);
    }

    void OnEnable()
    {
        instance = this;
        loadingPanel.gameObject.SetActive (true);
        ShowLoadingLabel ();
        CheckDirectories();
        RefreshMaps();
    }

    private void CheckDirectories()
    {
        // Only the custom folder is created here; other map types rely on their folder already
        // existing, and Directory.GetFiles throws if it does not.
        if (mapType.Equals(CCMapType.CUSTOM) && !Directory.Exists(CCFilePath.GetCustomMapDirectory()))
        {
            Debug.Log("Directory created: " + CCFilePath.GetCustomMapDirectory());
            Directory.CreateDirectory(CCFilePath.GetCustomMapDirectory());
        }
    }

    public void RefreshMaps() {
        if (loadMapsFromURL) {
            LoadMapsFromWWW ();
        } else {
            LoadMapsFromDirectory ();
        }

    }


    public void LoadMapsFromDirectory()
    {
        // Search pattern by type: VERSUS matches names like dm01.tmx, DEFAULT matches names like
        // map01.tmx, and CUSTOM takes every .tmx file.
        string ext = "*.tmx";
        if(mapType == CCMapType.VERSUS)
        {
            ext = "dm*.tmx";
        }
        else if(CCMapType.DEFAULT == mapType)
        {
            ext = "map*.tmx";
        }
            

           fileNames = null;
        if(mapType == CCMapType.CUSTOM)
        {
            fileNames = Directory.GetFiles(CCFilePath.GetCustomMapDirectory(), ext);
        }
        else
        {
            fileNames = Directory.GetFiles(CCFilePath.GetMapDirectory(mapType), ext);
        }

        FillGrid ();
    }



    public void LoadMapsFromWWW()
    {
        // When the request fails, the callback receives the error text as the response, which is
        // ignored here; only the fail label is shown.
        GET (delegate(string response, bool error) {
            if (error == false && response != null) {

                var arrayData = JSON.Parse(response);

                if (arrayData != null) {
                    fileNames = new string[arrayData.Count];
                    for (int i = 0; i < arrayData.Count; i++) {
                        // Removes any embedded double quotes from each entry, so a value of
                        // "a.tmx" with quotes becomes a.tmx.
                        fileNames [i] = arrayData [i].Value.Replace ("\"", string.Empty);
                    }

                    FillGrid ();
                }
            } else {
                ShowFailLabel ();
            }
        });
    }

    public void GET(Action<string, bool> onComplete)
    {
        StartCoroutine (Call (onComplete));
    }

    public IEnumerator Call(Action<string, bool> onComplete) {
        var www = new WWW (URL);

        // Suspends the coroutine until the request finishes; a non-null error means failure, and
        // the error text is passed on in place of the body.
        yield return www;


        if (www.error != null) {
            onComplete.Invoke (www.error, true);
        } else {
            onComplete.Invoke (www.text, false);
        }
    }

    private void FillGrid()
    {
        //Clear current data
        int childCount = mapGrid.childCount;
        // Clears the items from any earlier fill so that a refresh never shows duplicates.
        for (int i = childCount - 1; i >= 0; --i)
        {
            Destroy(mapGrid.GetChild(i).gameObject);
        }

        if (fileNames != null)
        {
            for (int i = 0; i < fileNames.Length; i++)
            {
                // Each map loads in its own coroutine, so callbacks can arrive in any order, and
                // the grid is repositioned after every item is added.
                StartCoroutine(CCMap.CreateFromXML(fileNames[i], CCFilePath.GetMapXmlPath(mapType), delegate(CCMap map)
                    {
                        // A map that cannot be had is left out of the list.
                        if (map == null)
                        {
                            return;
                        }
                        map.LoadMeta();
                        if(map.title != string.Empty && map.author != string.Empty)
                        {
                            GameObject mapItem = NGUITools.AddChild(mapGrid.gameObject, mapItemPrefab.gameObject);
                            CCCustomMapItem item = mapItem.GetComponent<CCCustomMapItem>();

                            CCCustomMapItemData data = new CCCustomMapItemData();
                            data.File = map.rawSrc;
                            data.Title = map.title;
                            data.GameMode = map.gameMode;
                            // Example: author "cube" and src "maps/level1.tmx" give the subtitle
                            // "cube - level1.tmx".
                            data.Subtitle = map.author + " - " + map.src.Substring(map.src.LastIndexOf('/') + 1);
                            item.SetData(data);
                            mapGrid.GetComponent<UIGrid>().Reposition();
                        }
                    }));
        
            }
        }

        // Runs as soon as the loads have been started, so the panel hides before the items arrive.
        loadingPanel.gameObject.SetActive(false);
    }

    private IEnumerator DownloadFile(string file, Action<string, bool> onComplete) {

        if (file.Contains ("file://")) {
            yield return null;
        } else {
            var www = new WWW (file);
        
            yield return www;
            var filename = GetFileNameFromUri (file);
            if (www.error != null || filename == null) {
                onComplete.Invoke (string.Empty, true);
            } else {
                var path = Path.Combine (CCFilePath.GetCustomMapDirectory (), filename);
                // Writes to the custom folder under the URI's last path segment and replaces any
                // existing file of that name; that segment names no folder, so the file stays inside.
                File.WriteAllBytes (path, www.bytes);
                onComplete.Invoke (path, false);
            }
        }
    }

    private string GetFileNameFromUri(string uri) {
        // The part after the last slash or backslash (the whole string when it has none); a dot
        // segment or an empty one names no file, and gives null.
        int slashPos = uri.LastIndexOfAny (new char[] { '/', '\\' });
        string filename = uri.Substring (slashPos + 1);
        return filename.Trim ('.') == string.Empty ? null : filename;
    }

    public void DownloadMap(CCCustomMapItemData data, Action<string, bool> onComplete) {
        if (data.File.Contains ("http://")) {
                    StartCoroutine (DownloadFile (data.File, (string path, bool error) => {
                        onComplete.Invoke(path, error);
                    }));
        } else {
            onComplete.Invoke(data.File, false);
        }
    }
}
