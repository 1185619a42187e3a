/*
 * Shows one downloadable community map in a list. SetData fills the title, subtitle and mode icon,
 * and a click downloads the map and then starts the game with it.
 */
using System.IO;
using UnityEngine;

public class CCCustomMapItem : MonoBehaviour
{
    private CCCustomMapItemData data;
    private int maxTitleLength = 24;

    public UILabel title;
    public UILabel subtitle;
    public UIKeyNavigation keyNavigation;
    public UISprite sprite;

    public Sprite killSprite;
    public Sprite storySprite;

    public bool versusMap;

    public void SetData(CCCustomMapItemData newData)
    {
        data = newData;

        string mapTitle = data.Title;
        // Titles longer than 24 characters are cut to 24 and get "..." appended, so a 30-character
        // title shows as 27 characters.
        if (mapTitle.Length > maxTitleLength)
        {
            mapTitle = mapTitle.Substring(0, maxTitleLength);
            mapTitle += "...";
        }
        title.text = mapTitle;
        subtitle.text = data.Subtitle;

        // Only the game mode "custom" gets the story icon; any other value, including null, gets
        // the kill icon.
        switch (data.GameMode)
        {
            case "custom":
                SetStorySprite();
                break;
            default:
                SetKillSprite();
                break;
        }
    }

    public void OnClick()
    {
        CCCustomMapsController.Instance.DownloadMap(data, delegate(string fullDirectoryPath, bool error) {
            if (!error)
            {
                // Versus maps load from the story map folder, others from the custom folder; either
                // way the map is marked custom. Only the last segment of the download directory is
                // kept as the level name.
                var path = this.versusMap ? CCFilePath.GetMapXmlPath(CCMapType.STORY) : CCFilePath.GetMapXmlPath(CCMapType.CUSTOM);
                CCStateMachine.getInstance().map = new CCLevelData(getFileName(fullDirectoryPath), path, true);
                TransitionManager.GetInstance().LoadGame();
            }
        });
    }

    private string getFileName(string fullDirectoryPath)
    {
        return Path.GetFileName(fullDirectoryPath);
    }

    private void SetKillSprite()
    {
        sprite.spriteName = this.killSprite.name;
    }

    private void SetStorySprite()
    {
        sprite.spriteName = this.storySprite.name;
    }
}
