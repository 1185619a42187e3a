/*
 * Serializable record of a custom map's title, subtitle, file and game mode.
 */
using System;

[Serializable]
public class CCCustomMapItemData
{
    public string Title;

    public string Subtitle;

    public string File;

    public string GameMode;
}
