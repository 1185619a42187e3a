/*
 * Reads the attributes and properties of the map's XML nodes (Tiled's format). A missing attribute
 * reads as 0 or the given default; a missing element reads like one without attributes. Tiled may
 * write positions with a fraction, which an int read drops.
 */
using System.Collections;
using System.Globalization;
using System.Xml.Linq;

public static class CCXMLHelper {

	public static int ReadIntAttribute(XElement node, string attribute) {
		string value = ReadStringAttribute(node, attribute, null);
		if (string.IsNullOrEmpty(value)) {
			return 0;
		}
		return (int)float.Parse(value, CultureInfo.InvariantCulture);
	}

	public static string ReadStringAttribute(XElement node, string attribute) {
		return ReadStringAttribute(node, attribute, string.Empty);
	}

	public static string ReadStringAttribute(XElement node, string attribute, string defaultValue) {
		if (node == null) {
			return defaultValue;
		}
		XAttribute xAttribute = node.Attribute(attribute);
		return xAttribute != null ? xAttribute.Value : defaultValue;
	}

	/// name -> value of each <properties><property name="..." value="..."/></properties> of the node.
	public static Hashtable ReadPropertiesFromNode(XElement node) {
		Hashtable properties = new Hashtable();
		XElement propertiesNode = node.Element("properties");
		if (propertiesNode != null) {
			foreach (XElement property in propertiesNode.Elements("property")) {
				string name = ReadStringAttribute(property, "name", string.Empty);
				if (name != string.Empty) {
					properties[name] = ReadStringAttribute(property, "value", property.Value);
				}
			}
		}
		return properties;
	}
}
