/*
 * Serializable data holders for background and clothes catalogues, each entry carrying an index,
 * asset path strings and an unlock level. DefaultSaveData sizes its ownership arrays from the
 * lengths of these arrays.
 */
using UnityEngine;

[System.Serializable]
public class BackgroundInfo
{
    public BackgroundInfoValue[] backgroundInfoValue;
}
[System.Serializable]
public class BackgroundInfoValue
{
    public int backgroundindex;
    public string UIPath;
    public string GameObjPath;
    public int unlockLv;
}

[System.Serializable]
public class ClothesInfo
{
    public ClothesInfoValue[] clothesInfoValue;
}
[System.Serializable]
public class ClothesInfoValue
{
    public int clothesIndex;
    public string UIPath;
    public string BodyTexturePath;
    public string HeadTexturePath;
    public int unlockLv;
}
