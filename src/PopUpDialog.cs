/*
 * Fills one popup dialog for a level-up, daily bonus, connection failure or offer-wall reward,
 * shows it and puts the game into PopUp mode, and later handles its OK button. The three shorter
 * displayPopUpScreen overloads forward to the four-argument one. It stores the popup type and
 * resets the click flag, then sets the texts and icons for that type, handing level-up popups to
 * checkIcon. ClickOK reads the stored type and flag from the last display call, hides the dialog
 * and returns the game to Game mode. Start must have found the controller references before any
 * display or OK call.
 */
using UnityEngine;

/// <summary>
/// Shows level-up, daily bonus, connection error and offer-wall reward popups, then waits for OK.
/// </summary>
public class PopUpDialog : MonoBehaviour {

    public TextMesh titleText;
    public TextMesh descriptionText;
    /// <summary>
    /// Reward count text; every path except the offer-wall reward clears it to an empty string.
    /// </summary>
    public TextMesh noOfTapjoyGet;
    public GameObject displayIcon;
    /// <summary>
    /// Square frame behind the icon; only the "body" gift type turns it on.
    /// </summary>
    public GameObject squareIconBackground;
    public GameObject tapjoyGiftIcon;
    public GameObject levelUpSp;
    private UIDialogManager _uiDialogManager;
    private GameController _gameController;
    /// <summary>
    /// Kept from the last display call so ClickOK knows whether to confirm a level-up reward.
    /// </summary>
    private PopUpType popUpType;
    /// <summary>
    /// Set on the first OK press and cleared on each new display, so one popup is closed once.
    /// </summary>
    private bool _isClicked;

	// Use this for initialization
	void Start () {
        initRef();
	}

    /// <summary>
    /// Both references come from the object tagged gameController; the dialog manager is looked up
    /// among its children.
    /// </summary>
    void initRef()
    {
        GameObject gameController = GameObject.FindWithTag("gameController");
        _gameController = gameController.GetComponent<GameController>();
        _uiDialogManager = gameController.GetComponentInChildren<UIDialogManager>();
    }

    /// <summary>
    /// The "no" gift type matches no icon case, and zero counts are used when unused.
    /// </summary>
    public void displayPopUpScreen(PopUpType pt)
    {
        displayPopUpScreen(pt, "no", 0, 0);
    }

    /// <summary>
    /// Used for offer-wall rewards, with no gift type and item index 0.
    /// </summary>
    public void displayPopUpScreen(PopUpType pt, int tapjoyGet)
    {
        displayPopUpScreen(pt, "no", 0, tapjoyGet);
    }

    /// <summary>
    /// Used for level-up gifts, with a reward count of 0.
    /// </summary>
    public void displayPopUpScreen(PopUpType pt, string giftType, int itemIndex)
    {
        displayPopUpScreen(pt, giftType, itemIndex, 0);
    }

    public void displayPopUpScreen(PopUpType pt, string giftType, int itemIndex, int tapjoyGet)
    {
        // Reset so the next OK press is handled once for this popup.
        _isClicked = false;
        popUpType = pt;
        switch (pt)
        {
            case PopUpType.LevelUp:
                // LevelUp sets title, text and icon in checkIcon from the gift type.
                levelUpSp.SetActiveRecursively(true);
                displayIcon.SetActiveRecursively(true);
                tapjoyGiftIcon.SetActiveRecursively(false);
                checkIcon(giftType, itemIndex);
                break;

            // Always shows the lollipop texture; giftType, itemIndex and tapjoyGet are ignored
            // here.
            case PopUpType.DailyBonus:
                levelUpSp.SetActiveRecursively(false);
                titleText.text = TextDictionary.GetText("Main", "1_dailyBonus")+"!!";
                descriptionText.text = TextDictionary.GetText("Main", "2_you'veGot")+":";
                noOfTapjoyGet.text = string.Empty;
                tapjoyGiftIcon.SetActiveRecursively(false);
                squareIconBackground.SetActiveRecursively(false);
                displayIcon.SetActiveRecursively(true);
                displayIcon.renderer.material.mainTexture = (Texture)Resources.Load("UI/food/tpp_btn_lollipop");
                break;

            // Only the description is shown; the title, count and all three icon objects are blank
            // or hidden.
            case PopUpType.CantConnect:
                levelUpSp.SetActiveRecursively(false);
                titleText.text = string.Empty;
                descriptionText.text = TextDictionary.GetText("Main", "36_connectionFail")+"!";
                noOfTapjoyGet.text = string.Empty;
                tapjoyGiftIcon.SetActiveRecursively(false);
                squareIconBackground.SetActiveRecursively(false); 
                displayIcon.SetActiveRecursively(false);
                break;

            case PopUpType.TapjayGetPoint:
                levelUpSp.SetActiveRecursively(false);
                titleText.text = string.Empty;
                descriptionText.text = TextDictionary.GetText("Main", "2_you'veGot") + ":";
                // Shows the reward count, e.g. tapjoyGet 5 gives "x5".
                noOfTapjoyGet.text = "x" + tapjoyGet;
                squareIconBackground.SetActiveRecursively(false); 
                displayIcon.SetActiveRecursively(false);
                tapjoyGiftIcon.SetActiveRecursively(true);
                // The reward icon is always the ice cream texture, whatever the count.
                tapjoyGiftIcon.renderer.material.mainTexture = (Texture)Resources.Load("UI/food/tpp_btn_icecream");
                break;
        }
        // Showing the dialog switches to PopUp mode, which blocks play-mode object input.
        _uiDialogManager.dialogDisplay(DialogType.PopUpDialog, iTween.EaseType.easeOutBack);
        _gameController.ChangeGameMode(GameMode.PopUp);
    }
    /// <summary>
    /// Sets level-up texts and the icon path for a gift type; itemIndex indexes the clothes or
    /// background table.
    /// </summary>
    public void checkIcon(string giftType, int itemIndex)
    {
        // Stays empty for an unknown gift type, so the load at the end receives an empty path.
        string iconUrl = string.Empty;

        switch (giftType)
        {
            case "body":
                titleText.text = TextDictionary.GetText("Main", "3_levelUp")+"!!";
                descriptionText.text = TextDictionary.GetText("Main", "37_u'veUnlock")+":";
                noOfTapjoyGet.text = string.Empty;
                // itemIndex must be a valid index into the clothes table, and the same holds for
                // the background table below; e.g. index 2 needs at least 3 entries.
                iconUrl = _gameController.clothesInfo.clothesInfoValue[itemIndex].UIPath;
                squareIconBackground.SetActiveRecursively(true);
                break;

            case "background":
                titleText.text = TextDictionary.GetText("Main", "3_levelUp") + "!!";
                descriptionText.text = TextDictionary.GetText("Main", "37_u'veUnlock") + ":"; 
                noOfTapjoyGet.text = string.Empty;
                iconUrl = _gameController.backgroundInfo.backgroundInfoValue[itemIndex].UIPath;
                squareIconBackground.SetActiveRecursively(false);
                break;

            case "ice_cream":
                titleText.text = TextDictionary.GetText("Main", "3_levelUp") + "!!";
                descriptionText.text = TextDictionary.GetText("Main", "2_you'veGot") + ":"; 
                noOfTapjoyGet.text = string.Empty;
                iconUrl = "UI/food/tpp_btn_icecream";
                squareIconBackground.SetActiveRecursively(false);
                break;

            case "lollipop":
                titleText.text = TextDictionary.GetText("Main", "3_levelUp") + "!!";
                descriptionText.text = TextDictionary.GetText("Main", "2_you'veGot") + ":";
                noOfTapjoyGet.text = string.Empty;
                iconUrl = "UI/food/tpp_btn_lollipop";
                squareIconBackground.SetActiveRecursively(false);
                break;

            case "juice":
                titleText.text = TextDictionary.GetText("Main", "3_levelUp") + "!!";
                descriptionText.text = TextDictionary.GetText("Main", "2_you'veGot") + ":"; 
                noOfTapjoyGet.text = string.Empty;
                iconUrl = "UI/food/tpp_btn_juice";
                squareIconBackground.SetActiveRecursively(false);
                break;

            // Unknown types leave texts unchanged and load with an empty path.
            default:
                break;
        }
        // Runs for every gift type and replaces the icon texture set by any earlier popup.
        displayIcon.renderer.material.mainTexture = (Texture)Resources.Load(iconUrl);
    }

    /// <summary>
    /// _isClicked makes repeated taps close the popup and call levelUpClicked only once.
    /// </summary>
    public void ClickOK(PopUpBtnType pubt)
    {
        if (!_isClicked)
        {
            switch (pubt)
            {
                // Any other button type is ignored and leaves _isClicked false, so a later OK
                // still works.
                case PopUpBtnType.ClickOK:
                    Debug.Log("click ok button");
                    _uiDialogManager.dialogDisplay(DialogType.HideAll);
                    _isClicked = true;
                    if (popUpType == PopUpType.LevelUp)
                    {
                        // The level-up reward is confirmed only for LevelUp popups.
                        _gameController.levelUpClicked();
                    }
                    // Leaves PopUp mode for every popup type, not only level-ups, after the dialog
                    // is hidden.
                    _gameController.ChangeGameMode(GameMode.Game);
                    break;
            }
        }
    }
}
