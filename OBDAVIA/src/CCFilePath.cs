/*
 * Builds folder strings for story and custom maps from Unity's streaming-assets and
 * persistent-data roots, each computed once when the class is first used. Directory strings use
 * the platform separator, while XML path strings use forward slashes. Every string ends with a
 * separator, so a file name can be appended directly. Custom-map lookups switch to the
 * persistent-data root when running on a mobile platform.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// File path builder.
/// </summary>
public static class CCFilePath {

    /// <summary>
    /// Backslash on Windows and forward slash elsewhere; only the directory strings use it, not the
    /// XML path strings.
    /// </summary>
    private static readonly char separator = Path.DirectorySeparatorChar;

    /// <summary>
    /// 故事地图的文件路径
    /// </summary>
	private static readonly string STORY_MAP_DIRECTORY = Application.streamingAssetsPath + separator
                                                         + "maps" + separator
                                                         + "story" + separator;
	/// <summary>
    /// 故事地图xml的文件路径
    /// </summary>
	private static readonly string STORY_MAP_XML_PATH = Application.streamingAssetsPath + "/maps" + "/story/";
    /// <summary>
    /// 导入地图的文件路径
    /// </summary>
    private static readonly string CUSTOM_MAP_DIRECTORY = Application.streamingAssetsPath + separator
                                                          + "maps" + separator
                                                          + "custom" + separator;
	/// <summary>
    /// 导入地图xml的文件路径
    /// </summary>
	private static readonly string CUSTOM_MAP_XML_PATH = Application.streamingAssetsPath + "/maps" + "/custom/";

    /// <summary>
    /// 导入地图的文件路径
    /// </summary>
    private static readonly string CUSTOM_MAP_PERSISTENT = Application.persistentDataPath + separator
                                                          + "maps" + separator
                                                          + "custom" + separator;
    /// <summary>
    /// 导入地图xml的文件路径
    /// </summary>
    private static readonly string CUSTOM_MAP_XML_PERSISTENT = Application.persistentDataPath + "/maps" + "/custom/";


    /// <summary>
    /// 获取导入地图的目录
    /// </summary>
    /// <returns>The import map folder.</returns>
    public static string GetCustomMapDirectory()
    {
        // On a phone this yields persistentDataPath followed by maps and custom, joined with the
        // platform separator and ending in one.
        if ( Application.isMobilePlatform )
        {
            return CUSTOM_MAP_PERSISTENT;
        }
        else
        {
            return CUSTOM_MAP_DIRECTORY;
        }
    }

    
    /// <summary>
    /// 获取不同类型地图的文件目录
    /// </summary>
    /// <returns>The map folder.</returns>
    /// <param name="mapType">Type.</param>
    public static string GetMapDirectory(CCMapType mapType)
    {
        // Any type other than CUSTOM falls back to the story folder; no platform check is made
        // here, so CUSTOM always gives the streaming-assets folder.
        return mapType == CCMapType.CUSTOM ? CUSTOM_MAP_DIRECTORY : STORY_MAP_DIRECTORY;
    }


    /// <summary>
    /// 获取xml的文件地址
    /// </summary>
    /// <returns>The XML path.</returns>
    public static string GetMapXmlPath(CCMapType mapType)
    {
        if ( mapType == CCMapType.CUSTOM )
        {
            // Same mobile switch as GetCustomMapDirectory, but it returns the forward-slash
            // strings.
            if ( Application.isMobilePlatform )
            {
                return CUSTOM_MAP_XML_PERSISTENT;
            }
            else
            {
                return CUSTOM_MAP_XML_PATH;
            }
        }
        else 
        {
            return STORY_MAP_XML_PATH;
        }
    }
}
