/*
 * Builds a map object from an XML object node, converting its pixel box into tile units.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Linq;

public class CCMapObject
{
	public Transform parent;
	public string name;
	public string type;
	public float width, height;
	public float x, y;
	public Hashtable properties;
	public CCMap map;
	
	public static CCMapObject CreateFromXML (XElement node, Transform parent, CCMap map)
	{
		CCMapObject mapObject = new CCMapObject ();
		mapObject.width = CCXMLHelper.ReadIntAttribute (node, "width");
		mapObject.height = CCXMLHelper.ReadIntAttribute (node, "height");
		// Anchors x at the horizontal centre and y at the bottom edge of the box.
		mapObject.x = CCXMLHelper.ReadIntAttribute (node, "x") + mapObject.width / 2f;
		mapObject.y = CCXMLHelper.ReadIntAttribute (node, "y") + mapObject.height;
		mapObject.type = CCXMLHelper.ReadStringAttribute (node, "type", string.Empty);
		mapObject.name = CCXMLHelper.ReadStringAttribute (node, "name", string.Empty);
		mapObject.properties = CCXMLHelper.ReadPropertiesFromNode (node);
		mapObject.parent = parent;
		mapObject.map = map;
		
		// Example with 32×32 tiles and x=64, y=96, width=32, height=32: x becomes (64+16)/32 =
		// 2.5, y becomes -(96+32)/32 = -4, and width becomes 1. The sign flip makes y grow upward
		// instead of downward.
		mapObject.width = mapObject.width / map.tileWidth;
		mapObject.height = mapObject.height / map.tileHeight;
		mapObject.x = mapObject.x / map.tileWidth;
		mapObject.y = -mapObject.y / map.tileHeight;
		
		return mapObject;
	}
}
