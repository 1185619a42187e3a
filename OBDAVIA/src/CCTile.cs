/*
 * One tile: its tileset, the source rectangle within it, an id and flip flags.
 */
using UnityEngine;

public class CCTile
{
	public CCTileset tileset;
	public Rect source;
	public int currentID;
	public int originalID;
	public int mapTileWidth;
	
	public string test = string.Empty;
	
	public bool flippedHorizontally;
	public bool flippedVertically;
	public bool flippedAntiDiagonally;
	
	public CCTile (CCTileset tileset, Rect source, int index)
	{
		this.tileset = tileset;
		this.source = source;
		currentID = index;
	}
	
	/// <summary>
	/// The copy keeps tileset, source, currentID and the three flip flags; originalID, mapTileWidth
	/// and test start at their defaults.
	/// </summary>
	public virtual CCTile Clone ()
	{
		return new CCTile (tileset, source, currentID) {
			flippedHorizontally = flippedHorizontally,
			flippedVertically = flippedVertically,
			flippedAntiDiagonally = flippedAntiDiagonally
		};
	}
}
