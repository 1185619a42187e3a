using System.Xml.Linq;
using System;
using System.IO;
using Ionic.Zlib;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class CCTileLayer : CCLayer
{
	//able to filter out some meaningless information from the gid.
	private const uint FlippedHorizontallyFlag = 0x80000000;
	private const uint FlippedVerticallyFlag = 0x40000000;
	private const uint FlippedAntiDiagonallyFlag = 0x20000000;
	public uint[] data;

	// Layer Meshes
	protected List<GameObject> layerGameObjects;

	// Layer Sorting Order
	private int sortingOrder;

	// TileSets used by this layer.
	// used to create submeshes.
	private List<CCTileset> layerTileSets = new List<CCTileset>();


	public CCTileLayer(XElement node, CCMap map, int _sortingOrder)
		: base(node, map)
	{
		this.data = new uint[this.width * this.height];

		//Go over all tiles in the map and extract important information
		//mapnodes.data contains -> tilesets, gid per tile
		//tilesets are used to slice up our tilemap texture into individual tiles.
		//Instantiate a new tile grid ->
		//     loop over data and create new CCTiles for each additional grid slot ->
		//     CCTile contains  (UnityEngine.Rect) source. is the size of the Gid inside the texture (spritesheet)
		this.tiles = new CCTileGrid(this.width, this.height);
		sortingOrder = _sortingOrder;
		XElement dataNode = node.Element("data");
		string dataEncoding = CCXMLHelper.ReadStringAttribute(dataNode, "encoding", string.Empty);
		if (dataEncoding == "base64")
		{
			ReadAsBase64(dataNode);
		}
		else
		{
			int dataIndex = 0;
			foreach (XElement tileNode in node.Descendants("tile"))
			{
				this.data[dataIndex] = uint.Parse(
					CCXMLHelper.ReadStringAttribute(tileNode, "gid", string.Empty),
					CultureInfo.InvariantCulture);
				dataIndex++;
			}
		}

		// Decode flipping flags stored in tile data
		for (int x = 0; x < this.width; x++)
		{
			for (int y = 0; y < this.height; y++)
			{
				uint tileData = this.data[y * this.width + x];

				// Read out the flags
				bool flippedHorizontally = (tileData & FlippedHorizontallyFlag) == FlippedHorizontallyFlag;
				bool flippedVertically = (tileData & FlippedVerticallyFlag) == FlippedVerticallyFlag;
				bool flippedAntiDiagonally = (tileData & FlippedAntiDiagonallyFlag) == FlippedAntiDiagonallyFlag;

				// Clear the flags
				tileData &= ~(FlippedHorizontallyFlag |
					FlippedVerticallyFlag |
					FlippedAntiDiagonallyFlag);

				CCTile tile = null;
				this.map.Tiles.TryGetValue((int)tileData, out tile);
				if (tile != null)
				{
					// If any of the flipping flags are active,
					// we have to create a clone tile with flipping flags.
					if (flippedVertically || flippedHorizontally || flippedAntiDiagonally)
					{
						tile = tile.Clone();
						tile.test = "->Clone";
						tile.flippedHorizontally = flippedHorizontally;
						tile.flippedVertically = flippedVertically;
						tile.flippedAntiDiagonally = flippedAntiDiagonally;
					}

					// Include the TileSets used by this layer.
					// -> Lets us determine the amount of submeshes/maerials we need to create.
					if (!layerTileSets.Contains(tile.tileset))
					{
						layerTileSets.Add(tile.tileset);
					}
				}

				// Store the tiles used in a x,y indexed array.
				this.tiles[x, y] = tile;
			}
		}

		//Generate Layer Meshes
		CreateLayerMesh();
	}

	public CCTileGrid tiles { get; private set; }

	// Reads a gzipped + base64 tile layer node and copies into 
	//  the data array of this tile layer.
	// Uses Ionic.Zlib for decompression.
	private void ReadAsBase64(XElement dataNode)
	{
		Stream stream = new MemoryStream(
			Convert.FromBase64String(dataNode.Value), false);

		//gzip open function.
		stream = new GZipStream(stream, CompressionMode.Decompress, false);

		using (stream)
		using (BinaryReader reader = new BinaryReader(stream))
		{
			for (int i = 0; i < this.data.Length; i++)
			{
				this.data[i] = reader.ReadUInt32();
			}
		}
	}

	private void CreateLayerMesh()
	{
		int loopXstart = this.width - 1;
		int loopXstop = -1;
		int loopYstart = this.height - 1;
		int loopYstop = -1;
		int loopXstep = -1;
		int loopYstep = -1;

		ushort layerVertexMaxCount = 65000;

		layerGameObjects = new List<GameObject>();

		uint meshIndex = 0;

		foreach (CCTileset tileSet in layerTileSets)
		{
			GameObject layerMeshGO = new GameObject(this.name + "_" + tileSet.name + "_" + meshIndex);
			layerMeshGO.isStatic = true;
			layerMeshGO.transform.parent = layerGameObject.transform;
			layerGameObjects.Add(layerMeshGO);

			Mesh layerMesh = new Mesh();
			MeshFilter meshFilter = layerMeshGO.AddComponent<MeshFilter>();
			MeshRenderer meshRenderer = layerMeshGO.AddComponent<MeshRenderer>();

			List<Vector3> vertices = new List<Vector3>();
			List<int> triangles = new List<int>();
			List<Vector2> uv = new List<Vector2>();
			List<Vector3> normals = new List<Vector3>();
			ushort vertexCount = 0;
			CCTile t;
			for (int x = loopXstart; x > loopXstop; x += loopXstep)
			{
				for (int y = loopYstart; y > loopYstop; y += loopYstep)
				{
					t = this.tiles[x, y];
					if (t != null && t.tileset.Equals(tileSet))
					{
						vertexCount = CreateTile(tileSet, vertices, triangles, uv, normals, vertexCount, t, x, y);

						if (vertexCount >= layerVertexMaxCount)
						{
							meshIndex++;
							layerMesh.vertices = vertices.ToArray();
							layerMesh.uv = uv.ToArray();
							layerMesh.triangles = triangles.ToArray();
							layerMesh.normals = normals.ToArray();
							layerMesh.Optimize();
							meshFilter.mesh = layerMesh;
							layerMeshGO.transform.parent = layerGameObject.transform;
							layerMeshGO.isStatic = true;
							layerGameObjects.Add(layerMeshGO);

							for (int i = 0; i < map.materials.Count; i++)
							{
								if (map.materials[i].mainTexture.name == tileSet.texture.name)
								{
									meshRenderer.sharedMaterial = map.materials[i];
								}
							}
							meshRenderer.sortingLayerName = this.name;
							meshRenderer.sortingOrder = sortingOrder;

							vertexCount = 0;
							layerMeshGO = new GameObject(this.name + "_" + tileSet.name + "_" + meshIndex);
							layerMesh = new Mesh();
							meshFilter = layerMeshGO.AddComponent<MeshFilter>();
							meshRenderer = layerMeshGO.AddComponent<MeshRenderer>();
							vertices.Clear();
							triangles.Clear();
							uv.Clear();
							normals.Clear();
						}
					}
				}
			}

			layerMesh.vertices = vertices.ToArray();
			layerMesh.uv = uv.ToArray();
			layerMesh.triangles = triangles.ToArray();
			layerMesh.normals = normals.ToArray();
			layerMesh.Optimize();
			meshFilter.mesh = layerMesh;
			for (int i = 0; i < map.materials.Count; i++)
			{
				if (map.materials[i].mainTexture.name == tileSet.texture.name)
				{
					meshRenderer.sharedMaterial = map.materials[i];
				}
			}
			meshRenderer.sortingLayerName = this.name;
			meshRenderer.sortingOrder = sortingOrder;
			layerMeshGO.isStatic = true;
			layerMeshGO.transform.parent = layerGameObject.transform;
			layerGameObjects.Add(layerMeshGO);
		}
	}

	private ushort CreateTile(CCTileset tileSet, List<Vector3> vertices, List<int> triangles, List<Vector2> uv, List<Vector3> normals, ushort vertexCount, CCTile t, int x, int y)
	{
		// Define Vertex coordinates
		//Receives -> prevVertexCount which keeps track of how many verticies have been created so far. + 1 should always
		//            be the number of verticies created. it is used for triangulation.
		CreateVerticesAndTriangles(t, x, y, vertexCount, vertices, triangles);
		vertexCount += 4;

		// Normals
		for (int q = 0; q < 4; q++)
		{
			normals.Add(-Vector3.forward);
		}

		// Define UV coordinates
		float pixelBleedingPreventer = 0.5f;
		float flipTextureOffset = 1;
		uv.AddRange(new Vector2[] {
			new Vector2(
				(t.source.xMin + pixelBleedingPreventer) / tileSet.texture.width,
				 (t.source.yMin + flipTextureOffset + pixelBleedingPreventer) / tileSet.texture.height),
			new Vector2(
				(t.source.xMin + pixelBleedingPreventer) / tileSet.texture.width,
				(t.source.yMax + flipTextureOffset - pixelBleedingPreventer) / tileSet.texture.height),
			new Vector2(
				(t.source.xMax - pixelBleedingPreventer) / tileSet.texture.width,
				(t.source.yMax + flipTextureOffset - pixelBleedingPreventer) / tileSet.texture.height),
			new Vector2(
				(t.source.xMax - pixelBleedingPreventer) / tileSet.texture.width,
				(t.source.yMin + flipTextureOffset + pixelBleedingPreventer) / tileSet.texture.height)
		});
		return vertexCount;
	}

	private void CreateVerticesAndTriangles(CCTile t, int x, int y, int preVertexCount, List<Vector3> vertices, List<int> triangles)
	{
		float PPU = 64.0f; // to stop being 1PPU
		Vector3[] tileVertices = new Vector3[4];
		Vector3 tileWorldPosition = GetTileWorldPosition(x, y, t.tileset);

		float tileHeight = t.source.height / PPU;
		float tileWidth = t.source.width / PPU;
		tileVertices[0] = tileWorldPosition;
		tileVertices[1] = tileWorldPosition + new Vector3(0.0f, tileHeight);
		tileVertices[2] = tileWorldPosition + new Vector3(tileWidth, tileHeight);
		tileVertices[3] = tileWorldPosition + new Vector3(tileWidth, 0.0f);

		//Triangles belonging to the same tile.
		triangles.Add(preVertexCount);
		triangles.Add(preVertexCount + 1);
		triangles.Add(preVertexCount + 3);

		triangles.Add(preVertexCount + 1);
		triangles.Add(preVertexCount + 2);
		triangles.Add(preVertexCount + 3);

		if (t.flippedHorizontally)
		{
			tileVertices = FlipHorizontally(tileVertices);
		}

		if (t.flippedVertically)
		{
			tileVertices = FlipVertically(tileVertices);
		}

		if (t.flippedAntiDiagonally)
		{
			tileVertices = FlipAntiDiagonally(tileVertices);
		}

		vertices.AddRange(tileVertices);
	}

	private Vector3[] FlipHorizontally(Vector3[] vertexArray)
	{
		Vector3[] newVertexArray = new Vector3[4];
		newVertexArray[0] = vertexArray[3];
		newVertexArray[1] = vertexArray[2];
		newVertexArray[2] = vertexArray[1];
		newVertexArray[3] = vertexArray[0];
		return newVertexArray;
	}

	private Vector3[] FlipVertically(Vector3[] vertexArray)
	{
		Vector3[] newVertexArray = new Vector3[4];
		newVertexArray[0] = vertexArray[1];
		newVertexArray[1] = vertexArray[0];
		newVertexArray[2] = vertexArray[3];
		newVertexArray[3] = vertexArray[2];
		return newVertexArray;
	}

	private Vector3[] FlipAntiDiagonally(Vector3[] vertexArray)
	{
		Vector3[] newVertexArray = new Vector3[4];
		newVertexArray[0] = vertexArray[2];
		newVertexArray[1] = vertexArray[1];
		newVertexArray[2] = vertexArray[0];
		newVertexArray[3] = vertexArray[3];
		return newVertexArray;
	}

	private Vector3 GetTileWorldPosition(int tileX, int tileY, CCTileset tileSet)
	{
		Vector3 pos = Vector3.zero;

		float ratio = (float)tileSet.tileHeight / (float)tileSet.tileWidth;
		float ratioMap = (float)map.tileWidth / (float)map.tileHeight;

		pos = new Vector3(tileX, 1, 0.0f);
		if (ratio != 1.0f)
		{
			pos.y = ((-tileY - 1) * ((float)map.tileHeight / (float)tileSet.tileHeight)) * ratio;
		}
		else
		{
			pos.y = (-tileY - 1) * ratioMap;
		}

		return pos;
	}
}
