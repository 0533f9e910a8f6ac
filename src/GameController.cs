/*
 * Drives a virtual pet's happiness meter, food stock, level-up gifts, ad state and in-app
 * purchases, and keeps all of it in one SaveData object that is written to XML after nearly every
 * change. Awake loads the fixed XML tables from Resources, reads or creates the save file, and
 * copies saved values into fields. It then subscribes to purchase, offer-point, rating, alert and
 * scene events. Start shows any pending gift and only then lets LateUpdate run the timed decay and
 * daily-gift checks. Every emotion change goes through setEmotion, which clamps, records
 * milestones, redraws the bar and may raise a level. Mode changes go through ChangeGameMode, which
 * sets touch input and ads before it notifies GameMode_Change listeners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Must sit on the same GameObject as ItemManager, with UIDialogManager and PopUpDialog on its
/// children, because initRef finds them that way.
/// </summary>
public class GameController : MonoBehaviour
{
    /*************************************
	Variables
	**************************************/
    #region public variables
    /**public vars**/
    //bool setting
    public bool isIPad = false;

    //Save data
    public SaveData currentSaveData;

    //Display Manager
    public DisplayBar displayBar;
    /// <summary>
    /// Written by ChangeGameMode and GameModeReset. checkCanGetGift reads it to hold back the daily
    /// gift during PlayingGameMode and PopUp.
    /// </summary>
    public GameMode gameMode;

    //File
    public ItemValueData tempItemValue;
    /// <summary>
    /// Per-level gift table. Its giftInfo length minus one is the highest level reachable in initLv
    /// and CheckHappyLv.
    /// </summary>
    public Gift gift;
    /// <summary>
    /// Clothes catalogue. Its length is the size that checkOwnedClothes grows the saved ownership
    /// array to.
    /// </summary>
    public ClothesInfo clothesInfo;
    /// <summary>
    /// Background catalogue. Its length is the size that checkOwnedBackground grows the saved
    /// ownership array to.
    /// </summary>
    public BackgroundInfo backgroundInfo;

    //ref
    public ItemManager itemManager;
    /// <summary>
    /// backgroundManager, uiDialogManager and popUpDialog are reassigned in initRef during Awake,
    /// so any inspector values for them are replaced.
    /// </summary>
    public BackgroundManager backgroundManager;
    public PopUpDialog popUpDialog;
    public UIDialogManager uiDialogManager;
    public SwitchPlatform[] switchPlatform;

    //Animations
    public AnimationData animationData;

    //In-App
    public InAppPurchaseComponent inAppPurchaseComponent;

    //EnvAnimations
    public EnvAnimationData envAnimationData;

    /// <summary>
    /// Set in the inspector. Used to hide the buy-food dialog, refresh food counts, and reset
    /// buttons and camera when a gift pops up.
    /// </summary>
    public GamePlayButtonController gamePlayButtonController;

    /// <summary>
    /// Loaded from noOfAnimationType.xml in initXMLData.
    /// </summary>
    public NumberOfAnimationType noOfAnimationType;

    /// <summary>
    /// initHappyBar reads the DisplayBar from this object in Start, so displayBar is not ready
    /// until Start has run.
    /// </summary>
    public GameObject displayBarObj;
    /// <summary>
    /// Shown while a purchase is in progress and hidden again by every purchase outcome.
    /// </summary>
    public GameObject screenBlocker;
    /// <summary>
    /// Found by tag in initRef. initExtraProps needs it, so initRef must run first.
    /// </summary>
    GameObject extraProps;

    /// <summary>
    /// Shown or hidden by checkAdBtn according to the saved ad-removal flag.
    /// </summary>
    public GameObject buyAdBtn;

    /// <summary>
    /// Plays the gift box's enter, open and exit animations during a level-up.
    /// </summary>
    public GiftAnimation giftAnimation;

    /// <summary>
    /// Touch handlers for the scene and the UI. A purchase turns both off; shop, feeding and
    /// special modes turn off only the scene handler.
    /// </summary>
    public FingerManager interactiveFingerManager, uiFingerManager;

    //Pet
    public float petEmotion;
    /// <summary>
    /// pointToMealRatio turns offer points into free food sets. The own values are stock of the
    /// paid foods. happyLV is the level whose gift has been opened, and tempHappyLv is the level
    /// reached, which may still be unopened.
    /// </summary>
    public int pointToMealRatio = 1, ownJuice, ownIceCream, ownLolipop, happyLV, tempHappyLv;

    //System
    public DateTime lastLevelUpTime;
    /// <summary>
    /// Time of the last daily lollipop. checkCanGetGift grants the next one once refreshTimer
    /// seconds have passed since then.
    /// </summary>
    public DateTime lastGetGiftTime;
    /// <summary>
    /// Start of the current decay window. checkEmotionTime moves it to now whenever at least one
    /// full decreaseTime period has passed.
    /// </summary>
    public DateTime startCountTime;

    //bool
    public static bool _haveAD = false, boughtAdRemove = false;
    #endregion

    #region private variables
    /**Private vars**/
    bool _canNotes, _canListen, _isNoted, levelLimited, _canOpenGift, _canGift, _firstTimeConnectAppleStoreFail;

	/// <summary>
	/// Emotion floors below which the special actions unlocked at 80 and 90 are lost again (see
	/// canFirstSpecial and canSecondSpecial). _retryInAppCount counts automatic retries after
	/// failed purchases and is reset only by purchaseStart.
	/// </summary>
	private int _decreaseEighty = 76, _decreaseNinty = 86, _retryInAppCount;

	/// <summary>
	/// _reachEighty and _reachNinty latch once emotion reaches 80 or 90. _isBuyingAd is set on
	/// entering PurchaseItem mode. _isGameInited holds LateUpdate's checks until Start finishes.
	/// _boughtUnlimit makes juice, ice cream and lollipop free and endless.
	/// </summary>
	private bool _reachEighty, _reachNinty, _isBuyingAd, _isGameInited, _boughtUnlimit;

	//p_RemoteSettings
	public int decreaseTime = 1728;
	/// <summary>
	/// Seconds between daily gifts, compared against TotalSeconds in checkCanGetGift.
	/// </summary>
	private int refreshTimer = 86400;
	/// <summary>
	/// Emotion added for each elapsed decreaseTime period, so a negative value drains the meter
	/// over time.
	/// </summary>
	public float decreaseEmotionByTime = -1;
	/// <summary>
	/// setTouchHead has no effect at or below this emotion.
	/// </summary>
	public int sadValue = 30;
	/// <summary>
	/// Delay in seconds given to the local notification that checkWhenSad schedules.
	/// </summary>
	private int noticeCountTime = 86400;
	/// <summary>
	/// Number of automatic retries after a failed purchase on each platform. purchaseFailed uses 1
	/// on any other platform.
	/// </summary>
	private int iOSRetryConnectTimes = 3;
	private int androidRetryConncetTimes = 0;
	/// <summary>
	/// Seconds between storeKitTimeOut ticks while a purchase is pending.
	/// </summary>
	public static float storeKitTimeLimit = 5;
	/// <summary>
	/// Number of ticks before a purchase counts as failed. With a limit of 5 and a max of 3, the
	/// request is resent at 5 s and 10 s, and at 15 s purchaseFailed takes over.
	/// </summary>
	public static float storeKitTimeOutCountMax = 3;
	/// <summary>
	/// Item tuning keyed by name from itemValue.xml. Add throws on a repeated name, and lookups
	/// such as "touch" or "juice" throw if that name is absent.
	/// </summary>
	public Dictionary<string, ItemOwnValues> itemValues = new Dictionary<string, ItemOwnValues>();
	/// <summary>
	/// Environment animation entries keyed by envObjName. Names must be unique, since Add throws on
	/// a repeat.
	/// </summary>
	public Dictionary<string, EnvAnimationDataInfo> envAnimations = new Dictionary<string, EnvAnimationDataInfo>();
	
	//p_envAnimation
	private ExtraProps[] exProps;
	
	//p_debugValue
	public TextMesh displayGameMode;
	
	//p_limitValues
	private float juiceEffLimit, milkEffLimit, cookieEffLimit, iceCreamEffLimit, lolipopEffLimit;
	
	//p_XML file path
	public string giftPath;
	/// <summary>
	/// Chosen per platform in initXMLData. Android shares the iPhone gift and background files.
	/// </summary>
	public string backgroundPath;
	
	//p_NoticeStringArray
	private string[] noticeMsg = new string[]
    {
		"Cuby needs your attention!",
		"Cuby misses you!",
		"Cuby is hungry!",
		"Cuby wants to play!",
		"Cuby is looking for you",
		"Cuby is lonely!"
	};

    #endregion

    #region delegates
    /**delegate**/
    public static event GameMode_EventHandler GameMode_Change;
    /// <summary>
    /// Listeners on the static GameMode_Change event get the new mode after ChangeGameMode has
    /// applied the touch and ad settings.
    /// </summary>
    public delegate void GameMode_EventHandler(GameMode gm);

    // InApp
    public delegate void PurchaseReturnEventHandler(string result);
    /// <summary>
    /// Receives "purchaseSuccessful" on success, or the error text on final failure or cancel. A
    /// cancel from Android passes an empty string.
    /// </summary>
    public event PurchaseReturnEventHandler purchaseReturn;
    #endregion

    #region start-up methods
    // Use this for initialization
    void Awake()
    {
        // The order matters. The XML tables and save file must load before init copies values and
        // initLv reads gift, and initRef must find extraProps before initExtraProps runs.
        initXMLData();
        initSaveData();
        initNotes();
        initTimeData();
        initRef();
        init();
        //init Tapjoy manager
        initTapJoy();

        //init StoreKit
        initStoreKit();
        // Depends on the extraProps object that initRef found by tag.
        initExtraProps();
        // Depends on gift from initXMLData and currentSaveData from initSaveData.
        initLv();
        // May create and save a missing boughtAdRemove array before any ad logic reads it.
        initAdBtn();
        registerChangeSceneListeners();
        registerComponentControllerListeners();
        registerAppStatusPanelListeners();
        registerRatingListeners();
        registerAlertListener();

        //update Component status
        ComponentController.FetchStatus();

        // Queries payment availability early. canMakePayments repeats the query before each
        // purchase.
        StoreKitController.canMakePayments();
    }

    // Use this for initialization
    void Start()
    {
        // Runs in Start, so a gift left unopened when the game last saved pops up again at launch.
        initGift();
        // Must run before anything calls setEmotion, because displayBar is assigned here.
        initHappyBar();

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Asks for a review on iPhone only. The rated callback later grants one ice cream.
            EtceteraBinding.askForReview(2, 8, "Free Ice-Cream to thank you for taking your time to rate our app!", string.Empty, "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=" + Initialization.ItunesID);
        }
        // Enables the timed checks in LateUpdate only after both Awake and Start have run.
        _isGameInited = true;
    }

    /// <summary>
    /// Keeps each milestone flag only if it was already set and emotion is still above the matching
    /// floor. For example, a saved emotion of 80 with _reachNinty true clears that flag, because 80
    /// is not above 86.
    /// </summary>
    public void initHappyBar()
    {
        if (petEmotion > _decreaseNinty && _reachNinty)
        {
            _reachNinty = true;
        }
        else
        {
            _reachNinty = false;
        }

        if (petEmotion > _decreaseEighty && _reachEighty)
        {
            _reachEighty = true;
        }
        else
        {
            _reachEighty = false;
        }

        displayBar = displayBarObj.GetComponent<DisplayBar>();
        // A zero change still runs the milestone checks, CheckHappyLv and saveAll, so a saved
        // emotion of exactly 100 with no pending gift raises a level at launch.
        setEmotion(0.0f);
    }

    public void initAdBtn()
    {
        checkAdBtn();
    }

    /// <summary>
    /// Copies saved values into the working fields. From here on the class reads the fields and
    /// writes both field and save data on each change.
    /// </summary>
    public void init()
    {
        petEmotion = currentSaveData.petEmotion;
        ownJuice = currentSaveData.ownJuice;
        ownIceCream = currentSaveData.ownIceCream;
        ownLolipop = currentSaveData.ownLolipop;
        happyLV = currentSaveData.happyLV;

        _canListen = currentSaveData.canListen;
        _canGift = currentSaveData.canGift;

        _reachEighty = currentSaveData.reachEighty;
        _reachNinty = currentSaveData.reachNinty;

        tempHappyLv = currentSaveData.tempHappyLv;

        // A save file without the boughtUnlimit array gets a one-element false array, which is
        // written to disk at once.
        if (currentSaveData.boughtUnlimit != null)
        {
            _boughtUnlimit = currentSaveData.boughtUnlimit[0];
        }
        else
        {
            UnityEngine.Debug.Log("create boughtUnlimit Array");
            currentSaveData.boughtUnlimit = new bool[1];
            currentSaveData.boughtUnlimit[0] = false;
            saveAll();
            _boughtUnlimit = currentSaveData.boughtUnlimit[0];
        }
    }

    /// <summary>
    /// Loads savedata.xml from documentDirectory, or builds defaults and writes them when the file
    /// is missing.
    /// </summary>
    public void initSaveData()
    {
        if (!File.Exists(documentDirectory() + "savedata.xml"))
        {
            currentSaveData = DefaultSaveData.ResetSaveData();
            saveAll();
        }
        else
        {
            currentSaveData = XMLSerializer.DeserializeObject<SaveData>(documentDirectory() + "savedata.xml");
        }
    }

    public void initRef()
    {
        itemManager = GetComponent<ItemManager>();
        // A GameObject tagged backgroundManager must exist in the scene, because FindWithTag
        // returns null otherwise and GetComponent on it then throws.
        backgroundManager = GameObject.FindWithTag("backgroundManager").GetComponent<BackgroundManager>();
        uiDialogManager = GetComponentInChildren<UIDialogManager>();
        popUpDialog = GetComponentInChildren<PopUpDialog>();
        extraProps = GameObject.FindWithTag("extraProps");
    }

    /// <summary>
    /// Loads every tuning table from TextAsset files under Resources/XML and deserializes it. Each
    /// file must exist, since its text is read at once.
    /// </summary>
    public void initXMLData()
    {
        TextAsset txt;

        //Item values
        UnityEngine.Debug.Log("XML item");
        txt = (TextAsset)Resources.Load("XML/itemValue");
        tempItemValue = XMLSerializer.DeserializeObjectFromText<ItemValueData>(txt.text);

        int itemCount = tempItemValue.values.Length;
        for (int i = 0; i < itemCount; i++)
        {
            // Builds the name index that the touch, ball, peekaboo and food methods look up by
            // fixed keys.
            itemValues.Add(tempItemValue.values[i].name, tempItemValue.values[i]);
        }

        //Gift values
        UnityEngine.Debug.Log("XML gift");
        // Picks the gift table for the device. Android falls through to the iPhone file.
        if (CurrentPlatformSetting.getCurrentPlatform() == Platform.IOS_Iphone)
        {
            giftPath = "XML/gift_iphone";
        }
        else if (CurrentPlatformSetting.getCurrentPlatform() == Platform.IOS_Ipad)
        {
            giftPath = "XML/gift_ipad";
        }
        else if (CurrentPlatformSetting.getCurrentPlatform() == Platform.Android)
        {
            giftPath = "XML/gift_iphone";
        }

        txt = (TextAsset)Resources.Load(giftPath);
        gift = XMLSerializer.DeserializeObjectFromText<Gift>(txt.text);

        //Clothes values
        UnityEngine.Debug.Log("XML clothes");
        txt = (TextAsset)Resources.Load("XML/clothesInfo");
        clothesInfo = XMLSerializer.DeserializeObjectFromText<ClothesInfo>(txt.text);

        //Background values
        UnityEngine.Debug.Log("XML background");
        // Picks the background table the same way as the gift table, again sharing the iPhone file
        // with Android.
        if (CurrentPlatformSetting.getCurrentPlatform() == Platform.IOS_Iphone)
        {
            backgroundPath = "XML/backgroundInfo_iphone";
        }
        else if (CurrentPlatformSetting.getCurrentPlatform() == Platform.IOS_Ipad)
        {
            backgroundPath = "XML/backgroundInfo_ipad";
        }
        else if (CurrentPlatformSetting.getCurrentPlatform() == Platform.Android)
        {
            backgroundPath = "XML/backgroundInfo_iphone";
        }
        txt = (TextAsset)Resources.Load(backgroundPath);
        backgroundInfo = XMLSerializer.DeserializeObjectFromText<BackgroundInfo>(txt.text);

        //Animation values
        UnityEngine.Debug.Log("XML animation");
        txt = (TextAsset)Resources.Load("XML/animationData");
        animationData = XMLSerializer.DeserializeObjectFromText<AnimationData>(txt.text);

        // In app purchase
        UnityEngine.Debug.Log("XML purchase");
        txt = (TextAsset)Resources.Load("XML/inAppPurchase");
        inAppPurchaseComponent = (InAppPurchaseComponent)XMLSerializer.DeserializeObjectFromText<InAppPurchaseComponent>(txt.text);

        // env animation
        UnityEngine.Debug.Log("XML envAnimation");
        txt = (TextAsset)Resources.Load("XML/envAnimation");
        envAnimationData = XMLSerializer.DeserializeObjectFromText<EnvAnimationData>(txt.text);
        int envCount = envAnimationData.envAnimationDataInfo.Length;
        for (int i = 0; i < envCount; i++)
        {
            // Indexes environment animation data by the object name it applies to.
            envAnimations.Add(envAnimationData.envAnimationDataInfo[i].envObjName, envAnimationData.envAnimationDataInfo[i]);
        }

        // number of animation type
        UnityEngine.Debug.Log("XML noOfAnimation");
        txt = (TextAsset)Resources.Load("XML/noOfAnimationType");
        noOfAnimationType = XMLSerializer.DeserializeObjectFromText<NumberOfAnimationType>(txt.text);

        UnityEngine.Debug.Log("finish all XML");
    }

    /// <summary>
    /// Applies the saved clothes index through ItemManager.
    /// </summary>
    public void initCharData()
    {
        itemManager.changeClothes(currentSaveData.currentClothes);
    }

    /// <summary>
    /// Rebuilds the saved background through BackgroundManager.
    /// </summary>
    public void initBackground()
    {
        backgroundManager.createBackground(currentSaveData.currentBackground);
    }

    /// <summary>
    /// These timestamps anchor the emotion decay and daily gift checks that LateUpdate runs.
    /// </summary>
    public void initTimeData()
    {
        startCountTime = currentSaveData.startCountTime;
        lastGetGiftTime = currentSaveData.lastGetGiftTime;
        lastLevelUpTime = currentSaveData.lastLevelUpTime;
    }

    /// <summary>
    /// Reloads the notification setting and, on iPhone, clears every pending local notification. It
    /// runs at launch and on each resume, so the reminder from checkWhenSad can only fire while the
    /// game is away.
    /// </summary>
    public void initNotes()
    {
        _canNotes= currentSaveData.canNotes;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            //cancel all notes while open the game
            EtceteraTwoBinding.cancelAllLocalNotifications();
        }
    }

    /// <summary>
    /// Every extra prop starts hidden. refreshEnvProps hides them again after a background change.
    /// </summary>
    public void initExtraProps()
    {
        exProps = extraProps.GetComponentsInChildren<ExtraProps>();
        for (int i = 0; i < exProps.Length; i++)
        {
            exProps[i].gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// levelLimited becomes true once the saved level reaches the last gift index. For example,
    /// with 5 gift entries, levels 0 to 3 are open and level 4 is limited.
    /// </summary>
    public void initLv()
    {
        if (currentSaveData.happyLV < gift.giftInfo.Length - 1)
        {
            levelLimited = false;
        }
        else
        {
            levelLimited = true;
        }
    }

    /// <summary>
    /// A gift earned but not opened before the last save is shown again.
    /// </summary>
    public void initGift()
    {
        if (_canGift == true)
        {
            popUpLevelUpGift();
        }
    }

    /// <summary>
    /// Subscribes the offer-point callbacks for both platforms and polls the point balance.
    /// endListener removes these subscriptions.
    /// </summary>
    public void initTapJoy()
    {
        TapjoyManager.tapPointsReceived += tapPointsReceived;
        TapjoyManager.receiveTapPointsFailed += receiveTapPointsFailed;

        TapjoyAndroidManager.getUpdatePointsEvent += tapPointsReceived_android;
        TapjoyAndroidManager.getUpdatePointsFailedEvent += receiveTapPointsFailed_android;

        // Polls every 10 seconds after a 5-second delay. InvokeRepeating uses the method name as a
        // string, so renaming checkTapjoyPoint stops the polling without any compile error.
        InvokeRepeating("checkTapjoyPoint", 5.0f, 10.0f);
    }
    #endregion

    #region TapJoy method
    public void showTapjoyOffers()
    {
        TapjoyController.showOffers();
        FlurryController.LogEvent("TapJoy - Enter TapJoy Downlaod Page");
    }

    /// <summary>
    /// Only sends the request. The balance comes back later through tapPointsReceived or its
    /// Android wrapper.
    /// </summary>
    void checkTapjoyPoint()
    {
        TapjoyController.getTapPoints();
    }

    /// <summary>
    /// Static so that any caller can report a completed action ID. popUpLevelUpGiftScreen uses it
    /// for level-ups.
    /// </summary>
    public static void completeTapjoyAction(string actionID)
    {
        UnityEngine.Debug.Log("completeTapjoyAction: " + actionID);
        TapjoyController.actionComplete(actionID);
    }

    /// <summary>
    /// Adapts the Android event to the shared handler so both platforms redeem points the same way.
    /// </summary>
    void tapPointsReceived_android(int count)
    {
        tapPointsReceived(count);
    }

    /// <summary>
    /// Drops the Android error text and falls into the shared failure log.
    /// </summary>
    void receiveTapPointsFailed_android(string error)
    {
        UnityEngine.Debug.Log("recieve Tapjoy android");
        receiveTapPointsFailed();
    }

    /// <summary>
    /// Only a positive balance is redeemed. A count of zero is just logged.
    /// </summary>
    void tapPointsReceived(int count)
    {
        UnityEngine.Debug.Log("tapPointsReceived: " + count);

        if (count > 0)
        {
            resovleTapjoy(count);
        }
    }

    void receiveTapPointsFailed()
    {
        UnityEngine.Debug.LogWarning("receiveTapPointsFailed");
    }

    /// <summary>
    /// Grants food for the whole balance, then asks to spend the same number of points. For
    /// example, 3 points with a ratio of 1 becomes addMeal(3).
    /// </summary>
    void resovleTapjoy(int tapjoyPoint)
    {
        addMeal(tapjoyPoint * pointToMealRatio);
        TapjoyController.spendTapPoints(tapjoyPoint);
    }

    /// <summary>
    /// Grants free food sets, shows the points popup, logs the event and saves.
    /// </summary>
    public void addMeal(int amount)
    {
        UnityEngine.Debug.Log("addMeal: " + amount);

        // Slot 4 multiplies each item's addValue by amount, so amount 3 with an addValue of 2 adds
        // 6 of that food.
        buyFood(4, amount);

        popUpDialog.displayPopUpScreen(PopUpType.TapjayGetPoint, amount);

        FlurryController.LogEvent("TapJoy - Success TapJoy Downlaod");
        saveAll();
    }
    #endregion

    #region In-App method
    /// <summary>
    /// Routes iOS and Android store events to the same three handlers, with small wrappers where
    /// the signatures differ.
    /// </summary>
    void initStoreKit()
    {
        StoreKitManager.purchaseSuccessful += purchaseSuccessful;
        StoreKitManager.purchaseFailed += purchaseFailed;
        StoreKitManager.purchaseCancelled += purchaseCancelled;

        IABAndroidManager.purchaseSucceededEvent += purchaseSuccessful_android;
        IABAndroidManager.purchaseFailedEvent += purchaseFailed_android;
        IABAndroidManager.purchaseCancelledEvent += purchaseCancelled_android;
    }

    /// <summary>
    /// The Android success event carries only a product ID, so the receipt is empty and the
    /// quantity is 1.
    /// </summary>
    void purchaseSuccessful_android(string productIdentifier)
    {
        purchaseSuccessful(productIdentifier, string.Empty, 1);
    }

    void purchaseFailed_android(string msg)
    {
        purchaseFailed(msg);
    }

    void purchaseCancelled_android()
    {
        purchaseCancelled(string.Empty);
    }

    /// <summary>
    /// Ticks of storeKitTimeOut since the current request was sent. purchaseProduct resets it to 0.
    /// </summary>
    int _storeKitTimeOutCount;
    /// <summary>
    /// Index into CurrentPlatformSetting.productIds of the product being bought. Retries and
    /// resends reuse it.
    /// </summary>
    int _currentProductIndex;

    /// <summary>
    /// Stops the timeout, then finds the product's index in CurrentPlatformSetting.productIds by
    /// exact string match. An unknown ID returns early and leaves touch input and the blocker as
    /// they were.
    /// </summary>
    void purchaseSuccessful(string productIdentifier, string receipt, int quantity)
    {
        CancelInvoke("storeKitTimeOut");
        int idx = -1;
        for (int i = 0; i < CurrentPlatformSetting.productIds.Length; i++)
        {
            if (CurrentPlatformSetting.productIds[i] == productIdentifier)
            {
                UnityEngine.Debug.Log(CurrentPlatformSetting.productIds[i]);
                idx = i;
                break;
            }
        }

        if (idx == -1)
        {
            UnityEngine.Debug.Log("Wrong product ID recieved: " + productIdentifier);
            return;
        }

        // Indexes 0 to 3 go to buyFood and 4 to buyAdRemove. The one-argument buyFood also removes
        // ads if they are not already removed, so every food purchase removes ads too.
        switch (idx)
        {
            case 0:
                buyFood(0);
                break;
            case 1:
                buyFood(1);
                break;
            case 2:
                buyFood(2);
                break;
            case 3:
                buyFood(3);
                break;
            case 4:
                buyAdRemove();
                break;
            default:
                break;
        }

        if (purchaseReturn != null)
        {
            purchaseReturn("purchaseSuccessful");
        }

        FlurryController.LogEvent("In App Purchase - Buy product " + idx);
        // Turns both touch handlers back on, hides the buy-food dialog and removes the screen
        // blocker.
        switchFingerManager(true);
        switchBlocker(false);

        UnityEngine.Debug.Log("purchaseSuccessful: " + idx);
    }

    /// <summary>
    /// Retries the same product until _retryInAppCount reaches the platform limit, then reports the
    /// error. On iPhone with a limit of 3, three resends follow the first failure. On Android the
    /// limit is 0, so the first failure is final. Timeouts also land here.
    /// </summary>
    void purchaseFailed(string error)
    {
        int maxRetryTime = 1;
        if (CurrentPlatformSetting.getCurrentPlatform() == Platform.IOS_Iphone || CurrentPlatformSetting.getCurrentPlatform() == Platform.IOS_Ipad)
        {
            maxRetryTime = iOSRetryConnectTimes;
        }
        else if (CurrentPlatformSetting.getCurrentPlatform() == Platform.Android)
        {
            maxRetryTime = androidRetryConncetTimes;
        }

        // _retryInAppCount is reset only by purchaseStart, so callers must call it before each new
        // purchase or earlier retries still count.
        if (_retryInAppCount < maxRetryTime)
        {
            _retryInAppCount += 1;
            // purchaseProduct resets the tick count and restarts the repeating timeout for each
            // retry.
            purchaseProduct(_currentProductIndex);
        }
        else
        {
            CancelInvoke("storeKitTimeOut");

            if (purchaseReturn != null)
            {
                purchaseReturn(error);
            }

            // If the purchase began in PurchaseItem mode, the game goes back to Game mode so that
            // ads and touch are restored.
            if (_isBuyingAd)
            {
                _isBuyingAd = false;
                ChangeGameMode(GameMode.Game);
            }

            // Turns touch back on, hides the buy-food dialog and shows the cannot-connect popup.
            switchFingerManager(true, true, false);
            switchBlocker(false);

            FlurryController.LogEvent("In App Purchase - Fail in App Purchase");
            UnityEngine.Debug.Log("purchaseFailed: " + error);
        }
    }

    /// <summary>
    /// A cancel is final at once, with no retry. Touch comes back but the buy-food dialog stays
    /// open.
    /// </summary>
    void purchaseCancelled(string error)
    {
        CancelInvoke("storeKitTimeOut");

        if (purchaseReturn != null)
        {
            purchaseReturn(error);
        }

        if (_isBuyingAd)
        {
            _isBuyingAd = false;
            ChangeGameMode(GameMode.Game);
        }

        switchFingerManager(true, false, true);
        switchBlocker(false);

        FlurryController.LogEvent("In App Purchase - Exit in App Purchase");
        UnityEngine.Debug.Log("purchaseFailed: " + error);
    }

    /// <summary>
    /// Each tick without a result resends the request. The tick that reaches
    /// storeKitTimeOutCountMax hands off to purchaseFailed, which may start another round from
    /// zero.
    /// </summary>
    void storeKitTimeOut()
    {
        _storeKitTimeOutCount += 1;

        if (_storeKitTimeOutCount >= storeKitTimeOutCountMax)
        {
            purchaseFailed("In-app purchase time out");
        }
        else
        {
            UnityEngine.Debug.Log("Purchase attempt " + _storeKitTimeOutCount);
            StoreKitController.purchaseProduct(CurrentPlatformSetting.productIds[_currentProductIndex], 1);
        }
    }

    /// <summary>
    /// Repeats the store query and returns StoreKitController.CanMakePayments.
    /// </summary>
    public bool canMakePayments()
    {
        StoreKitController.canMakePayments();
        return StoreKitController.CanMakePayments;
    }

    /// <summary>
    /// Resets the retry budget. Call it before each new purchase.
    /// </summary>
    public void purchaseStart()
    {
        _retryInAppCount = 0;
    }

    /// <summary>
    /// Blocks touch and the screen, remembers the product index, sends the request and starts the
    /// repeating timeout. index must be valid for productIds. If payments are unavailable, it only
    /// restores touch and shows no blocker.
    /// </summary>
    public void purchaseProduct(int index)
    {
        if (canMakePayments())
        {
            switchFingerManager(false, false, true);
            switchBlocker(true);

            _storeKitTimeOutCount = 0;
            _currentProductIndex = index;

            UnityEngine.Debug.Log(CurrentPlatformSetting.productIds[index]);

            StoreKitController.purchaseProduct(CurrentPlatformSetting.productIds[index], 1);

            // Cancelling first keeps retries from stacking a second repeating timeout on top of
            // one already running.
            CancelInvoke("storeKitTimeOut");
            InvokeRepeating("storeKitTimeOut", storeKitTimeLimit, storeKitTimeLimit);

            FlurryController.LogEvent("In App Purchase - Enter in App Purchase");

            UnityEngine.Debug.Log("Purchase attempt " + _storeKitTimeOutCount);
        }
        else
        {
            UnityEngine.Debug.LogWarning("Can Make Payment: false");
            switchFingerManager(true);
        }
    }

    /// <summary>
    /// Shorthand for turning input on or off with no failure popup and with the buy-food dialog
    /// hidden.
    /// </summary>
    public void switchFingerManager(bool isOn)
    {
        switchFingerManager(isOn, false, false);
    }

    /// <summary>
    /// When isOn is true, both touch handlers come back; the buy-food dialog is hidden unless the
    /// purchase was cancelled, and a connection popup appears on failure. When isOn is false, both
    /// handlers go off and the other flags are ignored.
    /// </summary>
    public void switchFingerManager(bool isOn, bool isFail, bool isCancel)
    {
        if (isOn)
        {
            if (!isCancel)
            {
                gamePlayButtonController.hideBuyFoodDialog();
            }

            if (isFail)
            {
                popUpDialog.displayPopUpScreen(PopUpType.CantConnect);
            }

            interactiveFingerManager.enabled = true;
            uiFingerManager.enabled = true;
        }
        else
        {
            interactiveFingerManager.enabled = false;
            uiFingerManager.enabled = false;
        }
    }

    /// <summary>
    /// Shows or hides the full-screen blocker that covers the game during a purchase.
    /// </summary>
    public void switchBlocker(bool isOn)
    {
        if (isOn)
        {
            screenBlocker.SetActiveRecursively(true);
        }
        else
        {
            screenBlocker.SetActiveRecursively(false);
        }
    }
    #endregion

    #region pet value controller
    /// <summary>
    /// Zeroes emotion and redraws the bar without saving, checking milestones or checking levels.
    /// </summary>
    public void resetEmotion()
    {
        petEmotion = 0.0f;
        displayBar.updateHappyBar(0.0f);
    }

    public float getCurrentEmotion()
    {
        return petEmotion;
    }

    /// <summary>
    /// Returns -1 for juice, ice cream and lollipop once unlimited food is bought, and their stock
    /// count otherwise. Cookie and milk have no stock and return 0.
    /// </summary>
    public int getOwnedFood(FoodType ft)
    {
        int ownedCount = 0;
        switch (ft)
        {
            case FoodType.Juice:
                if (_boughtUnlimit)
                {
                    return -1;
                }
                else
                {
                    ownedCount = ownJuice;
                }
                break;
            case FoodType.Ice_Cream:
                if (_boughtUnlimit)
                {
                    return -1;
                }
                else
                {
                    ownedCount = ownIceCream;
                }
                break;
            case FoodType.Lolipop:
                if (_boughtUnlimit)
                {
                    return -1;
                }
                else
                {
                    ownedCount = ownLolipop;
                }
                break;
        }

        return ownedCount;
    }

    /// <summary>
    /// Default form that animates the bar when emotion allows it.
    /// </summary>
    public void setEmotion(float emotionEff)
    {
        setEmotion(emotionEff, true);
    }

    /// <summary>
    /// Adds emotionEff, clamps the result to 0–100, latches the 80 and 90 milestones into save
    /// data, redraws the bar, checks for a level-up and saves. For example, at 95 plus 10 the sum
    /// is 105, clamped to 100; _reachNinty is set, the bar animates +10, and CheckHappyLv(100)
    /// raises a level if no gift is pending.
    /// </summary>
    public void setEmotion(float emotionEff, bool canDisplay)
    {
        bool canAnim;
        // Animation is decided from the emotion before the change, so a meter already full shows
        // no animation.
        if (petEmotion < 100.0f && canDisplay)
        {
            canAnim = true;
        }
        else
        {
            canAnim = false;
        }

        if (petEmotion < 0.0f)
        {
            petEmotion = 0;
        }

        petEmotion += emotionEff;

        petEmotion = Mathf.Clamp(petEmotion, 0.0f, 100.0f);

        if (petEmotion < 0.0f)
        {
            petEmotion = 0;
        }

        if ((petEmotion >= 80.0f) && !_reachEighty)
        {
            _reachEighty = true;
            currentSaveData.reachEighty = _reachEighty;
        }

        if ((petEmotion >= 90.0f) && !_reachNinty)
        {
            _reachNinty = true;
            currentSaveData.reachNinty = _reachNinty;
        }

        currentSaveData.petEmotion = petEmotion;

        if (canAnim)
        {
            displayBar.updateHappyBar(emotionEff);
        }
        else
        {
            displayBar.updateHappyBar(0.0f);
        }
        // Truncates to int, so only a full 100 counts toward a level-up.
        CheckHappyLv((int)petEmotion);
        saveAll();
    }

    /// <summary>
    /// Redraws the bar without animation, plays the gift exit and saves.
    /// </summary>
    public void levelUpClicked()
    {
        currentSaveData.petEmotion = petEmotion;
        displayBar.updateHappyBar(0.0f);
        giftAnimation.giftExit();
        saveAll();
    }

    /// <summary>
    /// At an emotion of 100 with no pending gift, raises tempHappyLv by one, capped at the last
    /// gift index, and pops up the gift. The _canGift check stops repeated raises while emotion
    /// stays at 100. For example, with 4 gift entries, a tempHappyLv of 3 becomes 4, is cut back to
    /// 3, and levelLimited is set.
    /// </summary>
    public void CheckHappyLv(int emotion)
    {
        if (emotion >= 100 && !_canGift)
        {
            tempHappyLv += 1;
            UnityEngine.Debug.Log(tempHappyLv);

            if (tempHappyLv > gift.giftInfo.Length - 1)
            {
                tempHappyLv = gift.giftInfo.Length - 1;
                levelLimited = true;
            }
            currentSaveData.tempHappyLv = tempHappyLv;
            saveAll();
            popUpLevelUpGift();
        }
    }

    /// <summary>
    /// Applies one gift entry. Body and background mark the item as owned and equip it. For the
    /// three food types, itemIndex is the amount added to stock. An unknown type does nothing.
    /// </summary>
    public void levelUnlockItem(string type, int itemIndex, int i)
    {
        switch (type)
        {
            case "body":
                // Indexes ownedClothes directly, so the saved array must already cover itemIndex.
                currentSaveData.ownedClothes[itemIndex].isOwnedClothes = true;
                itemManager.changeClothes(itemIndex);
                break;
            case "background":
                currentSaveData.ownedBackground[itemIndex].isOwnedBackground = true;
                itemManager.changeBackground(itemIndex);
                break;
            case "lollipop":
                setOwnFood(FoodType.Lolipop,itemIndex);
                break;
            case "juice":
                setOwnFood(FoodType.Juice,itemIndex);
                break;
            case "ice_cream":
                setOwnFood(FoodType.Ice_Cream, itemIndex);
                break;
        }
    }

    /// <summary>
    /// Shows the gift box and marks a gift as pending and openable, in both the fields and the save
    /// data. It then switches to PopUp mode, hides dialogs, and resets the buttons and camera.
    /// </summary>
    public void popUpLevelUpGift()
    {
        giftAnimation.giftIn();

        _canOpenGift = true;
        _canGift = true;
        currentSaveData.canGift = _canGift;

        saveAll();

        ChangeGameMode(GameMode.PopUp);

        uiDialogManager.dialogDisplay(DialogType.HideAll);
        uiDialogManager.buttonDisplay(ButtonMode.GameMode);
        gamePlayButtonController.SwitchButtonColor(ButtonType.None);
        gamePlayButtonController.changeCamMode(RotateCamMode.GameCam);
    }

    /// <summary>
    /// Always plays the open animation but grants rewards only on the first click after
    /// popUpLevelUpGift, because _canOpenGift is cleared at the end. A grant sets tempHappyLv as
    /// the level, applies each gift entry for that level, takes away 20 emotion, saves and shows
    /// the level-up screen.
    /// </summary>
    public void giftClicked()
    {
        giftAnimation.giftOpen();

        if (_canOpenGift)
        {
            happyLV = tempHappyLv;
            currentSaveData.happyLV = happyLV;
            FlurryController.LogEvent("Level Up", "Level", happyLV.ToString());
            _canGift = false;
            currentSaveData.canGift = _canGift;

            // noOfGift must not exceed the length of giftInfoValue for this level.
            int noOfGift = gift.giftInfo[tempHappyLv].noOfGift;
            for (int i = 0; i < noOfGift; i++)
            {
                string type = gift.giftInfo[tempHappyLv].giftInfoValue[i].type;
                int itemIndex = gift.giftInfo[tempHappyLv].giftInfoValue[i].index;
                levelUnlockItem(type, itemIndex, i);
            }

            // For example, 100 drops to 80. Falling below 100 lets a later refill raise another
            // level. The milestone flags stay as they are.
            petEmotion = Mathf.Clamp(petEmotion - 20, 0, 100);
            currentSaveData.petEmotion = petEmotion;
            displayBar.updateHappyBar(0.0f);

            saveAll();

            popUpLevelUpGiftScreen();
        }

        // Stays in PopUp mode so the level-up screen, or the still-open gift, keeps the game
        // paused.
        ChangeGameMode(GameMode.PopUp);
        _canOpenGift = false;
    }

    public bool getGiftClicked()
    {
        return _canOpenGift;
    }

    /// <summary>
    /// Reports the level-up action using the third entry of tapjoyPlayPerActionIDs. The popup shows
    /// only the level's first gift entry.
    /// </summary>
    public void popUpLevelUpGiftScreen()
    {
        completeTapjoyAction(CurrentPlatformSetting.tapjoyPlayPerActionIDs[2]);
        UnityEngine.Debug.Log(CurrentPlatformSetting.tapjoyPlayPerActionIDs[2]);
        string type = gift.giftInfo[tempHappyLv].giftInfoValue[0].type;
        int itemIndex = gift.giftInfo[tempHappyLv].giftInfoValue[0].index;

        popUpDialog.displayPopUpScreen(PopUpType.LevelUp, type, itemIndex);
    }

    /// <summary>
    /// Cookie and milk have no stock and apply only while emotion is strictly below their top
    /// limit. Juice, ice cream and lollipop need stock or unlimited food, apply while emotion is at
    /// or below their top limit, and use one unit unless unlimited. The size of the change comes
    /// from checkFoodEff.
    /// </summary>
    public void setFood(FoodType ft)
    {
        switch (ft)
        {
            case FoodType.Cookie:
                if (getFoodEffLimit(ft) > petEmotion)
                {
                    setEmotion(checkFoodEff(ft));
                    gamePlayButtonController.displayOwnedFood();
                }
                break;
            case FoodType.Ice_Cream:
                if (hasFood(ft))
                {
                    if (getFoodEffLimit(ft) >= petEmotion)
                    {
                        if (!_boughtUnlimit)
                        {
                            setOwnFood(FoodType.Ice_Cream, -1);
                        }
                        setEmotion(checkFoodEff(ft));
                        gamePlayButtonController.displayOwnedFood();
                    }
                }
                break;
            case FoodType.Lolipop:
                if (hasFood(ft))
                {
                    if (getFoodEffLimit(ft) >= petEmotion)
                    {
                        if (!_boughtUnlimit)
                        {
                            setOwnFood(FoodType.Lolipop, -1);
                        }
                        setEmotion(checkFoodEff(ft));
                        gamePlayButtonController.displayOwnedFood();
                    }
                }
                break;
            case FoodType.Juice:
                if (hasFood(ft))
                {
                    if (getFoodEffLimit(ft) >= petEmotion)
                    {
                        if (!_boughtUnlimit)
                        {
                            setOwnFood(FoodType.Juice, -1);
                        }
                        setEmotion(checkFoodEff(ft));
                        gamePlayButtonController.displayOwnedDrink();
                    }
                }
                break;
            case FoodType.Milk:
                if (getFoodEffLimit(ft) > petEmotion)
                {
                    setEmotion(checkFoodEff(ft));
                    gamePlayButtonController.displayOwnedDrink();
                }
                break;
        }
    }

    /// <summary>
    /// Works only above sadValue. It gives effA while emotion is below limitA, effB below limitB,
    /// and nothing at or above limitB.
    /// </summary>
    public void setTouchHead()
    {
        if (petEmotion > sadValue)
        {
            if (itemValues["touch"].limitA > petEmotion)
            {
                setEmotion(itemValues["touch"].effA);
                UnityEngine.Debug.Log(itemValues["touch"].effA);
            }
            else if (itemValues["touch"].limitB > petEmotion)
            {
                setEmotion(itemValues["touch"].effB);
            }
        }
    }

    /// <summary>
    /// Same two tiers as setTouchHead but with no sadness floor. At or above limitB nothing
    /// happens.
    /// </summary>
    public void setPlayBall()
    {
        if (itemValues["ball"].limitA > petEmotion)
        {
            setEmotion(itemValues["ball"].effA);
        }
        else if (itemValues["ball"].limitB > petEmotion)
        {
            setEmotion(itemValues["ball"].effB);
        }
    }

    /// <summary>
    /// Same tier rule as setPlayBall, using the peekaboo entry.
    /// </summary>
    public void setPeekaboo()
    {
        if (itemValues["peekaboo"].limitA > petEmotion)
        {
            setEmotion(itemValues["peekaboo"].effA);
        }
        else if (itemValues["peekaboo"].limitB > petEmotion)
        {
            setEmotion(itemValues["peekaboo"].effB);
        }
    }

    /// <summary>
    /// Chooses the effect from the first limit that emotion is still below. For example, if juice
    /// had limits 40, 70 and 100, an emotion of 50 would return effB. Cookie has only two tiers,
    /// and at or above the last limit the result is 0.
    /// </summary>
    public float checkFoodEff(FoodType ft)
    {
        switch (ft)
        {
            case FoodType.Juice:
                if (petEmotion < itemValues["juice"].limitA)
                {
                    return itemValues["juice"].effA;
                }
                else if (petEmotion < itemValues["juice"].limitB)
                {
                    return itemValues["juice"].effB;
                }
                else if (petEmotion < itemValues["juice"].limitC)
                {
                    return itemValues["juice"].effC;
                }
                break;
            case FoodType.Milk:
                if (petEmotion < itemValues["milk"].limitA)
                {
                    return itemValues["milk"].effA;
                }
                else if (petEmotion < itemValues["milk"].limitB)
                {
                    return itemValues["milk"].effB;
                }
                else if (petEmotion < itemValues["milk"].limitC)
                {
                    return itemValues["milk"].effC;
                }
                break;
            case FoodType.Cookie:
                if (petEmotion < itemValues["cookie"].limitA)
                {
                    return itemValues["cookie"].effA;
                }
                else if (petEmotion < itemValues["cookie"].limitB)
                {
                    return itemValues["cookie"].effB;
                }
                break;
            case FoodType.Ice_Cream:
                if (petEmotion < itemValues["iceCream"].limitA)
                {
                    return itemValues["iceCream"].effA;
                }
                else if (petEmotion < itemValues["iceCream"].limitB)
                {
                    return itemValues["iceCream"].effB;
                }
                else if (petEmotion < itemValues["iceCream"].limitC)
                {
                    return itemValues["iceCream"].effC;
                }
                break;
            case FoodType.Lolipop:
                if (petEmotion < itemValues["lollipop"].limitA)
                {
                    return itemValues["lollipop"].effA;
                }
                else if (petEmotion < itemValues["lollipop"].limitB)
                {
                    return itemValues["lollipop"].effB;
                }
                else if (petEmotion < itemValues["lollipop"].limitC)
                {
                    return itemValues["lollipop"].effC;
                }
                break;
        }

        return 0;
    }

    /// <summary>
    /// Returns the last tier limit of each food. setFood and canEat use it as that food's cutoff.
    /// </summary>
    public float getFoodEffLimit(FoodType ft)
    {
        switch (ft)
        {
            case FoodType.Ice_Cream:
                return itemValues["iceCream"].limitC;
            case FoodType.Cookie:
                return itemValues["cookie"].limitB;
            case FoodType.Juice:
                return itemValues["juice"].limitC;
            case FoodType.Lolipop:
                return itemValues["lollipop"].limitC;
            case FoodType.Milk:
                return itemValues["milk"].limitC;
        }
        return 0;
    }

    /// <summary>
    /// Only cookie and milk can be refused here, at or above their top limit. Stock for the other
    /// foods is checked by hasFood.
    /// </summary>
    public bool canEat(FoodType ft)
    {
        bool can = true;
        switch (ft)
        {
            case FoodType.Cookie:
                if (petEmotion >= getFoodEffLimit(ft))
                {
                    can = false;
                }
                break;
            case FoodType.Ice_Cream:
                break;
            case FoodType.Lolipop:
                break;
            case FoodType.Juice:
                break;
            case FoodType.Milk:
                if (petEmotion >= getFoodEffLimit(ft))
                {
                    can = false;
                }
                break;
        }

        return can;
    }

    /// <summary>
    /// Adds own, which may be negative, to the stock and save data, then saves. Cookie and milk
    /// only cause a save. There is no lower bound here, so setFood checks hasFood before it takes a
    /// unit away.
    /// </summary>
    public void setOwnFood(FoodType ft, int own)
    {
        switch (ft)
        {
            case FoodType.Ice_Cream:
                {
                    ownIceCream += own;
                    currentSaveData.ownIceCream = ownIceCream;
                    break;
                }
            case FoodType.Lolipop:
                {
                    ownLolipop += own;
                    currentSaveData.ownLolipop = ownLolipop;
                    break;
                }
            case FoodType.Juice:
                {
                    ownJuice += own;
                    currentSaveData.ownJuice = ownJuice;
                    break;
                }
        }
        saveAll();
    }

    /// <summary>
    /// True for juice, ice cream and lollipop when unlimited food is bought or the stock is
    /// positive. Always false for cookie and milk.
    /// </summary>
    public bool hasFood(FoodType ft)
    {
        bool has = false;
        switch (ft)
        {
            case FoodType.Juice:
                if (_boughtUnlimit)
                {
                    has = true;
                }
                else if (ownJuice > 0)
                {
                    has = true;
                }
                break;
            case FoodType.Ice_Cream:
                if (_boughtUnlimit)
                {
                    has = true;
                }
                else if (ownIceCream > 0)
                {
                    has = true;
                }
                break;
            case FoodType.Lolipop:
                if (_boughtUnlimit)
                {
                    has = true;
                }
                else if (ownLolipop > 0)
                {
                    has = true;
                }
                break;
        }
        return has;
    }

    /// <summary>
    /// True while the 80 milestone is latched and emotion is still at least _decreaseEighty.
    /// Otherwise it clears the latch and saves, so emotion must reach 80 again to unlock the
    /// action. For example, a latched emotion that falls to 70 drops the latch.
    /// </summary>
    public bool canFirstSpecial()
    {
        bool can = false;

        if (_reachEighty && petEmotion >= _decreaseEighty)
        {
            can = true;
        }
        else
        {
            _reachEighty = false;
            currentSaveData.reachEighty = _reachEighty;
            saveAll();
        }

        return can;
    }

    /// <summary>
    /// Same rule as canFirstSpecial for the 90 milestone and the _decreaseNinty floor.
    /// </summary>
    public bool canSecondSpecial()
    {
        bool can = false;

        if (_reachNinty && petEmotion >= _decreaseNinty)
        {
            can = true;
        }
        else
        {
            _reachNinty = false;
            currentSaveData.reachNinty = _reachNinty;
            saveAll();
        }

        return can;
    }
    #endregion

    #region gamemode controller
    /// <summary>
    /// Updates the debug label, applies the touch and ad settings for the mode, then raises
    /// GameMode_Change.
    /// </summary>
    public void ChangeGameMode(GameMode gm)
    {
        gameMode = gm;
        displayGameMode.text = gameMode.ToString();

        checkADMode(gm);


        if (GameMode_Change != null)
        {
            GameMode_Change(gameMode);
        }
    }

    /// <summary>
    /// Shop, purchase, feeding and special modes turn off scene touch. ItemShop, PurchaseFood and
    /// MoreGame remove the ad, and PurchaseItem marks an ad purchase as in progress. Any other
    /// mode, such as Game or PopUp, turns scene touch on and shows the ad unless ads were removed.
    /// </summary>
    public void checkADMode(GameMode gm)
    {
        switch (gm)
        {
            case GameMode.ItemShop:
                interactiveFingerManagerState(false);
                AdController.destroyAD();
                break;
            case GameMode.PurchaseFood:
                interactiveFingerManagerState(false);
                AdController.destroyAD();
                break;
            case GameMode.PurchaseItem:
                interactiveFingerManagerState(false);
                _isBuyingAd = true;
                break;
            case GameMode.DrinkMode:
                interactiveFingerManagerState(false);
                break;
            case GameMode.FoodMode:
                interactiveFingerManagerState(false);
                break;
            case GameMode.SpecialMode:
                interactiveFingerManagerState(false);
                break;
            case GameMode.MoreGame:
                AdController.destroyAD();
                break;
            default:
                interactiveFingerManagerState(true);
                ShowAD();
                break;
        }
    }

    /// <summary>
    /// Sets Game mode and notifies listeners, without the label, touch or ad updates that
    /// ChangeGameMode makes.
    /// </summary>
    public void GameModeReset()
    {
        gameMode = GameMode.Game;
        if (GameMode_Change != null)
        {
            GameMode_Change(gameMode);
        }
    }

    /// <summary>
    /// Static, so other classes can show the ad while honouring the static ad-removal flag.
    /// </summary>
    public static void ShowAD()
    {
        if (!boughtAdRemove)
        {
            AdController.showAD();
        }
    }
    #endregion

    #region utility mthods
    /// <summary>
    /// Writes the whole save object over savedata.xml. It runs after nearly every change rather
    /// than in batches.
    /// </summary>
    public void saveAll()
    {
        XMLSerializer.SerializeObject<SaveData>(currentSaveData, documentDirectory() + "savedata.xml");
    }

    /// <summary>
    /// On iPhone and Android the file goes under persistentDataPath. Elsewhere the empty prefix
    /// leaves a relative path, resolved against the working directory.
    /// </summary>
    public string documentDirectory()
    {
        string directory = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            directory = Application.persistentDataPath + "/";
        }
        else
        {
            directory = string.Empty;
        }
        return directory;
    }

    /// <summary>
    /// Schedules the reminder if allowed and saves before the session ends. quitGame also calls
    /// this directly.
    /// </summary>
    void OnApplicationQuit()
    {
        checkWhenSad();
        saveAll();

        FlurryController.onEndSession();
    }

    /// <summary>
    /// Runs on both pause and resume, each time scheduling a reminder if none is pending and
    /// saving. On resume it clears _isNoted and calls initNotes, which cancels pending
    /// notifications, so the next pause schedules a fresh one.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        checkWhenSad();
        saveAll();

        if (paused)
        {
            FlurryController.onEndSession();
        }
        else
        {
            FlurryController.onStartSession();
            _isNoted = false;
            initNotes();
        }
    }

    /// <summary>
    /// Index of the clothes currently worn, as saved.
    /// </summary>
    public int getCurrentClothes()
    {
        return currentSaveData.currentClothes;
    }

    public int getCurrentBackground()
    {
        return currentSaveData.currentBackground;
    }

    public bool getCanListen()
    {
        return _canListen;
    }

    public bool getCanNotes()
    {
        return _canNotes;
    }

    /// <summary>
    /// When itemIndex is past the saved array, the array is rebuilt to the catalogue's length: old
    /// flags are kept, new entries are unowned, and the result is saved. For example, with 3 saved
    /// entries, 5 in the catalogue and index 4, entries 0 to 2 are copied and 3 and 4 are false.
    /// itemIndex must be below the catalogue length.
    /// </summary>
    public bool checkOwnedClothes(int itemIndex)
    {
        if (itemIndex > currentSaveData.ownedClothes.Length - 1)
        {
            int originalLastIndex = currentSaveData.ownedClothes.Length - 1;

            OwnedClothes[] ownedClothes = new OwnedClothes[clothesInfo.clothesInfoValue.Length];

            for (int i = 0; i < clothesInfo.clothesInfoValue.Length; i++)
            {
                if (i <= originalLastIndex)
                {
                    bool isOwned = currentSaveData.ownedClothes[i].isOwnedClothes;
                    ownedClothes[i] = new OwnedClothes();
                    ownedClothes[i].isOwnedClothes = isOwned;
                }
                else
                {
                    ownedClothes[i] = new OwnedClothes();
                    ownedClothes[i].isOwnedClothes = false;
                }
            }

            currentSaveData.ownedClothes = ownedClothes;
            saveAll();
        }

        return currentSaveData.ownedClothes[itemIndex].isOwnedClothes;
    }

    /// <summary>
    /// Same growth rule as checkOwnedClothes, applied to backgrounds and backgroundInfo.
    /// </summary>
    public bool checkOwnedBackground(int itemIndex)
    {
        if (itemIndex > currentSaveData.ownedBackground.Length - 1)
        {
            int originalLastIndex = currentSaveData.ownedBackground.Length - 1;

            OwnedBackground[] ownedBackground = new OwnedBackground[backgroundInfo.backgroundInfoValue.Length];

            for (int i = 0; i < backgroundInfo.backgroundInfoValue.Length; i++)
            {
                if (i <= originalLastIndex)
                {
                    bool isOwned = currentSaveData.ownedBackground[i].isOwnedBackground;
                    ownedBackground[i] = new OwnedBackground();
                    ownedBackground[i].isOwnedBackground = isOwned;
                }
                else
                {
                    ownedBackground[i] = new OwnedBackground();
                    ownedBackground[i].isOwnedBackground = false;
                }
            }

            currentSaveData.ownedBackground = ownedBackground;
            saveAll();
        }

        return currentSaveData.ownedBackground[itemIndex].isOwnedBackground;
    }

    /// <summary>
    /// Only records the choice and saves. Equipping is handled by the caller.
    /// </summary>
    public void ChangeClothes(int clothesIndex)
    {
        currentSaveData.currentClothes = clothesIndex;
        saveAll();
    }

    /// <summary>
    /// Hides the active extra props before saving the new background index.
    /// </summary>
    public void ChangeBackground(int backgroundIndex)
    {
        currentSaveData.currentBackground = backgroundIndex;
        refreshEnvProps();
        saveAll();
    }

    /// <summary>
    /// Hides only the props that are currently active.
    /// </summary>
    public void refreshEnvProps()
    {
        for (int i = 0; i < exProps.Length; i++)
        {
            if (exProps[i].gameObject.active)
            {
                exProps[i].gameObject.SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// Flips the setting, stores it in save data and returns the new value.
    /// </summary>
    public bool switchOptionsListen()
    {
        _canListen = !_canListen;

        currentSaveData.canListen = _canListen;
        saveAll();

        return _canListen;
    }

    /// <summary>
    /// Flips the notification setting, logs the new state and saves. It first takes effect at the
    /// next checkWhenSad.
    /// </summary>
    public bool switchOptionNotes()
    {
        _canNotes = !_canNotes;
        string stateText = "On";
        if (_canNotes)
        {
            stateText = "On";
        }
        else
        {
            stateText = "Off";
        }
        FlurryController.LogEvent("Options - Switch " + stateText);

        currentSaveData.canNotes = _canNotes;
        saveAll();

        return _canNotes;
    }
    #endregion

    #region internet time counter methods
    /// <summary>
    /// Counts whole decreaseTime periods since startCountTime and applies decreaseEmotionByTime for
    /// each one, without animation. For example, 5000 seconds with decreaseTime 1728 gives 2
    /// periods, so emotion drops by 2. The window then restarts at now, and the 1544 leftover
    /// seconds are not carried over.
    /// </summary>
    void checkEmotionTime()
    {
        TimeSpan timeSpan = DateTime.Now - startCountTime;
        int elapsedPeriods = (int)Mathf.Floor((float)(timeSpan.TotalSeconds / decreaseTime));

        if (elapsedPeriods > 0)
        {
            // At zero emotion the periods are still used up and the clock restarts, so decay does
            // not build up while the meter is empty.
            if (petEmotion > 0)
            {
                setEmotion(decreaseEmotionByTime * elapsedPeriods, false);
            }

            startCountTime = DateTime.Now;
            currentSaveData.startCountTime = startCountTime;

            saveAll();
        }
    }

    /// <summary>
    /// Grants the daily lollipop once refreshTimer seconds have passed since the last one. It never
    /// does so while a level gift is pending or during PlayingGameMode or PopUp. The new
    /// lastGetGiftTime is saved by the save inside getGift.
    /// </summary>
    void checkCanGetGift()
    {
        if (!_canGift)
        {
            if ((DateTime.Now - lastGetGiftTime).TotalSeconds >= refreshTimer)
            {
                if (gameMode != GameMode.PlayingGameMode && gameMode != GameMode.PopUp)
                {
                    lastGetGiftTime = DateTime.Now;
                    currentSaveData.lastGetGiftTime = lastGetGiftTime;

                    getGift();
                }
            }
        }
    }

    /// <summary>
    /// Schedules one random reminder if notifications are on and none is pending. The flag is set
    /// on every platform, so other platforms also skip it until the next resume.
    /// </summary>
    void checkWhenSad()
    {
        if (!_isNoted && _canNotes)
        {
            int msgIdx = UnityEngine.Random.Range(0, noticeMsg.Length);

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                EtceteraTwoBinding.scheduleLocalNotification(noticeCountTime, noticeMsg[msgIdx], "ok");
            }

            _isNoted = true;
        }
    }

    /// <summary>
    /// Adds one lollipop, which saves, and shows the daily bonus popup.
    /// </summary>
    void getGift()
    {
        setOwnFood(FoodType.Lolipop, 1);
        popUpDialog.displayPopUpScreen(PopUpType.DailyBonus, "lollipop", 1);
    }
    #endregion

    #region buy food
    /// <summary>
    /// The purchase path. It grants the slot's contents with a free multiplier of 0 and also
    /// removes ads. buyAdRemove then switches to Game mode.
    /// </summary>
    public void buyFood(int slot)
    {
        buyFood(slot, 0);

        if (!boughtAdRemove)
        {
            buyAdRemove();
        }
    }

    /// <summary>
    /// Slots 0 to 2 add each listed food's addValue. Slot 3 turns on unlimited food. Slot 4
    /// multiplies each addValue by noOfSetForFree, so through the one-argument overload, which
    /// passes 0, it adds nothing. Each setOwnFood call saves on its own.
    /// </summary>
    public void buyFood(int slot, int noOfSetForFree)
    {
        InAppPurchaseInfo[] a = inAppPurchaseComponent.inAppPurchaseInfo;

        switch (slot)
        {
            case 0:
                {
                    for (int i = 0; i < a[0].inAppPurchaseInfoValue.Length; i++)
                    {
                        InAppPurchaseInfoValue[] b = inAppPurchaseComponent.inAppPurchaseInfo[0].inAppPurchaseInfoValue;
                        setOwnFood(b[i].foodType, b[i].addValue);
                    }
                    break;
                }

            case 1:
                {
                    for (int i = 0; i < a[1].inAppPurchaseInfoValue.Length; i++)
                    {
                        InAppPurchaseInfoValue[] b = inAppPurchaseComponent.inAppPurchaseInfo[1].inAppPurchaseInfoValue;
                        setOwnFood(b[i].foodType, b[i].addValue);
                    }
                    break;
                }

            case 2:
                {
                    for (int i = 0; i < a[2].inAppPurchaseInfoValue.Length; i++)
                    {
                        InAppPurchaseInfoValue[] b = inAppPurchaseComponent.inAppPurchaseInfo[2].inAppPurchaseInfoValue;
                        setOwnFood(b[i].foodType, b[i].addValue);
                    }
                    break;
                }
            case 3:
                {
                    _boughtUnlimit = true;
                    currentSaveData.boughtUnlimit[0] = _boughtUnlimit;
                    saveAll();
                    break;
                }
            case 4:
                {
                    for (int i = 0; i < a[4].inAppPurchaseInfoValue.Length; i++)
                    {
                        InAppPurchaseInfoValue[] b = inAppPurchaseComponent.inAppPurchaseInfo[4].inAppPurchaseInfoValue;
                        setOwnFood(b[i].foodType, b[i].addValue * noOfSetForFree);
                    }
                    break;
                }
        }
    }
    #endregion

    #region finger manager control
    /// <summary>
    /// Turns only the scene touch handler on or off. checkADMode uses it per mode.
    /// </summary>
    public void interactiveFingerManagerState(bool canTouch)
    {
        interactiveFingerManager.enabled = canTouch;
    }

    /// <summary>
    /// Turns only the UI touch handler on or off.
    /// </summary>
    public void uiFingerManagerState(bool canTouch)
    {
        uiFingerManager.enabled = canTouch;
    }
    #endregion

    #region delegate control
    void registerComponentControllerListeners()
    {
        // Listens for component status so that ad and touch state can be applied again once status
        // is known.
        ComponentController.StatusFetched += onComponentStatusFetched;
    }

    void removeComponentControlListener()
    {
        ComponentController.StatusFetched -= onComponentStatusFetched;
    }

    /// <summary>
    /// Applies the current mode's ad and touch settings again once status arrives.
    /// </summary>
    void onComponentStatusFetched(bool succeed)
    {
        if (succeed)
        {
            //check game mode
            checkADMode(gameMode);
        }
    }

    void registerAppStatusPanelListeners()
    {
        AppStatusPanelController.OnClosePanel += closePanel;
    }

    void removeAppStatusPanelListener()
    {
        AppStatusPanelController.OnClosePanel -= closePanel;
    }

    void closePanel()
    {
        UnityEngine.Debug.Log("close Panel");
        // Goes back to PopUp if a gift is still pending so that gift handling is not skipped, and
        // otherwise to Game.
        ChangeGameMode(_canGift ? GameMode.PopUp : GameMode.Game);
    }

    void registerRatingListeners()
    {
        RatingAgent.OnRated += rated;
    }

    void removeRatingListener()
    {
        RatingAgent.OnRated -= rated;
    }

    /// <summary>
    /// Grants one ice cream as the reward for rating. setOwnFood saves it.
    /// </summary>
    void rated()
    {
        FlurryController.LogEvent("Rating - get Ice-Cream");
        setOwnFood(FoodType.Ice_Cream, 1);
    }

    void registerBackToMainListeners()
    {
        MiniGameController.backMainScene += backMainScene;
    }

    void removeBackToMainListener()
    {
        MiniGameController.backMainScene -= backMainScene;
    }

    /// <summary>
    /// Drops every external subscription before leaving for another scene.
    /// </summary>
    void backMainScene()
    {
        endListener();
    }
    #endregion

    #region update

    // Update is called once per frame
    public void LateUpdate()
    {
        // The timed checks wait for Start, so displayBar exists before setEmotion can be called.
        if (_isGameInited)
        {
            checkEmotionTime();
            checkCanGetGift();
        }

        // Escape, which is the Android back key, opens a quit confirmation. Choosing Quit runs
        // quitGame through alertButtonClickedEvent.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            EtceteraAndroid.showAlert("Quit", "Come back tomorrow to get a free lollipop!", "Quit", "Cancel");
        }
    }

    /// <summary>
    /// Shows the ad-removal button only if ads have not been removed, and copies the saved flag
    /// into the static boughtAdRemove. A save without the array gets a one-element false array, and
    /// the static flag keeps its current value.
    /// </summary>
    public void checkAdBtn()
    {
        UnityEngine.Debug.Log("check ad");
        if (currentSaveData.boughtAdRemove != null)
        {
            UnityEngine.Debug.Log(currentSaveData.boughtAdRemove[0]);
            if (currentSaveData.boughtAdRemove[0])
            {
                buyAdBtn.SetActiveRecursively(false);
            }
            else
            {
                buyAdBtn.SetActiveRecursively(true);
            }
            boughtAdRemove = getAdRemove();
        }
        else
        {
            UnityEngine.Debug.Log("create boughtAdRemove Array");
            currentSaveData.boughtAdRemove = new bool[1];
            currentSaveData.boughtAdRemove[0] = false;
            saveAll();
        }
    }

    /// <summary>
    /// Reads the saved flag. checkAdBtn must first make sure the array exists.
    /// </summary>
    public bool getAdRemove()
    {
        return currentSaveData.boughtAdRemove[0];
    }

    /// <summary>
    /// Sets the static and saved flags, removes the current ad, hides the button through
    /// checkAdBtn, saves, logs the event and goes back to Game mode.
    /// </summary>
    public void buyAdRemove()
    {
        boughtAdRemove = true;
        currentSaveData.boughtAdRemove[0] = boughtAdRemove;
        AdController.destroyAD();
        _isBuyingAd = false;
        checkAdBtn();
        saveAll();
        FlurryController.LogEvent("Bought Ad remove");
        ChangeGameMode(GameMode.Game);
    }
    #endregion

    #region change scene
    void registerChangeSceneListeners()
    {
        // A scene change raised by the button controller leads to endListener.
        GamePlayButtonController.changeScene += changeScene;
    }

    void removeChangeSceneListener()
    {
        GamePlayButtonController.changeScene -= changeScene;
    }
    #endregion

    #region listener
    void registerAlertListener()
    {
        EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
    }

    void removeAlertListener()
    {
        EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
    }

    void alertButtonClickedEvent(string buttonText)
    {
        // Matches the button label passed in LateUpdate, so the two strings must stay the same.
        if (buttonText == "Quit")
        {
            StartCoroutine(quitGame());
        }
    }

    /// <summary>
    /// Runs the quit-time reminder and save, waits one frame, then ends the process.
    /// </summary>
    IEnumerator quitGame()
    {
        OnApplicationQuit();
        yield return null;
        Process.GetCurrentProcess().Kill();
    }

    void changeScene()
    {
        endListener();
    }

    /// <summary>
    /// Removes every static event subscription made at startup. Static events would otherwise keep
    /// calling into this object after it is gone. It runs on scene change and on destroy, and
    /// removing a handler that is not subscribed has no effect.
    /// </summary>
    public void endListener()
    {
        StoreKitManager.purchaseSuccessful -= purchaseSuccessful;
        StoreKitManager.purchaseFailed -= purchaseFailed;
        StoreKitManager.purchaseCancelled -= purchaseCancelled;

        IABAndroidManager.purchaseSucceededEvent -= purchaseSuccessful_android;
        IABAndroidManager.purchaseFailedEvent -= purchaseFailed_android;
        IABAndroidManager.purchaseCancelledEvent -= purchaseCancelled_android;

        TapjoyManager.tapPointsReceived -= tapPointsReceived;
        TapjoyManager.receiveTapPointsFailed -= receiveTapPointsFailed;
        TapjoyAndroidManager.getUpdatePointsEvent -= tapPointsReceived_android;
        TapjoyAndroidManager.getUpdatePointsFailedEvent -= receiveTapPointsFailed_android;

        removeChangeSceneListener();

        removeComponentControlListener();
        removeAppStatusPanelListener();
        removeRatingListener();
        removeAlertListener();
    }

    /// <summary>
    /// A second call to endListener after a scene change has no effect, since the handlers are
    /// already removed.
    /// </summary>
    void OnDestroy()
    {
        endListener();
    }
    #endregion
}
