/*
 * Manages the XML file of promotion app entries in the documents directory. Two editor menu steps
 * make a round trip. Step 1 loads the file into the inspector-editable appDataFactor list and
 * turns stored PNG bytes into textures. Step 2 writes the list back, re-encoding any assigned
 * texture as PNG. At run time, createDefaultAppDataToDocuments overwrites the file with the
 * bundled template text.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Text;

/// <summary>
/// For generating the default app data xml before serialization
/// </summary>
public class DefaultAppDataGenerator : MonoBehaviour {
	
	[System.Serializable]
	public class AppDataFactor {
		public AppData appData;
		public Texture2D thumbnail;
	}
	
	public Texture2D icon;
	
	public string defaultAppDataFilePath = "defaultAppData.xml";
	public TextAsset defaultAppDataTemplate;
	
	public AppDataFactor[] appDataFactor;

	[ContextMenu("1. Get app data from XML")]
	public void fetchAppData() {
		AppData[] loadedAppData = XMLSerializer.DeserializeObject<AppData[]>(SystemUtils.DocumentDirectory() + defaultAppDataFilePath);
		appDataFactor = new AppDataFactor[loadedAppData.Length];
		for(int i = 0 ; i < appDataFactor.Length ; i ++) {
			appDataFactor[i] = new AppDataFactor();
			appDataFactor[i].appData = loadedAppData[i];
			Debug.Log(loadedAppData[i]);
			if (loadedAppData[i].thumbnailData != null && loadedAppData[i].thumbnailData.Length > 0) {
				appDataFactor[i].thumbnail = new Texture2D(114, 114);
				appDataFactor[i].thumbnail.LoadImage(loadedAppData[i].thumbnailData);
			}
		}	
	}

	[ContextMenu("2. Generate and REPLACE XML")]
	public void genAndReplaceXML() {
		AppData[] appData = new AppData[appDataFactor.Length];
		
		for(int i = 0 ; i < appData.Length ; i ++) {
			// An entry without a thumbnail is written out with the thumbnail bytes it has.
			appData[i] = appDataFactor[i].appData;
			if (appDataFactor[i].thumbnail) {
				// EncodeToPNG needs the texture to be readable.
				appDataFactor[i].appData.thumbnailData = appDataFactor[i].thumbnail.EncodeToPNG();	
			}
		}
		
		XMLSerializer.SerializeObject<AppData[]>(appData, SystemUtils.DocumentDirectory() + defaultAppDataFilePath);
	}
	
	/// <summary>
	/// FileMode.Create truncates an existing file, so saved lookup results are replaced by the
	/// template.
	/// </summary>
	public void createDefaultAppDataToDocuments() {
		string path = SystemUtils.DocumentDirectory() + defaultAppDataFilePath;
        // Create file
		FileStream fs = File.Open(path, FileMode.Create);
        // Copy the default.xml bytes in
        byte[] bytes = StringToUTF8ByteArray(defaultAppDataTemplate.text);
        fs.Write(bytes, 0, bytes.Length);
        fs.Close();
	}
	
	private static byte[] StringToUTF8ByteArray(string pXmlString) {
			// GetBytes writes no byte-order mark, so the file holds the template text bytes only.
			UTF8Encoding encoding = new UTF8Encoding();
			return encoding.GetBytes(pXmlString);
	}
}
