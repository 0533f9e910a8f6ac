using UnityEngine;

/// <summary>
/// Data for one promoted app. The object is also used as a dictionary key for its thumbnail
/// texture.
/// </summary>
[System.Serializable]
/// <summary>
/// Data structure to hold app data.
/// </summary>
public class AppData {
    /// <summary>
    /// Unique itunes id.
    /// </summary>
    public string itunesID;

    /// <summary>
    /// App Bundle ID.
    /// </summary>
    public string bundleID;

    /// <summary>
    /// Group number.
    /// </summary>
    public int group;
    
    /// <summary>
    /// App name.
    /// </summary>
    public string name;

    /// <summary>
    /// App price. 
    /// </summary>
    public float price;

    /// <summary>
    /// Location of thumbnail texture.
    /// </summary>
    public string thumbnailPath;

    /// <summary>
    /// App thumbnail data.
    /// </summary>
    public byte[] thumbnailData;
}
