/*
 * Runs a panel that promotes other apps. On the first Init it loads app entries from an XML file
 * in the documents directory, copying a bundled template there on the app's first run. It builds a
 * thumbnail for each entry and shows the panel. It then downloads a fresh list, looks up each
 * app's price and artwork, and saves them back to the same file. When every lookup has finished it
 * refreshes the panel. Static Init, ShowPanel and ClosePanel all route to the single instance kept
 * by Awake.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;

public class AppStatusPanelController : MonoBehaviour {
	
	/// <summary>
	/// When true, Start calls Init; otherwise some other script has to call the static Init.
	/// </summary>
	public bool startOnWake = true;
	
	/// <summary>
	/// Static copy of defaultThumbnail, assigned in Awake, for code that has no reference to the
	/// instance.
	/// </summary>
	public static Texture2D DefaultThumbnail;
	
	public string fetchAppDataURL;
	/// <summary>
	/// Each entry's itunesID is appended to this base to form one lookup query per app.
	/// </summary>
	public string searchItunesDataURL = "http://ax.itunes.apple.com/WebObjects/MZStoreServices.woa/wa/wsLookup?id=";
	/// <summary>
	/// If a thumbnail download's text equals this marker, it is treated as having no image and the
	/// default thumbnail is used.
	/// </summary>
	public string thumbnailNotFoundMsg = "<!--Thumbnail Not Found-->";
	
	public delegate void PanelEvent();
	public static event PanelEvent OnClosePanel;
	public static event PanelEvent OnShowPanel;
	
	public AppStatusPanel appStatusPanel;
	public DefaultAppDataGenerator defaultAppDataGenerator;
	public FingerManager fingerManager;
	
	public Texture2D defaultThumbnail;
	
	public string defaultAppDataFilePath;
	
	/// <summary>
	/// Reset in Awake; Init reads it to choose between the full start-up and just showing the panel
	/// again.
	/// </summary>
	private static bool _IsInited = false;

	/// <summary>
	/// Filled by init from saved data and by the lookups; showPanel passes this same dictionary
	/// instance to appStatusPanel.
	/// </summary>
	private Dictionary<AppData,Texture2D> _appDataThumbnailMaps = new Dictionary<AppData,Texture2D>();
	
	private AppData[] _appData;
	
	/// <summary>
	/// Counts finished lookups, failed ones included, so the panel refreshes once the count equals
	/// _appData.Length.
	/// </summary>
	private int _numItunesSearches = 0;
	
	private static AppStatusPanelController _Instance = null;
	private bool _isPanelShown = false;
	
	/// <summary>
	/// FindObjectsOfType includes this object, so a count above one means another controller exists
	/// and this one removes itself.
	/// </summary>
	void Awake() {
		DefaultThumbnail = defaultThumbnail;
		UnityEngine.Object[] objects = FindObjectsOfType(typeof(AppStatusPanelController));
		if (objects.Length > 1) {
			Debug.Log("More than 1 App Status Panel Controller, delete self");
			DestroyImmediate(this.gameObject);
			return;
		}
		_IsInited = false;
		_Instance = this;
	}
	
	void Start() {
		if (startOnWake) {
			Init();
		}
	}
	
	/// <summary>
	/// Needs Awake to have set _Instance. The first call loads data, shows the panel and starts the
	/// fetch; later calls only show the panel.
	/// </summary>
	public static void Init() {
		if (!_IsInited) {
			_Instance.init();
			_Instance.StartCoroutine(_Instance.fetchAppData());
			_IsInited = true;
		}
		else {
			ShowPanel();
		}
	}
	
	/// <summary>
	/// Editor menu action that clears the flag, so the next init copies the template again.
	/// </summary>
	[ContextMenu("Reset App Status Panel Inited")]
	private void resetInited() {
		PlayerPrefs.SetInt("appStatusPanelControllerInited", 0);
	}
	
	private void init() {
		// PlayerPrefs persists across launches, so the template is copied only until the flag is
		// set to 1.
		if (PlayerPrefs.GetInt("appStatusPanelControllerInited", 0) == 0) {
			defaultAppDataGenerator.createDefaultAppDataToDocuments();
			
			PlayerPrefs.SetInt("appStatusPanelControllerInited", 1);
		}
		
		// The file is written by defaultAppDataGenerator using its own defaultAppDataFilePath, so
		// both fields must name the same file.
		_appData = XMLSerializer.DeserializeObject<AppData[]>(SystemUtils.DocumentDirectory() + defaultAppDataFilePath);
		// The panel is shown before thumbnails are mapped, so the loop below sets each button's
		// texture by index.
		showPanel();
		for (int i = 0; i < _appData.Length; i ++) {
			if (_appData[i].thumbnailData != null && _appData[i].thumbnailData.Length > 0) {
				// LoadImage replaces the 114x114 starting size with the decoded image's own size.
				Texture2D thumbnail = new Texture2D(114, 114, TextureFormat.ARGB32, false);
				thumbnail.LoadImage(_appData[i].thumbnailData);
				_appDataThumbnailMaps.Add(_appData[i], thumbnail);
			}
			else {
				_appDataThumbnailMaps.Add(_appData[i], defaultThumbnail);
			}
			 
			appStatusPanel.setButtonTexture(i, _appDataThumbnailMaps[_appData[i]]);
		}
	}
	
	
	
	/// <summary>
	/// On success, replaces _appData with the downloaded list and starts one lookup coroutine per
	/// entry, all running at once. On error, the locally loaded list stays in use.
	/// </summary>
	IEnumerator fetchAppData() {		
		var www = new WWW(fetchAppDataURL);
		yield return www;
		if (www.error == null) {
			Debug.Log("Fetched app list");
			
			_appData = XMLSerializer.DeserializeObjectFromText<AppData[]>(www.text);
			if (_appData != null) {
				for (int i = 0; i < _appData.Length; i++) {
					StartCoroutine(searchItunesAPI(i, searchItunesDataURL + _appData[i].itunesID));
				}
			}
		}
		else {
			Debug.Log("Error fetching app list: " + www.error);
		}
		
	}
	
	/// <summary>
	/// Each app has its own lookup; the panel refreshes only when the count of finished lookups
	/// equals the list length, and failed lookups add to that count too.
	/// </summary>
	IEnumerator searchItunesAPI(int index, string itunesSearchURL) {
		var www = new WWW(itunesSearchURL);
		yield return www;
		if (www.error == null) {
	
			// The response is scanned as text rather than parsed whole: from the key to the next
			// comma, wrapped in braces. For example, "artworkUrl60":"a.png", ... becomes
			// {"artworkUrl60":"a.png"}.
			int artworkStartIndex = www.text.IndexOf("\"artworkUrl60\"");
			// No artwork key is taken to mean the lookup found no app, so the entry gets the
			// default thumbnail and a zero price.
			if (artworkStartIndex == -1) {
				Debug.Log("No result is fetched from itunes search API");
				
				_appDataThumbnailMaps.Add(_appData[index], defaultThumbnail);
				
				Debug.Log("'Price' is invalid, set it to 1f");
				_appData[index].price = 0.0f;
			}
			else {
				int artworkLength = www.text.IndexOf(',', artworkStartIndex) - artworkStartIndex;
				string artworkJson = "{" + www.text.Substring(artworkStartIndex, artworkLength) + "}";
				
				// Same slicing for the first "price" key, e.g. {"price":0.99}.
				int priceStartIndex = www.text.IndexOf("\"price\"");
				int priceLength = www.text.IndexOf(',', priceStartIndex) - priceStartIndex;
				string priceJson = "{" + www.text.Substring(priceStartIndex, priceLength) + "}";
				
				Dictionary<string, string> jsonDict = new JSONObject(priceJson.Trim()).ToDictionary();
				
				// Invariant culture keeps the decimal point valid on any device locale; "0.99"
				// parses to 0.99f.
				float price = float.Parse(jsonDict["price"], System.Globalization.CultureInfo.InvariantCulture);
				if(price < 0.0f) {
					Debug.Log("'Price' is invalid, set it to 0.0f");
					_appData[index].price = 0.0f;
				}
				else {
					_appData[index].price = price;
				}
				
				jsonDict = new JSONObject(artworkJson.Trim()).ToDictionary();
				
				string url = jsonDict["artworkUrl60"];
				// A second request downloads the artwork image itself, reusing the www variable.
				www = new WWW(url);
				yield return www;
				if (www.error == null) {
					if (www.text != thumbnailNotFoundMsg) {
						Debug.Log("Got Thumbnail");
						_appDataThumbnailMaps.Add(_appData[index], www.texture);
						// Storing the PNG bytes lets the next init rebuild this thumbnail from the
						// file without a network call.
						_appData[index].thumbnailData = www.texture.EncodeToPNG();
					}
					else {
						Debug.Log("Thumbnail not found");
						_appDataThumbnailMaps.Add(_appData[index], defaultThumbnail);
					}
				}
				else {
					Debug.Log("Error fetching thumbnail: " + www.error);
					_appDataThumbnailMaps.Add(_appData[index], defaultThumbnail);
				}
			}
			
			// The whole array is saved after each successful lookup, so the file holds every
			// result gathered so far.
			XMLSerializer.SerializeObject<AppData[]>(_appData, SystemUtils.DocumentDirectory() + defaultAppDataFilePath);
			
			_numItunesSearches ++;
			if (_numItunesSearches == _appData.Length) {
				showPanel();
			}
		}
		else {
			Debug.Log("Error searching itunes API: " + www.error);
			_appDataThumbnailMaps.Add(_appData[index], defaultThumbnail);
			
			_numItunesSearches ++;
			if (_numItunesSearches == _appData.Length) {
				showPanel();
			}
		}
	}
	

	/// <summary>
	/// Both static wrappers require an instance set by Awake.
	/// </summary>
	public static void ShowPanel() {
		_Instance.showPanel();
	}
	
	public static void ClosePanel() {
		_Instance.closePanel();
	}
	
	public Dictionary<AppData, Texture2D> appDataThumbnailMaps {
		get { return _appDataThumbnailMaps; }
	}
	
	
	/// <summary>
	/// Activation, the show event and the analytics event happen only when going from hidden to
	/// shown. Data refresh and the finger-manager switch run on every call, which is how finished
	/// lookups update an open panel.
	/// </summary>
	private void showPanel() {
		if (!_isPanelShown) {
			this.gameObject.SetActiveRecursively(true);
			this._isPanelShown = true;
			
			if (OnShowPanel != null) {
				OnShowPanel();
			}
			
			FlurryController.LogEvent("In-App Promotion Panel - Show Panel");
		}
		appStatusPanel.init(_appData, _appDataThumbnailMaps);
		SceneUtils.EnableOnlyThisFingerManager(fingerManager);
	}
	
	/// <summary>
	/// Does nothing if already hidden; otherwise it re-enables the finger managers that showPanel
	/// disabled.
	/// </summary>
	private void closePanel() {
		if (_isPanelShown) {
			this.gameObject.SetActiveRecursively(false);
			SceneUtils.RestoreDisabledFingerManagers();
			this._isPanelShown = false;
			
			if (OnClosePanel != null) {
				OnClosePanel();
			}
			
			FlurryController.LogEvent("In-App Promotion Panel - Close Panel");
		}
	}
}
