using System.Xml.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;

public class CCTileset
{
	public string name;             // What will be the name of the generated texture
	public string source;           // Full URL or relative path to the texture. This is used in Load Method.
	public string sourceRaw;        // Raw source string
	public string url;              // Raw path of texture being loaded and confirmed
	public string hash;
	public int firstGid;           // First Global Id
	public int tileWidth;          // 64
	public int tileHeight;         // 64
	public int spacing;
	public int margin;
	public Texture2D texture;
	public Dictionary<int, CCTile> Tiles = new Dictionary<int, CCTile>();

	public CCTileset(XElement node, string xmlPath)
	{
		name = CCXMLHelper.ReadStringAttribute(node, "name", string.Empty);
		firstGid = CCXMLHelper.ReadIntAttribute(node, "firstgid");
		tileWidth = 64;
		tileHeight = 64;
		spacing = CCXMLHelper.ReadIntAttribute(node, "spacing");
		margin = CCXMLHelper.ReadIntAttribute(node, "margin");

		//<tileset> (assuming .png)
		//  <image source=TILESETNAME.PNG/>
		this.sourceRaw = CCXMLHelper.ReadStringAttribute(node.Element("image"), "source", string.Empty);
		this.source = Path.Combine(Path.GetDirectoryName(this.sourceRaw), Path.GetFileName(this.sourceRaw));
		this.url = xmlPath + source;
		if (!url.Contains("://")) { this.url = "file://" + url; }
	}

	//Goal: Store a texture + a dictionary of unique Tiles
	//Create a dictionary that will contain all tiles from the entire spritesheet.
	public IEnumerator Load(System.Action<CCTileset> onComplete)
	{
		GameObject tilemapGO = GameObject.FindGameObjectWithTag("TileMap");
		CCTileMap tilemap = tilemapGO.GetComponent<CCTileMap>();
		// [ex: C:/level.xml -> level]
		string filename = Path.GetFileNameWithoutExtension(this.url);
		#region Tilesets
		foreach (Texture2D texture in tilemap.tilesets)
		{
			if (texture.name == filename)
			{
				this.texture = texture;
				break;
			}
		}
		#endregion
		if (this.texture == null)
		{
			WWW textureWWW = new WWW(this.url);
			yield return textureWWW;

			// Texture2D allows us to modify a texture.
			this.texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
			textureWWW.LoadImageIntoTexture(this.texture);
			this.texture.name = name;
			this.texture.filterMode = FilterMode.Point;
			this.texture.anisoLevel = 9;
			this.texture.Compress(false);

			//Clear all textures and related
			UnityEngine.Object.DestroyImmediate(textureWWW.texture);
			textureWWW.Dispose();
			Resources.UnloadUnusedAssets();
		}
		else
		{
			yield return null;
		}

		BuildTiles();
		onComplete(this);
	}

	private void BuildTiles()
	{
		int columns = this.texture.width / (this.tileWidth + this.spacing);
		int rows = this.texture.height / (this.tileHeight + this.spacing);

		for (int y = 0; y < rows; y++)
		{
			for (int x = 0; x < columns; x++)
			{
				int left = (this.margin + x * (this.tileWidth + this.spacing));
				int spaceFromBottom = this.texture.height + this.margin;
				int top = spaceFromBottom - (this.margin + (y + 1) * (this.tileHeight + this.spacing));
				Rect rect = new Rect(left, top, this.tileWidth, this.tileHeight);

				int gid = this.firstGid + (y * columns + x);
				CCTile tile = new CCTile(this, rect, gid);
				Tiles.Add(gid, tile);
			}
		}
	}
}
