/*
 * Builds a per-platform table from the inspector-assigned SwitchPlatform entries and copies the
 * entry for the selected platform into static fields. Other code can then read those fields
 * without holding a reference to this component. Awake fills the dictionary, records the platform
 * and then calls checkPlatform, so the statics hold values only after this object has woken. The
 * object is kept alive across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CurrentPlatformSetting : MonoBehaviour {

	public Platform platform;
	
	public LocalizationVersion localizationVersion;
	
	public SwitchPlatform[] switchPlatform;
	
	public static string ituneID;
	
	public static string[] productIds;
	
	public static string admobID;
	
	public static string tapjoyID;
	
	public static string tapjoySKey;
	
	public static string flurryID;
	
	public static string productKey;
	
	public static ScreenOrientation screenOrientation;
	
	public static string[] tapjoyPlayPerActionIDs;
	
	public static Texture2D loadingScreenTexture;
	
	public static Platform currentPlatform;
	
	public Dictionary<Platform, SwitchPlatform> platformSetting = new Dictionary<Platform, SwitchPlatform>();	
	
	public void Awake () {
		DontDestroyOnLoad (this);
		
		// Dictionary.Add throws if two entries share a platform, so each Platform value may appear
		// only once in switchPlatform.
		for (int i = 0; i < switchPlatform.Length; i ++) {
			platformSetting.Add (switchPlatform[i].platform, switchPlatform[i]);
		}
		
		currentPlatform = platform;
		
		// Runs only after the table is filled; the indexer in checkPlatform throws
		// KeyNotFoundException if no entry matches platform.
		checkPlatform ();
	}	
	
	public void checkPlatform() {

		admobID = platformSetting[platform].admobID;
			
		tapjoyID = platformSetting[platform].tapjoyID;
		
		tapjoySKey = platformSetting[platform].tapjoySKey;
		
		flurryID = platformSetting[platform].flurryID;
		
		ituneID = platformSetting[platform].itunesID;
		
		productKey = platformSetting[platform].productKey;
		
		screenOrientation = platformSetting[platform].screenOrientation;
		
		loadingScreenTexture = platformSetting[platform].loadingScreenTexture;
		
		// Both arrays are copied element by element into new arrays, so writing to the static
		// arrays later leaves the serialized entry untouched; a null array in the entry makes
		// .Length throw here.
		int count = platformSetting[platform].productsIds.Length;
		
		productIds = new string[count];
		
		for (int i = 0; i < count; i++) {
			productIds[i] = platformSetting[platform].productsIds[i];
		}
		
		int playPerActionCount = platformSetting[platform].tapjoyPlayPerAction.Length;
		
		tapjoyPlayPerActionIDs = new string[playPerActionCount];
		
		for (int i = 0; i < playPerActionCount; i++) {

			tapjoyPlayPerActionIDs[i] = platformSetting[platform].tapjoyPlayPerAction[i];
		}
		
	}
	
	public static string getCurrentAdmobId() {
		
		return admobID;		
	}
	
	public static Platform getCurrentPlatform() {
		
		return currentPlatform;
	}
	
}

[System.Serializable]
public class SwitchPlatform {
	public string itunesID;
	public Platform platform;
	public string productKey;
	public string[] productsIds;
	public string tapjoyID;
	public string tapjoySKey;
	public string flurryID;
	public string admobID;
	public string[] tapjoyPlayPerAction;
	public ScreenOrientation screenOrientation;
	public Texture2D loadingScreenTexture;
	public LocalizationVersion localizationVersion;
}
