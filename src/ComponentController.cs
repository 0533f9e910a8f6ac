/*
 * Fetches remote on/off switches for ad and promotion features and keeps them in static flags that
 * other code reads. One instance, kept across scene loads, is created by GetInstance if none is in
 * the scene. It posts the bundle ID, version and device identifier as JSON and parses the reply
 * into a string dictionary. StatusFetched tells listeners the attempt ended; the flags change only
 * when a dictionary comes back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Component controller for checking whether offer-walls / banner-ads / tj-popup are on or off.
/// This component checks remote configurations and act as an global flag for the web offerwall button.
/// </summary>
public class ComponentController : MonoBehaviour {

	public bool startOnWake;
	public delegate void StatusEvent(bool succeed);
	public static event StatusEvent StatusFetched;
	public static bool IsOn_Main = false;
	public static bool IsOn_OfferWall = false;
	public static bool IsOn_FeaturedApp = false;
	public static bool IsOn_BannerAd = false;
	public static bool IsOn_iAd = false;
	public static bool IsOn_AdMob = false;

	public bool usePresetBundleID;
	public string presetBundleID;
	public bool usePresetVersion;
	public string presetVersion;
	
	public string componentAPIURL = "http://petsalon-api.example/api.php";
	
	public static ComponentController _Instance;
	
	void Awake() {
		// Any extra instance destroys itself before claiming _Instance.
		if (FindObjectsOfType(typeof(ComponentController)).Length > 1) {
			DestroyImmediate(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		_Instance = this;
		if (startOnWake) {
			FetchStatus();
		}
	}
	
	public static ComponentController GetInstance() {
		if (_Instance == null) {
			// AddComponent runs Awake at once, which sets _Instance, so the return below gets the
			// new instance.
			GameObject go = new GameObject();
			go.AddComponent<ComponentController>();
		}
		return _Instance;
	}
	
	public static void FetchStatus() {
		GetInstance().fetchStatusNow();
	}
	
	private void fetchStatusNow() {
		StartCoroutine(fetchStatus());
	}
	
	public IEnumerator fetchStatus() {
		string UDID = iPhoneSettings.uniqueIdentifier;
		string appID = string.Empty;
		string ver = string.Empty;
		
		// Presets replace the native values, which off-device are only "0" and "1.0".
		if (usePresetBundleID) {
			appID = presetBundleID;
		}
		else {
			appID = CheckAppInstallController.GetBundleID();
		}
		
		if (usePresetVersion) {
			ver = presetVersion;
		}
		else {
			ver = CheckAppInstallController.GetVersion();
		}
		
		Debug.Log("info " + UDID + " " + appID + " " + ver);
		
		// Produces {"appid":"...","ver":"...","udid":"..."}, sent in the "data" field with method
		// "tjcomponents".
		string jsonText = "{\"appid\":\"" + appID + "\",\"ver\":\"" + ver + "\",\"udid\":\"" + UDID + "\"}";
		
		WWWForm formData = new WWWForm();
        formData.AddField("method", "tjcomponents");
        formData.AddField("data", jsonText);
		
		WWW www = new WWW(componentAPIURL, formData);
		yield return www;

		// A network error still reports true, leaving the flags at their earlier values.
		if (www.error != null) {
			Debug.LogWarning("Cannot fetch component status " + www.error + " . Use existing settings.");
			if (StatusFetched != null) {
				StatusFetched(true);
			}
		}
		else {
			Dictionary<string, string> jsonDict = JsonSerializer.ToDictionary(www.text);
			
			if (jsonDict != null) {
				// Any value other than "1" sets the flag to false.
				IsOn_Main = jsonDict["main"] == "1" ? true : false;
				IsOn_OfferWall = jsonDict["offerwall"] == "1" ? true : false;
				IsOn_FeaturedApp = jsonDict["featuredapp"] == "1" ? true : false;
				IsOn_BannerAd = jsonDict["bannerad"] == "1" ? true : false;
				IsOn_iAd = jsonDict["iad"] == "1" ? true : false;
				IsOn_AdMob = jsonDict["admob"] == "1" ? true : false;
			
				Debug.Log("status " + IsOn_Main + " " + IsOn_OfferWall + " " + IsOn_FeaturedApp + " " + IsOn_FeaturedApp + " " 
						  + IsOn_BannerAd + " " + IsOn_iAd + " " + IsOn_AdMob);
			
				if (StatusFetched != null) {
					StatusFetched(true);
				}
			}
			else {
				// A reply that fails to parse reports false and keeps the earlier flags.
				Debug.LogWarning("Invalid json format, use existing settings");
				if (StatusFetched != null) {
					StatusFetched(false);
				}
			}						
		}
	}
}
