using UnityEngine;

/// <summary>
/// A Facebook friend who plays the game: Facebook id and name, the last level unlocked, the game's
/// own unique id once known, and the profile picture once downloaded.
/// </summary>
public class PlayingFriendsData
{
    public string id;
    public string name;
    public int LastUnlockedLevel;
    public string uniqueId = string.Empty;
    public bool isImageDownloaded;
    public Sprite sprite;

    public PlayingFriendsData(string _id, string _name, int _LastUnlockedLevel)
    {
        id = _id;
        name = _name;
        LastUnlockedLevel = _LastUnlockedLevel;
    }
}
