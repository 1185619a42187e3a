using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Random = UnityEngine.Random;

public class CCMapLoader : MonoBehaviour
{
	CCMap map;

	public void Download (CCMap map)
	{
		this.map = map;

		DownloadTMX((tmxPath, errorTMX) => {
			if (!errorTMX){
				Debug.Log("DONE:"+tmxPath);
				DownloadTilesets((errorTileset) => {
					if (!errorTileset){
						// The map's source is switched to the local TMX path only after every
						// tileset has succeeded.
						map.src = tmxPath;
						Application.LoadLevel("Game");
					}else{
						Debug.Log("ERROR DOWNLOADING TILESETS");
					}
				});
			}else{
				Debug.Log("ERROR DOWNLOADING TMX");
			}
		});
	}

	public void DownloadTilesets (Action<bool> onComplete)
	{
		Debug.Log("START DownloadTilesets");
		// Downloads run in parallel, so completion is detected by counting successes against the
		// number of tilesets.
		int downloaded = 0;
		foreach (CCTileset tileset in map.tilesets){

			StartCoroutine(DownloadFile (tileset.url, (path, error)=>{
				if (error){
					Debug.Log("ERROR DOWNLOAD TILESET:"+path);
					onComplete(true);
				}else{
					tileset.url = path;
					downloaded++;
					if (downloaded == map.tilesets.Count)
					{
						Debug.Log("DONE DOWNLOADING ALL TILESETS");
						onComplete(false);
					}
				}
			}));
		}
	}

	public void DownloadTMX(Action<string, bool> onComplete)
	{
		StartCoroutine(DownloadFile(map.src, onComplete));
	}

	IEnumerator DownloadFile (string file, Action<string, bool> onComplete)
	{
		Debug.Log("DownloadFile:"+file);
		// Local sources are not copied; the callback runs one frame later with the unchanged path
		// and no error.
		if (file.Contains("file://")) {
			Debug.Log("FILE IS LOCAL");
			yield return null;
			onComplete(file, false);
		}else{
			Debug.Log("DownloadFile:"+file);
			WWW www = new WWW(file);
			yield return www;
			string filename = this.GetFileNameFromUri(file);
			Debug.Log("Filename:"+filename);
			if (www.error != null || filename == null) 
			{
				onComplete(string.Empty, true);
			}
			else 
			{
				// Saved under the last path segment, so two sources with the same file name write
				// to the same path.
				string path =  Application.streamingAssetsPath + "/" + filename;
				Debug.Log("WRITE:"+path);
				File.WriteAllBytes(path, www.bytes); //Write the file to the path specified
				onComplete(path, false);
			}
			www.Dispose();
		}
	}

	// The part after the last slash or backslash; a dot segment or an empty one names no file, and gives null.
	string GetFileNameFromUri (string uri)
	{
		var id = uri.LastIndexOfAny(new char[] { '/', '\\' });
		string filename = uri.Substring(id + 1);
		return filename.Trim('.') == string.Empty ? null : filename;
	}
}
