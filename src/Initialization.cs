/*
 * Runs once at startup. It caches the platform iTunes ID, keeps the Tapjoy and StoreKit manager
 * objects alive across scene loads, starts a Flurry session, initialises Tapjoy and StoreKit,
 * locks portrait on iPhone and then loads MainScene.
 */
using UnityEngine;

public class Initialization : MonoBehaviour {

    private static string _ItunesID = string.Empty;
    public TapjoyManager tapjoyManager;
    public StoreKitManager storeKitManager;
	// Use this for initialization
	void Start () {
        _ItunesID = CurrentPlatformSetting.ituneID;
        Debug.Log(_ItunesID);
        // These calls must come before LoadLevel, otherwise the managers would be destroyed with
        // this scene.
        DontDestroyOnLoad(tapjoyManager.gameObject);
        DontDestroyOnLoad(storeKitManager.gameObject);
        initFlurry();
        TapjoyController.init(CurrentPlatformSetting.tapjoyID, CurrentPlatformSetting.tapjoySKey);
        StoreKitController.init();
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdBinding.rotateToOrientation(DeviceOrientation.Portrait);
        }
        LoadScene.LoadLevel("MainScene");
	}

    public static string ItunesID
    {
        get { return _ItunesID; }
    }

    void initFlurry()
    {
        FlurryController.onStartSession();
        // A value of 30000 milliseconds is 30 seconds.
        FlurryController.setContinueSessionMillis(30000);
    }
}
