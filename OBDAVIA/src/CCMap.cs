/*
 * Holds one tile map read from an XML map file and builds its scene content. CreateFromXML fetches
 * the file through WWW and reads its size attributes. The caller then uses LoadMeta, LoadTilesets,
 * LoadTilesetTextures and LoadLayers to build materials and tile layers, and LoadLevelEdges and
 * LoadObjectsGroups to add colliders and objects under parent. Map coordinates are pixels with
 * y pointing down; dividing by the tile size and negating y makes one tile equal one world unit.
 * Load records the file's write time so FileChanged can detect edits on disk.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;
using System.Xml.Linq;

public class CCMap
{
    /// <summary>
    /// Parent for every generated group; it must be set before LoadLayers, LoadLevelEdges or
    /// LoadObjectsGroups, which attach their groups to its transform.
    /// </summary>
    public Transform parent;
    /// <summary>
    /// Root map element kept by CreateFromXML, which every later Load method reads.
    /// </summary>
    XElement node;

    public string id;
    public string name;
    public string author;
    public string title;
    public string hash;
    public string gameMode;
    public bool skipMenu;
    public int startDelay;
    public bool customMap;

    public string background;
    public string ambience;
    public bool restartOnDeath;
    public string xmlPath;

    public int time = -1;

    private int m_width;
    private int m_height;
    private int m_tileWidth;
    private int m_tileHeight;
    private long lastWriteTime;

    public string src;
    public string xml;

    public List<CCTileset> tilesets = new List<CCTileset>();
    public Dictionary<int, CCTile> Tiles;

    public Material baseTileMaterial;
    public List<Material> materials = new List<Material>();
    public List<CCLayer> layers = new List<CCLayer>();

    public string musicName;

    public string rawSrc
    {
        get
        {
            return src.Replace("file://", String.Empty);
        }
    }

    public int width
    {
        get { return m_width; }
        private set { m_width = value; }
    }

    public int height
    {
        get { return m_height; }
        private set { m_height = value; }
    }

    public int tileWidth
    {
        get { return m_tileWidth; }
        private set { m_tileWidth = value; }
    }

    public int tileHeight
    {
        get { return m_tileHeight; }
        private set { m_tileHeight = value; }
    }

    private long LastWriteTime()
    {
        return File.GetLastWriteTime(rawSrc).ToFileTime();
    }

    /// <summary>
    /// Compares against the write time captured by Load, so Load must run first to set the
    /// baseline.
    /// </summary>
    public bool FileChanged()
    {
        return (LastWriteTime() != lastWriteTime);
    }

    public static IEnumerator CreateFromXML(string map, string xmlPath, Action<CCMap> onComplete)
    {
        string path = map;
        if (!path.Contains("http://") && !path.Contains("https://"))
        {
            path = xmlPath + Path.GetFileName(map);
            if (!path.Contains("://"))
            {
                if (!path.Contains("/"))
                {
                    path = map;
                }
                path = "file://" + path;
            }
        }

        WWW www = new WWW(path);
        yield return www;

        string XML = www.text;
        string error = www.error;
        www.Dispose();
        // A map that cannot be had gives onComplete null.
        if (error != null)
        {
            onComplete(null);
            yield break;
        }

        // The root element must be named map; it is passed on with the resolved path, which
        // becomes src.
        var doc = XDocument.Load(new System.IO.StringReader(XML));
        var mapNode = doc.Element("map");

        onComplete(CreateFromXML(mapNode, map, path, xmlPath));

        yield return null;
    }

    /// <summary>
    /// Reads only the pixel size and tile size here; metadata, tilesets and layers come from the
    /// separate Load methods.
    /// </summary>
    public static CCMap CreateFromXML(XElement node, string name, string path, string xmlPath)
    {
        var map = new CCMap();
        map.node = node;
        map.name = name;
        map.src = path;
        map.xmlPath = xmlPath;
        map.width = CCXMLHelper.ReadIntAttribute(node, "width");
        map.height = CCXMLHelper.ReadIntAttribute(node, "height");
        map.tileWidth = CCXMLHelper.ReadIntAttribute(node, "tilewidth");
        map.tileHeight = CCXMLHelper.ReadIntAttribute(node, "tileheight");

        return map;
    }

    public void Load()
    {
        lastWriteTime = LastWriteTime();
    }

    public void LoadMeta()
    {
        // Defaults are applied before reading properties. time, musicName and restartOnDeath are
        // not reset here, so they keep earlier values when the file lacks them; time starts at -1.
        this.gameMode = "normal";
        this.skipMenu = false;
        this.startDelay = 0;
        this.ambience = String.Empty;
        this.background = "Stoneage01";
        this.author = "NO AUTHOR";
        this.title = "NO TITLE";

        var properties = node.Element("properties");

        if (properties != null)
        { 
            foreach (var node in properties.Descendants("property")) {
                var name = CCXMLHelper.ReadStringAttribute (node, "name", string.Empty);
                // Names are matched by substring, not equality, so a property named "musicTitle"
                // sets both musicName and title. The flags are true only for the exact value
                // "true".
                if (name.Contains ("time")) {
                    this.time = CCXMLHelper.ReadIntAttribute (node, "value");
                }
                if (name.Contains ("gameMode")) {
                    this.gameMode = CCXMLHelper.ReadStringAttribute (node, "value", string.Empty);
                }
                if (name.Contains ("music")) {
                    this.musicName = CCXMLHelper.ReadStringAttribute (node, "value", "wuuuut");
                }
                if (name.Contains ("ambience")) {
                    this.ambience = CCXMLHelper.ReadStringAttribute (node, "value", string.Empty);
                }
                if (name.Contains ("restartOnDeath")) {
                    this.restartOnDeath = CCXMLHelper.ReadStringAttribute (node, "value", string.Empty) == "true";
                }
                if (name.Contains ("background")) {
                    this.background = CCXMLHelper.ReadStringAttribute (node, "value", string.Empty);
                }
                if (name.Contains ("author")) {
                    this.author = CCXMLHelper.ReadStringAttribute (node, "value", string.Empty);
                }
                if (name.Contains ("title")) {
                    this.title = CCXMLHelper.ReadStringAttribute (node, "value", string.Empty);
                }
                if (name.Contains ("skipMenu")) {
                    this.skipMenu = CCXMLHelper.ReadStringAttribute (node, "value", string.Empty) == "true";
                }
                if (name.Contains ("startDelay")) {
                    this.startDelay = CCXMLHelper.ReadIntAttribute(node, "value");
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the list with one CCTileset per tileset element in file order, which fixes each
    /// tileset's index.
    /// </summary>
    public void LoadTilesets(string xmlPath)
    {
        tilesets.Clear();
        foreach (var tilesetNode in node.Descendants("tileset"))
        {
            tilesets.Add(new CCTileset(tilesetNode, xmlPath));
        }
    }

    public void LoadLayers()
    {
        int i = 0;

        // materials[i] gets tilesets[i].texture in the same order, so LoadTilesetTextures must
        // have finished for the materials to have textures.
        materials.Clear();
        i = 0;
        for (; i < tilesets.Count; i++)
        {
            var material = new Material(baseTileMaterial);
            material.mainTexture = tilesets[i].texture;
            materials.Add(material);
        }

        GameObject layerGroup = new GameObject("TileLayer");
        layerGroup.transform.parent = parent.transform;

        int j = 0;
        // Each layer element becomes a tile layer that receives its index j in file order and is
        // parented under one TileLayer object.
        foreach (var layerNode in node.Descendants("layer"))
        {
            CCLayer layer = new CCTileLayer(layerNode, this, j);
            layer.layerGameObject.transform.parent = layerGroup.transform;
            layers.Add(layer);
            j++;
        }
    }

    public void LoadLevelEdges()
    {
        GameObject edgesGroup = new GameObject("LevelEdge");
        edgesGroup.layer = LayerMask.NameToLayer("Ground");
        edgesGroup.transform.parent = parent.transform;

        // Adds walls one tile wide on the left and right and a one-tile strip along row 0. Example
        // for a 20 by 15 map of 32-pixel tiles: the left box (-32,0,32,480) becomes size (1,15) at
        // (-1,0), spanning x -1 to 0 and y 0 to -15.
        GenerateBoxCollider(new Rect(-1 * tileWidth, 0, tileWidth, height * tileHeight), edgesGroup.transform, 9999);
        GenerateBoxCollider(new Rect(width * tileWidth, 0, tileWidth, height * tileHeight), edgesGroup.transform, 9999);
        GenerateBoxCollider(new Rect(0, 0, tileWidth * width, tileHeight), edgesGroup.transform, 9999);
    }

    public void LoadObjectsGroups(InitializeObject initObject, CCPoolManager poolManager)
    {
        GameObject objectGroup = new GameObject("ObjectLayer");
        objectGroup.tag = "ObjectLayer";
        objectGroup.transform.parent = parent.transform;

        // Only object groups named Collision or Objects are used; groups with other names are
        // skipped.
        foreach (var objectgroupNode in node.Descendants("objectgroup"))
        {
            string name = CCXMLHelper.ReadStringAttribute(objectgroupNode, "name");
            switch (name)
            {
                case "Collision":
                    GenerateColliders(objectgroupNode, objectGroup.transform);
                    break;
                case "Objects":
                    GenerateObjects(objectgroupNode, objectGroup.transform, initObject, poolManager);
                    break;
            }
        }
    }

    /// <summary>
    /// Supplied by the caller to turn each parsed map object into scene content, with the pool
    /// manager passed through.
    /// </summary>
    public delegate void InitializeObject(CCMapObject mapObject, CCPoolManager poolManager);

    public void GenerateObjects(XElement node, Transform parent, InitializeObject initObject, CCPoolManager poolManager)
    {
        GameObject objectsGroup = new GameObject("Objects");
        objectsGroup.transform.parent = parent;

        foreach (var objectNode in node.Descendants("object"))
        {
            initObject(CCMapObject.CreateFromXML(objectNode, objectsGroup.transform, this), poolManager);
        }
    }

    public void GenerateColliders(XElement node, Transform parent)
    {
        GameObject collider_group = new GameObject("Collisions");
        collider_group.layer = LayerMask.NameToLayer("Ground");
        collider_group.transform.parent = parent;

        int i = 0;
        // Objects with child elements are treated as polygons, and plain objects become boxes from
        // x, y, width and height; i names each collider uniquely within the group.
        foreach (var objectNode in node.Descendants("object"))
        {
            float _x = CCXMLHelper.ReadIntAttribute(objectNode, "x");
            float _y = CCXMLHelper.ReadIntAttribute(objectNode, "y");

            if (objectNode.HasElements)
            {
                var polygon = objectNode.Element("polygon");
                if (polygon != null)
                {
                    string pointsStr = CCXMLHelper.ReadStringAttribute(polygon, "points");
                    GeneratePolygonCollider(_x, _y, pointsStr, collider_group.transform, i);
                }
                else
                {
                    Debug.Log("NOT IMPLEMENTED COLLISION ELEMENT");
                }
            }
            else
            {
                float _width = CCXMLHelper.ReadIntAttribute(objectNode, "width");
                float _height = CCXMLHelper.ReadIntAttribute(objectNode, "height");

                GenerateBoxCollider(new Rect(_x, _y, _width, _height), collider_group.transform, i);
            }
            i++;
        }
    }

    public void GeneratePolygonCollider(float _x, float _y, string pointsStr, Transform parent, int i)
    {
        GameObject collider = new GameObject("polygon_collider" + i);
        collider.tag = "CollisionPolygon";

        // The position is the object's origin in tile units with y flipped, and the polygon points
        // are relative to it.
        float x = _x / tileWidth;
        float y = -(_y / tileHeight);

        var polygonCollider = collider.AddComponent<PolygonCollider2D>();
        polygonCollider.transform.position = new Vector2(x, y);
        collider.transform.parent = parent;
        collider.layer = LayerMask.NameToLayer("Ground");

        List<Vector2> points = new List<Vector2>();

        // Points are separated by spaces or tabs and written as integer "x,y" pairs; int.Parse
        // throws on fractional values. Example with 32-pixel tiles: an object at (64,96) is placed
        // at (2,-3), and the point "32,16" becomes (1,-0.5).
        string[] pointsSplitted = pointsStr.Split(new char[] { ' ', '\t' });
        foreach (var p in pointsSplitted)
        {
            string[] xy = p.Split(new char[] { ',' });
            float xx = int.Parse(xy[0]) / (float)tileWidth;
            float yy = -(int.Parse(xy[1]) / (float)tileHeight);
            points.Add(new Vector2(xx, yy));
        }

        polygonCollider.SetPath(0, points.ToArray());
    }


    public void GenerateBoxCollider(Rect box, Transform parent, int i)
    {
        GameObject collider = new GameObject("box_collider" + i);
        collider.tag = "CollisionGround";
        // Converts the pixel rectangle to tile units. The offset makes the position the box's
        // top-left corner, with the box extending right and down. Example with 32-pixel tiles:
        // (64,32,96,32) gives size (3,1) at (2,-1) with offset (1.5,-0.5).
        float width = box.width / tileWidth;
        float height = box.height / tileHeight;
        float x = box.x / tileWidth;
        float y = -(box.y / tileHeight);

        var boxCollider = collider.AddComponent<BoxCollider2D>();
        boxCollider.size = new Vector2(width, height);
        boxCollider.transform.position = new Vector2(x, y);
        boxCollider.offset = new Vector2(width / 2, -height / 2);

        collider.transform.parent = parent;
        collider.layer = LayerMask.NameToLayer("Ground");
    }

    public IEnumerator LoadTilesetTextures(Action onComplete, MonoBehaviour monoBehaviour)
    {
        // CCMap is not a MonoBehaviour, so each tileset loader runs on the given component. Each
        // finished tileset adds its tiles to one shared dictionary and increases the counter.
        // onComplete fires when the counter equals the tileset count, whatever order the loads
        // finish in. Tile ids must be unique across tilesets, because Dictionary.Add throws on a
        // duplicate key. With no tilesets, onComplete is not called.
        Tiles = new Dictionary<int, CCTile>();
        int textureLoaded = 0;

        foreach (var tileset in tilesets)
        {
            monoBehaviour.StartCoroutine(tileset.Load(delegate(CCTileset loadedTileset)
            {
                textureLoaded++;
                foreach (var tile in loadedTileset.Tiles)
                {
                    Tiles.Add(tile.Key, tile.Value);
                }

                if (textureLoaded == tilesets.Count)
                {
                    onComplete();
                }
            }));
        }
        // Returns right after starting the loads; completion is reported only through onComplete.
        yield return null;
    }

    public String getXmlPath()
    {
        return this.xmlPath;
    }

}
