/*
 * Keeps one persistent full-screen loading overlay whose alpha is tweened by iTween value tweens,
 * and draws it in OnGUI with a loading icon, a random tip and loading text whenever the alpha is
 * above zero. loadLevel fades the overlay in and passes the level name through the shared fade-in
 * hash, so onFadeInComplete loads that level once the fade ends. OnLevelWasLoaded then fades it
 * out again. Static events report when each fade starts and completes, and when a level load
 * begins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadScene : MonoBehaviour {

	public delegate void LoadEventHandler();
	public delegate void TransitionEventHandler(bool isAFadeIn);

	public static event TransitionEventHandler TransitionStart;
	public static event TransitionEventHandler TransitionComplete;
	public static event LoadEventHandler LoadLevelStart;

	/// <summary>
	/// Set by the first Awake. GetInstance relies on AddComponent running Awake at once so that
	/// this is filled before it returns.
	/// </summary>
	private static LoadScene _Instance;
	/// <summary>
	/// Both hashes are built once in Awake and shared. Each fade overwrites "from", and loadLevel
	/// writes the level name into "oncompleteparams" of the fade-in hash.
	/// </summary>
	private static Hashtable _fadeInValueHash;
	private static Hashtable _fadeOutValueHash;
	
	public static string DefaultLoadingScreenResourcePath = "UI/_LoadingScreen/loadingScreen";
	public static string DefaultLoadingIconResourcePath = "UI/_LoadingScreen/loadingIcon";
	
	public float loadingScreenFadeInTime = 0.2f;
	public float loadingScreenFadeOutTime = 0.2f;
	
	public string guiStyle_loading = "Font_small_upperLeft";
	public string guiStyle_loading_big = "Font_normal_upperLeft";
	public string guiStyle_tips = "Font_small";
	public string guiStyle_tips_big = "Font_normal";

	public float loadingTipYOffsetFromCenter;

	public LoadingTip[] loadingTips;
	private LoadingTip _loadingTip;
	/// <summary>
	/// Maps a scene name to the tips that can show for it. Tips listing no scenes go under
	/// "_ALL_Scenes_" and are also appended to every scene's list.
	/// </summary>
	private Dictionary<string, List<LoadingTip>> _loadingTipStores = 
		new Dictionary<string, List<LoadingTip>>();

	/// <summary>
	/// Reference width for scaling and for choosing styles: on a 480-wide screen the ratio is 0.5
	/// and the small styles are used.
	/// </summary>
	public float useBigFontScreenWidth = 960f;
	
	public string loadingText = "Loading";
	
	public GUISkin guiSkin;
	public Texture defaultLoadingScreen;
	public Texture loadingIcon;

	/// <summary>
	/// Its alpha comes only from onFadeUpdate, and an alpha of 0 makes OnGUI draw nothing.
	/// </summary>
	private Color _guiColor;
	private Rect _guiRect;
	
	[System.Serializable]
	public class LoadingTip {
		public string[] effectiveScenes;
		public Texture2D tipImage;
		public string tipText;
	}

	void Awake(){
		// An overlay kept from an earlier load stays the one GetInstance returns; a scene's own
		// copy, loaded again, goes.
		if (_Instance) { DestroyImmediate(gameObject); return; }
		DontDestroyOnLoad(gameObject);
		_Instance = this;
		_guiColor = new Color(1, 1, 1, 0);
		_guiRect = new Rect(0, 0, Screen.width, Screen.height);


		foreach (LoadingTip tip in loadingTips) {
			if (tip.effectiveScenes.Length > 0) {
				foreach(string scene in tip.effectiveScenes) {
					if (! _loadingTipStores.ContainsKey(scene)) {
						_loadingTipStores.Add(scene, new List<LoadingTip>());
					}
					_loadingTipStores[scene].Add(tip);
				}
			} else {
				if (! _loadingTipStores.ContainsKey("_ALL_Scenes_")) {
					_loadingTipStores.Add("_ALL_Scenes_", new List<LoadingTip>());
				}
				_loadingTipStores["_ALL_Scenes_"].Add(tip);
			}
		}
		// The general tips are merged in only after every scene list exists. Example: tip A for
		// "Menu" and tip B with no scenes give Menu [A, B] and _ALL_Scenes_ [B].
		if (_loadingTipStores.ContainsKey("_ALL_Scenes_")) {
			List<LoadingTip> defaultTips = _loadingTipStores["_ALL_Scenes_"];
			foreach (LoadingTip tip in defaultTips) {
				foreach (var v in _loadingTipStores) {
					if (v.Key != "_ALL_Scenes_") {
						v.Value.Add(tip);
					}
				}
			}
		}

		// The callback names refer to methods on this object. "oncompleteparams" becomes
		// onFadeInComplete's level argument, and an empty string means no load.
		_fadeInValueHash = iTween.Hash( 
		"from"	, 0,
		"to"	, 1,
		"time"	, loadingScreenFadeInTime,
		"onstart"		, "onFadeInStart",
		"oncomplete"	, "onFadeInComplete",
		"oncompleteparams", string.Empty,
		"onupdate"	, "onFadeUpdate"
		);
		
		// The short delay holds the overlay a moment before it starts to fade out.
		_fadeOutValueHash = iTween.Hash( 
		"from"	, 1,
		"to"	, 0,
		"delay", 0.1,
		"time"	, loadingScreenFadeOutTime,
		"onstart"		, "onFadeOutStart",
		"oncomplete"	, "onFadeOutComplete",
		"onupdate"	, "onFadeUpdate"
		);
	}

	void OnGUI() {

		if (_guiColor.a == 0) return;
		GUI.skin = guiSkin;
		GUI.color = _guiColor;



        if (CurrentPlatformSetting.loadingScreenTexture) {
            GUI.DrawTexture(_guiRect, CurrentPlatformSetting.loadingScreenTexture);
        }
        else {
            GUI.DrawTexture(_guiRect, defaultLoadingScreen);
        }

		// At 1920 wide the ratio is 2, so a 64-pixel icon is drawn at 128 pixels, 10 pixels in
		// from the right and bottom edges.
		float ratio = Screen.width / useBigFontScreenWidth;

		float iconX = Screen.width - loadingIcon.width * ratio - 10;
		float iconW = loadingIcon.width * ratio;
		float iconH = loadingIcon.height * ratio;

		GUI.Label(new Rect(iconX, Screen.height - loadingIcon.height * ratio - 10, iconW, iconH), loadingIcon);
		
		if(guiSkin){
			GUIStyle loadingStyle = Screen.width < useBigFontScreenWidth ? guiSkin.GetStyle(guiStyle_loading) : guiSkin.GetStyle(guiStyle_loading_big);
			GUIStyle tipsStyle = Screen.width < useBigFontScreenWidth ? guiSkin.GetStyle(guiStyle_tips) : guiSkin.GetStyle(guiStyle_tips_big);
			if (_loadingTip != null) {
				float tipTextY;
				if (_loadingTip.tipImage != null) {
					// The image width is clamped to the screen and its height scaled to keep the
					// aspect: a 1200x600 image on a 960-wide screen becomes 960x480.
					float pw = Screen.width < _loadingTip.tipImage.width ? Screen.width : (_loadingTip.tipImage.width);
					float ph = _loadingTip.tipImage.height * pw / _loadingTip.tipImage.width;
					
					// The image sits above the centre by the offset, and the tip text starts just
					// below that same line.
					GUI.Label(new Rect((Screen.width - pw)/2, Screen.height/2 - ph - loadingTipYOffsetFromCenter - 10, pw, ph), _loadingTip.tipImage);
					tipTextY = Screen.height/2 - loadingTipYOffsetFromCenter + 10;
				} else {
					// Without an image, the text is raised 150 scaled pixels above the centre
					// instead.
					tipTextY = Screen.height * 0.5f - 150 * ratio;
				}
				if (_loadingTip.tipText != string.Empty) {
					GUI.Label(new Rect(40, tipTextY, Screen.width - 80, 50 * ratio), _loadingTip.tipText, loadingStyle);
				}
			}
			GUI.Label(new Rect(iconX, Screen.height - 55, iconW, 50), loadingText, tipsStyle);
		}
	}

	/// <summary>
	/// Only TransitionComplete loses its subscribers; TransitionStart and LoadLevelStart keep
	/// theirs.
	/// </summary>
	public static void ResetEventHandlers() {
		TransitionComplete = null;
	}

	/// <summary>
	/// Lazily creates the overlay with textures from Resources, assigned after Awake has already
	/// run.
	/// </summary>
	public static LoadScene GetInstance() {
		if (! _Instance) {
			GameObject g = new GameObject();
			LoadScene l = g.AddComponent<LoadScene>();
			l.defaultLoadingScreen = Resources.Load(LoadScene.DefaultLoadingScreenResourcePath) as Texture2D;
			l.loadingIcon = Resources.Load(LoadScene.DefaultLoadingIconResourcePath) as Texture2D;
		}
		return _Instance;

	}
	
	public static void FadeInTransition() {
		// The hash stays null until the first Awake; GetInstance below then builds it with an
		// empty parameter.
		if (_fadeInValueHash != null) {
			_fadeInValueHash["oncompleteparams"] = string.Empty; // for calling onFadeInComplete with empty param even if not parameterized
		}
		GetInstance().fadeIn();
	}
	
	public static void FadeOutTransition() {
		GetInstance().fadeOut();
	}
	
	public static void FadeInTransition(float time) {
		LoadScene l = GetInstance();
		// Cloned so that the custom time leaves the shared hash unchanged; the level an earlier
		// loadLevel left in it is cleared, as for the plain fade-in.
		Hashtable hash = (Hashtable) _fadeInValueHash.Clone();
		hash["time"] = time;
		hash["oncompleteparams"] = string.Empty;
		l.fadeIn(hash);
	}
	
	public static void FadeOutTransition(float time) {
		LoadScene l = GetInstance();
		Hashtable hash = (Hashtable) _fadeOutValueHash.Clone();
		hash["time"] = time;
		l.fadeOut(hash);
	}
	
	public static void LoadLevel(string lv) {
		GetInstance().loadLevel(lv);
	}
	
	/// <summary>
	/// The level name goes into the shared hash itself, not a copy, so it stays there until a later
	/// fade-in clears it.
	/// </summary>
	public void loadLevel(string lv) {
		if (LoadLevelStart != null) LoadLevelStart();
		Hashtable hash = _fadeInValueHash;
		hash["oncompleteparams"] = lv;
		fadeIn(hash);
	}
	
	private void fadeIn() {
		fadeIn(_fadeInValueHash);
	}

	private void fadeIn(Hashtable fadeHash) {
		Time.timeScale = 1;

		Debug.Log (Application.loadedLevelName);
		if (loadingTips != null) {
			// Picks from the current scene's list first, then the general list; if neither exists,
			// the previous tip is kept. Random.Range excludes its upper bound.
			if (_loadingTipStores.ContainsKey(Application.loadedLevelName)) {
				_loadingTip = _loadingTipStores[Application.loadedLevelName][Random.Range(0, _loadingTipStores[Application.loadedLevelName].Count)];
			} else if(_loadingTipStores.ContainsKey("_ALL_Scenes_")) {
				Debug.Log("FD");
				_loadingTip = _loadingTipStores["_ALL_Scenes_"][Random.Range(0, _loadingTipStores["_ALL_Scenes_"].Count)];
			}
		}
		// Starting from the current alpha and stopping any running tween lets a fade that
		// interrupts another continue smoothly.
		fadeHash["from"] = _guiColor.a;
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, fadeHash);
	}
	
	private void fadeOut() {
		fadeOut(_fadeOutValueHash);
	}
	
	private void fadeOut(Hashtable fadeHash) {
		fadeHash["from"] = _guiColor.a;
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, fadeHash);
	}
	
	// Transition events
	private void onFadeUpdate(float v) {
		_guiColor = new Color(1, 1, 1, v);
	}
	
	private void onFadeInStart() {
		if (TransitionStart != null) TransitionStart(true);
	}
	
	private void onFadeOutStart() {
		if (TransitionStart != null) TransitionStart(false);
	}
	
	/// <summary>
	/// Subscribers hear of completion before the load starts.
	/// </summary>
	private void onFadeInComplete(string lv) {
		if (TransitionComplete != null) TransitionComplete(true);
		if (lv == string.Empty) return;
		// Load level without fancy AsyncOperation.
		Application.LoadLevel(lv);
	}
	
	private void onFadeOutComplete() {
		if (TransitionComplete != null) TransitionComplete(false);
	}

	/// <summary>
	/// The object persists across loads, so every level load fades the overlay out, including loads
	/// not started here.
	/// </summary>
	void OnLevelWasLoaded () {
		fadeOut();
	}
}
