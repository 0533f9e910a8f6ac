/*
 * Builds the iOS Documents folder path from Application.dataPath; other platforms get an empty
 * string.
 */
using UnityEngine;

public class SystemUtils
{
    public static string DocumentDirectory() {
        string documentPath = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            // Drops the last five characters, then cuts at the last slash; e.g.
            // "/a/b/App.app/Data" becomes "/a/b/App.app", then "/a/b/Documents/".
            documentPath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            documentPath = documentPath.Substring(0, documentPath.LastIndexOf("/"));
            documentPath += "/Documents/";
        }
        else {
            documentPath = string.Empty;
        }
        return documentPath;
    }
}
