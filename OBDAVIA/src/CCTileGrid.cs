/*
 * Fixed-size two-dimensional grid of tiles, indexed by integer or float coordinates.
 */
using UnityEngine;

public class CCTileGrid
{
	readonly CCTile[,] rawTiles;
	
	public CCTileGrid (int width, int height)
	{
		this.rawTiles = new CCTile[width, height];
		this.width = width;
		this.height = height;
	}
	
	public CCTile this [int x, int y] {
		get { return rawTiles [x, y]; }
		set { rawTiles [x, y] = value; }
	}
	
	/// <summary>
	/// Float coordinates are floored, so (2.7, 3.2) addresses [2, 3] and -0.5 becomes -1, which is
	/// out of range.
	/// </summary>
	public CCTile this [float x, float y] {
		get { return rawTiles [Mathf.FloorToInt (x), Mathf.FloorToInt (y)]; }
		set { rawTiles [Mathf.FloorToInt (x), Mathf.FloorToInt (y)] = value; }
	}
	
	public int width { get; private set; }

	public int height { get; private set; }
}
