/*
 * Abstract base for map layers: the constructor reads the layer's name, width and height from its
 * XML node, then creates a GameObject with that name and keeps the owning map.
 */
using UnityEngine;
using System.Xml.Linq;

public abstract class CCLayer
{
    protected CCLayer (XElement node, CCMap map) 
    {
		name = CCXMLHelper.ReadStringAttribute (node, "name", string.Empty);
		width = CCXMLHelper.ReadIntAttribute (node, "width");
		height = CCXMLHelper.ReadIntAttribute (node, "height");

		layerGameObject = new GameObject(name);
		this.map = map;
    }

	public CCMap map;
	public string name;
	public int width;
	public int height;
	public GameObject layerGameObject;
}
