/*
 * Central handler for the play screen's buttons: ClickButton sends each ButtonType to a food,
 * drink or special action, to SwitchMode to open and close dialogs, to a camera mode change, to a
 * scene load or to a purchase. Its state follows other systems through static events hooked in
 * Awake. GameController mode changes set _currentGameMode and the _canInteractive and _isPopUping
 * gates, and animation events set _isPlayingAnimation and _isIdlePose. An action that plays an
 * animation stores that animation's name in previousPlayAnimation and raises _needFinishAnimation.
 * When animation_End reports the same name, the mode returns to Game. The hooks are removed in
 * loadLevel or OnDestroy.
 */
using UnityEngine;

public class GamePlayButtonController : MonoBehaviour {

	/// <summary>
	/// Replaced in init by the TouchOrbit on the MainCamera-tagged object, so a value assigned in
	/// the Inspector does not last past Awake.
	/// </summary>
	public TouchOrbit _touchOrbit;
	
	private AnimationResolver _animationResolver;
	private ItemManager _itemManager;
	private GameController _gameController;
	/// <summary>
	/// Local copy of the game mode, written only by Awake, which starts it at Game, and by
	/// gameMode_Change. The gates in SwitchMode, the owned-count displays and animation_End read
	/// this copy.
	/// </summary>
	private GameMode _currentGameMode;
	private UIDialogManager _uiDialogManager;
	public RotateCamMode currentCamMode;
	/// <summary>
	/// Last idle type reported through idleType_Change. The Home button uses it to choose between
	/// the normal button set and hiding all buttons.
	/// </summary>
	private IdleType idleType;

	//food owned
	public TextMesh iceCreamOwned,lollipopOwned,juiceOwned;
	
	/// <summary>
	/// Parent whose GamePlayButton children SwitchButtonColor recolors.
	/// </summary>
	public GameObject buttonPlace;
	/// <summary>
	/// Switched on when a dialog opens, and off when an action starts or a dialog closes.
	/// </summary>
	public GameObject screenDetector;
	public GameObject tutorButton;
	/// <summary>
	/// Last button passed to SwitchMode outside PlayingGameMode. CamMode and Home clicks are
	/// dropped while it already equals them. It is cleared to None when the idle pose returns or
	/// PlayingGameMode starts.
	/// </summary>
	private ButtonType _currentBT;
	/// <summary>
	/// Set and cleared by animation_States. While true, every eat, drink and special action ignores
	/// the click entirely.
	/// </summary>
	public bool _isPlayingAnimation;
	/// <summary>
	/// True from the start of an action's animation until animation_End sees previousPlayAnimation
	/// finish; the hideIdle pose also sets it. While true, the fallback branch of SwitchMode does
	/// not force Game mode.
	/// </summary>
	private bool _needFinishAnimation;
	/// <summary>
	/// While true, ClickButton ignores every button. Only the PopUp mode sets it. Game, the dialog
	/// modes, Option, the purchase modes, ItemShop and the training modes clear it, and
	/// PlayingAnimation, PlayingGameMode, Tutor and modes without a case leave it unchanged.
	/// </summary>
	private bool _isPopUping;

	/// <summary>
	/// Gate for actions and several dialogs. gameMode_Change sets it true only for Game, DrinkMode,
	/// FoodMode and SpecialMode.
	/// </summary>
	public bool _canInteractive = true;
	/// <summary>
	/// True only after idleType_Change reports idle. The hideIdle pose clears it, which blocks
	/// actions and the food, drink and special dialogs.
	/// </summary>
	public bool _isIdlePose = true;

	/// <summary>
	/// Name of the animation whose end releases _needFinishAnimation; it is emptied once that end
	/// arrives.
	/// </summary>
	private string previousPlayAnimation;
	/// <summary>
	/// Set when goToMoreGame opens the app status panel and cleared by closePanel, so entering
	/// PopUp closes the panel only while it is open.
	/// </summary>
	private bool _openedAppStatus;
	private bool _doingSpecial;
	
	/// <summary>
	/// The selected button gets keyDownColor and every other child of buttonPlace gets keyUpColor.
	/// </summary>
	public Color keyUpColor = new Color (0.5f, 0.5f, 0.5f, 1f);
	public Color keyDownColor = new Color (0.3f, 0.3f, 0.3f, 1f);

	#region Event
	public delegate void HomeButtonInPlayMode_EventHandler();
	/// <summary>
	/// Raised when Home is pressed in PlayingGameMode, leaving the exit from that mode to its
	/// subscribers.
	/// </summary>
	public static event HomeButtonInPlayMode_EventHandler ClickHomeBtn;
	
	public delegate void NeedFinishAnimation_EventHandler(bool isNeed);
	/// <summary>
	/// Raised by changeToNeedFinishAnimationMode with the new flag. The hideIdle path sets the flag
	/// without raising this event.
	/// </summary>
	public static event NeedFinishAnimation_EventHandler NeedFinishAnimation;
	#endregion
	
	public delegate void ChangeSceneEventHandler();
	/// <summary>
	/// Raised by loadLevel before the listeners are removed and the scene is loaded.
	/// </summary>
	public static event ChangeSceneEventHandler changeScene;
	
	
	/// <summary>
	/// Listeners are registered here and removed in loadLevel, or in OnDestroy when the scene is left
	/// any other way.
	/// </summary>
	void Awake () {
		// The lookups run first so the handlers hooked next already have _gameController,
		// _uiDialogManager and _touchOrbit when an event arrives.
		init();
		registerGameModeListeners();
		registerAnimationListeners();
		registerIdleModeListeners();
		registerAnimationStatesListeners();
		registerAppStatusPanelCloseListeners();
		
		// Starts at Game whatever GameController holds; the copy changes only when a later mode
		// change arrives.
		_currentGameMode = GameMode.Game;
		
		// Only sets the field. TouchOrbit is not reset or locked here, unlike
		// changeCamMode(GameCam).
		initCamMode();
	}
	
	private void init(){
		GameObject gameControllerGO = GameObject.FindWithTag("gameController");
		_animationResolver = gameControllerGO.GetComponent<AnimationResolver>();
		_itemManager = gameControllerGO.GetComponent<ItemManager>();
		_gameController = gameControllerGO.GetComponent<GameController>();
		// Searched in children too, so the dialog manager may sit below the tagged object.
		_uiDialogManager = gameControllerGO.GetComponentInChildren<UIDialogManager>();
		_touchOrbit = GameObject.FindWithTag("MainCamera").GetComponent<TouchOrbit>();
	}
	
	public void initCamMode(){
		currentCamMode = RotateCamMode.GameCam;
	}
	
	/// <summary>
	/// Every click is dropped while a pop-up is shown. Types without a case here (Screenshot,
	/// SendToGallery, Email, SNS, Purchase, Title, None) and the empty training and SP cases do
	/// nothing.
	/// </summary>
	public void ClickButton(ButtonType bt){
		if(!_isPopUping){
			switch(bt){
			case ButtonType.Cookie:
				eatSnack(bt);
				break;
			case ButtonType.IceCream:
				eatIceCream(bt);
				break;
			case ButtonType.Lolipop:
				eatLollipop(bt);
				break;
			case ButtonType.Milk:
				drinkMilk(bt);
				break;
			case ButtonType.Juice:
				drinkAppleJuice(bt);
				break;
			case ButtonType.DrinkMode:
				SwitchMode(bt);
				break;
			case ButtonType.FoodMode:
				SwitchMode(bt);
				break;
			case ButtonType.SpecialMode:
				FlurryController.LogEvent("Button - Special Animation Page");
				SwitchMode(bt);
				break;
			case ButtonType.ItemTrainingMode:
				break;
			case ButtonType.TrainingMode:
				break;
			case ButtonType.SPMode:
				break;
			case ButtonType.Shopping:
				FlurryController.LogEvent("Button - Item Page");
				// Highlighted first. If the shop opens, showDialog clears every highlight again.
				SwitchButtonColor(bt);
				SwitchMode(bt);
				break;
			case ButtonType.CamMode:
				FlurryController.LogEvent("Button - Cam Mode");
				// A repeat tap is ignored: pressing CamMode twice in a row runs SwitchMode once,
				// until another button changes _currentBT or it is cleared to None.
				if(_currentBT != bt){
					SwitchMode(bt);
				}
				break;
			case ButtonType.Home:
				if(_currentBT != bt){
					SwitchMode(bt);
				}
				break;
			case ButtonType.ResetEmotion:
				resetEmotion();
				break;
			case ButtonType.RecorderControl:
				FlurryController.LogEvent("Button - Option Mode");
				SwitchMode(bt);
				break;
			case ButtonType.MoreGame:
				SwitchMode(bt);
				break;
			case ButtonType.Special1:
				doSpecialEighty(bt);
				break;
			case ButtonType.Special2:
				doSpecialNinty(bt);
				break;
			case ButtonType.RecorderCancel:
				SwitchMode(bt);
				break;
			case ButtonType.ScreenDetector:
				SwitchMode(bt);
				break;
			case ButtonType.HelpButton:
				FlurryController.LogEvent("Button - Help Button");
				SwitchMode(bt);
				break;
			case ButtonType.BubbleGame:
				FlurryController.LogEvent("Button - Minigame");
				// Leaves the scene through loadLevel, which also unhooks this controller's
				// listeners.
				loadLevel("minigame");
				break;
			case ButtonType.BuyRemoveAdBtn:
				FlurryController.LogEvent("Button - Buy Ad");
				buyAd();
				break;
			}
		}
	}
	
	public void SwitchButtonColor(ButtonType bt){
		// Passing None, or any type no child carries, leaves every button at keyUpColor.
		GamePlayButton[] gpbs = buttonPlace.GetComponentsInChildren<GamePlayButton>();
		foreach(GamePlayButton g in gpbs){
			if(g.buttonType == bt){
				g.gameObject.renderer.material.color = keyDownColor;
			}
			else{
				g.gameObject.renderer.material.color = keyUpColor;
			}
		}
	}
	
	public void SwitchMode(ButtonType bt){
		// Inside PlayingGameMode the last button is not recorded, so _currentBT stays None and
		// Home keeps getting through.
		if(_currentGameMode != GameMode.PlayingGameMode){
			_currentBT = bt;
		}
		// With canGift set in the save data nothing below runs, so these buttons only update
		// _currentBT.
		if(!_gameController.currentSaveData.canGift){
			switch(bt){
				case ButtonType.DrinkMode:
				// The drink, food and special buttons toggle: a press opens the dialog, and a
				// press while already in that mode closes it. Both need interaction allowed and
				// the idle pose.
				if(_canInteractive && _isIdlePose){
					if(_currentGameMode != GameMode.DrinkMode){
						showDialog(bt);		
					}
					else{
						hideDialog(bt);
					}
				}
				break;
				case ButtonType.FoodMode:
				if(_canInteractive & _isIdlePose){
					if(_currentGameMode != GameMode.FoodMode){
						showDialog(bt);
					}
					else{
						hideDialog(bt);
					}
				}
				break;
				
				case ButtonType.SpecialMode:
				if(_canInteractive & _isIdlePose){
					if(_currentGameMode != GameMode.SpecialMode){
						showDialog(bt);
					}
					else{
						hideDialog(bt);
					}
				}
				break;
				
				// The shop opens with no interaction or pose check.
				case ButtonType.Shopping:
					showDialog(bt);
					break;
				
				case ButtonType.RecorderControl:
				if(_canInteractive){
					showDialog(bt);
				}
				break;
				
				
				// RecorderCancel is the closing path for the recorder panel, since
				// hideDialog(RecorderControl) does nothing.
				case ButtonType.RecorderCancel:
					hideDialog(bt);
					break;
				
				case ButtonType.MoreGame:
				if(_canInteractive){
					showDialog(bt);
				}
				break;

				// Enters the free camera: the mode goes back to Game, rotation is turned on,
				// screenDetector is turned off and the CamMode button set is shown.
				case ButtonType.CamMode:
				if(_canInteractive){
					_gameController.ChangeGameMode(GameMode.Game);
					changeCamMode(RotateCamMode.RotateCam);
					screenDetector.SetActiveRecursively(false);
					SwitchButtonColor(bt);
					_uiDialogManager.buttonDisplay(ButtonMode.CamMode);
				}
				break;

				case ButtonType.Home:
				// In PlayingGameMode, Home is handed to ClickHomeBtn subscribers. Elsewhere it
				// restores the fixed camera and shows buttons by idle type, changing no buttons
				// for the moving type.
				if(_currentGameMode == GameMode.PlayingGameMode){ //In playing gameMode
					if(ClickHomeBtn != null){
						ClickHomeBtn.Invoke();
					}
				}else{
					changeCamMode(RotateCamMode.GameCam);
					if(idleType == IdleType.idle){
						_uiDialogManager.buttonDisplay(ButtonMode.GameMode);
					}else if(idleType == IdleType.hideIdle){
						_uiDialogManager.buttonDisplay(ButtonMode.HideAll);
					}
				}
				break;

				case ButtonType.HelpButton:
				if(_canInteractive){
					showDialog(bt);
					SwitchButtonColor(bt);
				}
				break;

				// Closes every dialog and returns to Game unconditionally, unlike the toggles,
				// which need interaction and the idle pose.
				case ButtonType.ScreenDetector:
					_uiDialogManager.dialogDisplay(DialogType.HideAll);
					_uiDialogManager.buttonDisplay(ButtonMode.GameMode);
				_gameController.ChangeGameMode(GameMode.Game);
				SwitchButtonColor(ButtonType.None);
				break;
				
				// Reached by the action buttons (Cookie through Juice, Special1, Special2), which
				// call SwitchMode after starting an animation. For example, eatIceCream sets
				// _needFinishAnimation to true first, so this branch hides dialogs but leaves the
				// mode for animation_End to reset.
				default:
					_uiDialogManager.dialogDisplay(DialogType.HideAll);
					_uiDialogManager.buttonDisplay(ButtonMode.GameMode);
				if(!_needFinishAnimation){
					_gameController.ChangeGameMode(GameMode.Game);
				}
				
				SwitchButtonColor(ButtonType.None);	
				break;
			}
		}
	}
	
	/// <summary>
	/// Opens the panel for a button and sets the matching game mode. Drink, Food and Special also
	/// enable screenDetector and highlight their own button.
	/// </summary>
	public void showDialog(ButtonType bt){
		switch(bt){
		
			case ButtonType.DrinkMode:
			_gameController.ChangeGameMode(GameMode.DrinkMode);
			_uiDialogManager.dialogDisplay(DialogType.DrinkDialog);
			screenDetector.SetActiveRecursively(true);
			// Called after ChangeGameMode because displayOwnedDrink fills in the count only while
			// _currentGameMode reads DrinkMode.
			displayOwnedDrink();
			SwitchButtonColor(bt);
		break;
		
			case ButtonType.FoodMode:
			_gameController.ChangeGameMode(GameMode.FoodMode);
			_uiDialogManager.dialogDisplay(DialogType.FoodDialog);
			screenDetector.SetActiveRecursively(true);
			displayOwnedFood();
			SwitchButtonColor(bt);
		break;
		
		case ButtonType.SpecialMode:
			_gameController.ChangeGameMode(GameMode.SpecialMode);
			_uiDialogManager.dialogDisplay(DialogType.SpecialDialog);
			screenDetector.SetActiveRecursively(true);
			SwitchButtonColor(bt);
		break;
		
		case ButtonType.Shopping:
			_uiDialogManager.buttonDisplay(ButtonMode.Shopping);
			_uiDialogManager.dialogDisplay(DialogType.ItemDialog);
			// ItemShop disables interaction in gameMode_Change. hideDialog(Shopping) or
			// hideItemDialog brings back Game.
			_gameController.ChangeGameMode(GameMode.ItemShop);
			_itemManager.ClickedItemPage();
			SwitchButtonColor(ButtonType.None);
		break;
		
		case ButtonType.RecorderControl:
			_gameController.ChangeGameMode(GameMode.Option);
			_uiDialogManager.buttonDisplay(ButtonMode.RecorderOption);
			_uiDialogManager.dialogDisplay(DialogType.RecorderController);
			screenDetector.SetActiveRecursively(true);
			SwitchButtonColor(bt);
		break;

		// SwitchMode never passes Purchase, Special1 or Special2 to this method.
		case ButtonType.Purchase:
			screenDetector.SetActiveRecursively(false);
		break;
		
		case ButtonType.Special1:
			_uiDialogManager.dialogDisplay(DialogType.HideAll);
			SwitchButtonColor(bt);
		break;
		
		case ButtonType.Special2:
			_uiDialogManager.dialogDisplay(DialogType.HideAll);
			SwitchButtonColor(bt);
		break;
				
		case ButtonType.MoreGame:
			// The dialogs are hidden after goToMoreGame has opened the panel and set the MoreGame
			// mode.
			goToMoreGame();
			_uiDialogManager.dialogDisplay(DialogType.HideAll);
		break;
		
		case ButtonType.HelpButton:
			// On a platform other than these two no tutorial page is shown, yet the detector and
			// Tutor mode still switch on.
			if(CurrentPlatformSetting.getCurrentPlatform() == Platform.IOS_Iphone){
				_uiDialogManager.dialogDisplay(DialogType.TutorPageIOS);
			}
			else if(CurrentPlatformSetting.getCurrentPlatform() == Platform.Android){
				_uiDialogManager.dialogDisplay(DialogType.TutorPageAndroid);
			}
			screenDetector.SetActiveRecursively(true);
			// Tutor mode blocks interaction until hideTutorDialog returns to Game.
			_gameController.ChangeGameMode(GameMode.Tutor);
			break;
		}
	}
	
	/// <summary>
	/// Reverses showDialog. For HelpButton it only clears highlights and dialogs and leaves the
	/// Tutor mode in place; hideTutorDialog adds the return to Game.
	/// </summary>
	public void hideDialog(ButtonType bt){
		switch(bt){
			case ButtonType.DrinkMode:
				_gameController.ChangeGameMode(GameMode.Game);
				_uiDialogManager.dialogDisplay(DialogType.HideAll);
				screenDetector.SetActiveRecursively(false);
				SwitchButtonColor(ButtonType.None);
			break;
			
			case ButtonType.FoodMode:
				_gameController.ChangeGameMode(GameMode.Game);
				_uiDialogManager.dialogDisplay(DialogType.HideAll);
				screenDetector.SetActiveRecursively(false);
				SwitchButtonColor(ButtonType.None);
			break;

			case ButtonType.SpecialMode:
				_gameController.ChangeGameMode(GameMode.Game);
				_uiDialogManager.dialogDisplay(DialogType.HideAll);
				screenDetector.SetActiveRecursively(false);
				SwitchButtonColor(ButtonType.None);
			break;

			case ButtonType.Shopping:
				_uiDialogManager.dialogDisplay(DialogType.HideAll);
				_uiDialogManager.buttonDisplay(ButtonMode.GameMode);
				_gameController.ChangeGameMode(GameMode.Game);
			break;

			case ButtonType.RecorderControl:
			break;
			
			case ButtonType.RecorderCancel:
				SwitchButtonColor(ButtonType.None);
				_gameController.ChangeGameMode(GameMode.Game);
				screenDetector.SetActiveRecursively(false);
				_uiDialogManager.dialogDisplay(DialogType.HideAll);
				_uiDialogManager.buttonDisplay(ButtonMode.GameMode);
			break;
			
			case ButtonType.HelpButton:
				SwitchButtonColor(ButtonType.None);
				_uiDialogManager.dialogDisplay(DialogType.HideAll);
			break;
		}
	}
	
	/// <summary>
	/// Needed because hideDialog(HelpButton) does not leave Tutor mode; the Game mode is what
	/// restores _canInteractive in gameMode_Change.
	/// </summary>
	public void hideTutorDialog(){ //called by script
		hideDialog(ButtonType.HelpButton);
		_gameController.ChangeGameMode(GameMode.Game);
	}
	
	/// <summary>
	/// Skipped while canGift is set, matching the gate in SwitchMode.
	/// </summary>
	public void hideItemDialog(){ //called by script
		if(!_gameController.currentSaveData.canGift){
			hideDialog(ButtonType.Shopping);
		}
	}
	
	/// <summary>
	/// Shown when a food that must be owned has run out. All buttons hide, and PurchaseFood blocks
	/// interaction and the tutor button.
	/// </summary>
	public void showPurchaseFoodDialog(){
		_uiDialogManager.dialogDisplay(DialogType.PurchaseFood);
		_uiDialogManager.buttonDisplay(ButtonMode.HideAll);
		_gameController.ChangeGameMode(GameMode.PurchaseFood);
	}
	
	/// <summary>
	/// Closes the purchase panel and returns to the game buttons and Game mode.
	/// </summary>
	public void hideBuyFoodDialog(){
		_uiDialogManager.dialogDisplay(DialogType.HideAll);
		_uiDialogManager.buttonDisplay(ButtonMode.GameMode);
		_gameController.ChangeGameMode(GameMode.Game);
	}
	
	/// <summary>
	/// Outside DrinkMode an unlocked juice count leaves the label untouched. For example, owning 3
	/// juices in DrinkMode gives the text X 3.
	/// </summary>
	public void displayOwnedDrink(){
		int ownJuice = _gameController.getOwnedFood(FoodType.Juice);
		if(ownJuice == -1 ){//item not unlocked
			juiceOwned.gameObject.SetActiveRecursively(false);
		}else if(_currentGameMode == GameMode.DrinkMode){
			juiceOwned.gameObject.SetActiveRecursively(true);
			juiceOwned.text = "X "+ownJuice;
		}
	}
	
	/// <summary>
	/// Both labels hide only when both foods are locked. For example, 2 ice creams and 0 lollipops
	/// in FoodMode give X 2 and X 0.
	/// </summary>
	public void displayOwnedFood(){
		int ownIceCream = _gameController.getOwnedFood(FoodType.Ice_Cream);
		int ownLolipop = _gameController.getOwnedFood(FoodType.Lolipop);
		if(ownIceCream == -1 && ownLolipop == -1){ //item not unlocked
			iceCreamOwned.gameObject.SetActiveRecursively(false);
			lollipopOwned.gameObject.SetActiveRecursively(false);
		}else if(_currentGameMode == GameMode.FoodMode){
			iceCreamOwned.gameObject.SetActiveRecursively(true);
			lollipopOwned.gameObject.SetActiveRecursively(true);
			iceCreamOwned.text = "X "+ownIceCream;
			lollipopOwned.text = "X "+ownLolipop;
		}
	}
	
	/// <summary>
	/// GameCam and PlayingMode both reset and lock the orbit and differ only in the tutor button.
	/// RotateCam unlocks rotation at distance 1.3, while a later return to Game outside GameCam
	/// sets 1.1.
	/// </summary>
	public void changeCamMode(RotateCamMode rcm){
		currentCamMode = rcm;
		switch(rcm){
			case RotateCamMode.GameCam:
			tutorButton.SetActiveRecursively(true);
			_touchOrbit.reset();
			_touchOrbit.disableCamRotate();
			break;
			
			case RotateCamMode.RotateCam:
			tutorButton.SetActiveRecursively(false);
			_touchOrbit.enableCamRotate();
			camDistance(1.3f);
			break;
			
			case RotateCamMode.PlayingMode:
			tutorButton.SetActiveRecursively(false);
			_touchOrbit.reset();
			_touchOrbit.disableCamRotate();
			break;
			
		}
	}
	
	public void camDistance(float distance){
		_touchOrbit.setDistance(distance);
	}
	
	/// <summary>
	/// Calls buyFood with fixed arguments, only while interaction is allowed.
	/// </summary>
	public void resetEmotion(){
		if(_canInteractive){
			_gameController.buyFood(4,2);
		}
	}
	
	private void registerGameModeListeners(){
		GameController.GameMode_Change += new GameController.GameMode_EventHandler(gameMode_Change);
	}
	private void removeGameModeListener(){
		// Removing through a new delegate works because delegates for the same method and instance
		// compare equal.
		GameController.GameMode_Change -= new GameController.GameMode_EventHandler(gameMode_Change);
	}
	
	/// <summary>
	/// Mirrors the mode and resets the gates. MoreGame, any mode without a case, and
	/// PlayingAnimation leave both flags as they were.
	/// </summary>
	private void gameMode_Change(GameMode gm){
		_currentGameMode = gm;
		switch(gm){
			case GameMode.Game:
				tutorButton.SetActiveRecursively(true);
				_canInteractive = true;
				_isPopUping = false;
				// Outside the fixed camera, going back to Game restores the distance and hides the
				// tutor button.
				if(currentCamMode != RotateCamMode.GameCam){
					camDistance(1.1f);
					screenDetector.SetActiveRecursively(false);
					tutorButton.SetActiveRecursively(false);
				}
			break;
			case GameMode.DrinkMode:
				_canInteractive = true;
				_isPopUping = false;
			break;
			
			case GameMode.FoodMode:
				_canInteractive = true;
				_isPopUping = false;
			break;
			
			case GameMode.SpecialMode:
				_canInteractive = true;
				_isPopUping = false;
			break;
			
			case GameMode.Option:
				_canInteractive = false;
				_isPopUping = false;
			break;
			
			case GameMode.PurchaseFood:
				tutorButton.SetActiveRecursively(false);
				_canInteractive = false;
				_isPopUping = false;
				screenDetector.SetActiveRecursively(false);
			break;
			
			case GameMode.PurchaseItem:
				tutorButton.SetActiveRecursively(false);
				_canInteractive = false;
				_isPopUping = false;
				screenDetector.SetActiveRecursively(false);
			break;

			case GameMode.ItemShop:
				tutorButton.SetActiveRecursively(false);
				_canInteractive = false;
				_isPopUping = false;
			break;
			
			case GameMode.ItemTraining:
				_canInteractive = false;
				_isPopUping = false;
			break;
			
			case GameMode.Training:
				_canInteractive = false;
				_isPopUping = false;
			break;
			// The only place _isPopUping turns on. It also closes the app status panel if
			// goToMoreGame opened it.
			case GameMode.PopUp:
				_isPopUping = true;
				_uiDialogManager.buttonDisplay(ButtonMode.PopUpMode);
				if(_openedAppStatus){
					AppStatusPanelController.ClosePanel();
				}
				SwitchButtonColor(ButtonType.None);
			break;
			case GameMode.PlayingAnimation:
			break;
			case GameMode.PlayingGameMode:
				// Cleared so the next Home press differs from _currentBT and reaches ClickHomeBtn.
				_currentBT = ButtonType.None;
				tutorButton.SetActiveRecursively(false);
				_canInteractive = false;
			break;
			
			case GameMode.Tutor:
				_canInteractive = false;
			break;
		}
	}

	private void registerAnimationListeners(){
		AnimationController.Animation_End += new AnimationController.AnimationLoop_EventHandler(animation_End);
	}
	private void removeAnimationListeners(){
		AnimationController.Animation_End -= new AnimationController.AnimationLoop_EventHandler(animation_End);
	}
	/// <summary>
	/// Only the end of the awaited animation counts. For example, after eatIceCream the end of
	/// ice_cream clears the flag and the name and returns to Game unless the tutorial is showing.
	/// Ends of other animations are ignored.
	/// </summary>
	private void animation_End(string animationName){
		if(_needFinishAnimation){
			if(previousPlayAnimation == animationName){
				changeToNeedFinishAnimationMode(false);
				previousPlayAnimation = string.Empty;
				if(_currentGameMode != GameMode.Tutor){
					_gameController.ChangeGameMode(GameMode.Game);	
				}
			}
		}
	}
	
	private void registerIdleModeListeners(){
		AnimationResolver.IdleType_Change += new AnimationResolver.IdleType_EventHandler(idleType_Change);
	}
	private void removeIdleModeListeners(){
		AnimationResolver.IdleType_Change -= new AnimationResolver.IdleType_EventHandler(idleType_Change);
	}
	/// <summary>
	/// The hideIdle pose sets _needFinishAnimation directly, without raising NeedFinishAnimation,
	/// and the moving type changes nothing.
	/// </summary>
	private void idleType_Change(IdleType it){
		switch(it){
			case IdleType.idle:
				_currentBT = ButtonType.None;
				_isIdlePose = true;
				idleType = it;
			break;
			
			case IdleType.hideIdle:
				_isIdlePose = false;
				_needFinishAnimation = true;
				idleType = it;
			break;
			case IdleType.moving:
				//Nothing
			break;
		}
	}
	
	private void registerAnimationStatesListeners(){
		AnimationController.Animation_States += new AnimationController.AnimationState_EventHandler(animation_States);
	}
	
	private void removeAnimationStatesListener(){
		AnimationController.Animation_States -= new AnimationController.AnimationState_EventHandler(animation_States);
	}
	
	/// <summary>
	/// Other animation states leave _isPlayingAnimation as it was.
	/// </summary>
	private void animation_States(AnimationStates aniStates){
		switch(aniStates){
			case AnimationStates.AnimationPlaying:
				_isPlayingAnimation = true;
			break;
			case AnimationStates.AnimationEnd:
				_isPlayingAnimation	= false;
			break;
		}
	}
	
	/// <summary>
	/// Closing the panel clears _openedAppStatus, so a later pop-up does not close it again.
	/// </summary>
	private void registerAppStatusPanelCloseListeners(){
		AppStatusPanelController.OnClosePanel += new AppStatusPanelController.PanelEvent(closePanel);
	}
	private void removeAppStatusPanelCloseListener(){
		AppStatusPanelController.OnClosePanel -= new AppStatusPanelController.PanelEvent(closePanel);
	}
	private void closePanel(){
		_openedAppStatus = false;
	}
	
	public void idle(){ 
		_animationResolver.Idle();
	}
	
	/// <summary>
	/// Each food, drink and special action highlights its button even when later blocked, checks
	/// the gates, starts the animation, raises _needFinishAnimation, stores the awaited name and
	/// calls SwitchMode last. Raising the flag before SwitchMode keeps its fallback from forcing
	/// Game mode mid-animation.
	/// </summary>
	public void eatIceCream(ButtonType bt){
		if(!_isPlayingAnimation){
			SwitchButtonColor(bt);
			FlurryController.LogEvent("Button - Clicked Eat Ice-Cream");
			if(_canInteractive && _isIdlePose){
				if(_gameController.hasFood(FoodType.Ice_Cream)){
					screenDetector.SetActiveRecursively(false);
					_animationResolver.EatIceCream();
					Debug.Log("play iceCream animation");
					changeToNeedFinishAnimationMode(true);
					previousPlayAnimation = "ice_cream";
					SwitchMode(bt);
				}else{
					showPurchaseFoodDialog();
				}
			}			
		}
	}
	
	public void eatSnack(ButtonType bt){
		if(!_isPlayingAnimation){
			SwitchButtonColor(bt);
			FlurryController.LogEvent("Button - Clicked Eat Cookie");
			if(_canInteractive && _isIdlePose){
				screenDetector.SetActiveRecursively(false);
				// Cookies need no owned count. For example, with emotion 5 and a cookie limit of 8
				// the awaited name is snack, and at 8 or more it is the current thinking
				// animation.
				_animationResolver.EatSnack();
				changeToNeedFinishAnimationMode(true);
				// At or above the food's effect limit a thinking animation plays instead, so that
				// animation's name is awaited.
				if(_gameController.getCurrentEmotion() < _gameController.getFoodEffLimit(FoodType.Cookie)){
					//Normal Animation
					previousPlayAnimation = "snack";
				}else{
					//Glow thinking animation
					previousPlayAnimation = _animationResolver.getCurrentThinking();
				}
				SwitchMode(bt);
			}
		}
	}
	
	public void eatLollipop(ButtonType bt){
		if(!_isPlayingAnimation){
			SwitchButtonColor(bt);
			FlurryController.LogEvent("Button - Clicked Eat Lollipop");
			if(_canInteractive && _isIdlePose){
				if(_gameController.hasFood(FoodType.Lolipop)){
					screenDetector.SetActiveRecursively(false);
					_animationResolver.EatLollipop();
					changeToNeedFinishAnimationMode(true);
					previousPlayAnimation = "lollipop";
					SwitchMode(bt);
				}else{
					showPurchaseFoodDialog();
				}
			}	
		}
	}
	
	public void drinkMilk(ButtonType bt){
		if(!_isPlayingAnimation){
			SwitchButtonColor(bt);
			FlurryController.LogEvent("Button - Clicked Drink Milk");
			if(_canInteractive && _isIdlePose){
				screenDetector.SetActiveRecursively(false);
				_animationResolver.DrinkMilk();
				// Milk also needs no owned count and picks the awaited name by the same
				// emotion-limit test as the cookie.
				changeToNeedFinishAnimationMode(true);
				//need animation end to reset idle and mode
				if(_gameController.getCurrentEmotion() < _gameController.getFoodEffLimit(FoodType.Milk)){
					//Normal Animation
					previousPlayAnimation = "milk";
				}else{
					//Glow thinking animation
					previousPlayAnimation = _animationResolver.getCurrentThinking();
				}
				SwitchMode(bt);
			}
		}
	}
	
	public void drinkAppleJuice(ButtonType bt){

		if(!_isPlayingAnimation){
			SwitchButtonColor(bt);
			FlurryController.LogEvent("Button - Clicked Drink AppleJuice");

			if(_canInteractive && _isIdlePose){
				if(_gameController.hasFood(FoodType.Juice)){
					screenDetector.SetActiveRecursively(false);
					_animationResolver.DrinkAppleJuice();
					changeToNeedFinishAnimationMode(true);
					previousPlayAnimation = "applejuice";
					SwitchMode(bt);
				}else{
					showPurchaseFoodDialog();
				}
			}	
		}
	}
	
	public void doSpecialEighty(ButtonType bt){
		if(!_isPlayingAnimation){
			SwitchButtonColor(bt);
			if(_canInteractive && _isIdlePose){
				screenDetector.SetActiveRecursively(false);
				FlurryController.LogEvent("Button - Clicked Special 1");
				_animationResolver.doSpecialEighty();
				_doingSpecial = true;
				// The awaited name is taken from the resolver right after the animation starts.
				previousPlayAnimation = _animationResolver.getEightyDoingAnimation();
				// setEmotion runs only when canFirstSpecial allows it; the animation plays either
				// way.
				if(_gameController.canFirstSpecial()){
					_gameController.setEmotion(-2);
				}
				changeToNeedFinishAnimationMode(true);
				SwitchMode(bt);
			}
		}
	}
	
	/// <summary>
	/// Same flow as doSpecialEighty, with the emotion change gated by canSecondSpecial.
	/// </summary>
	public void doSpecialNinty(ButtonType bt){
		if(!_isPlayingAnimation){
			SwitchButtonColor(bt);
			if(_canInteractive && _isIdlePose){
				screenDetector.SetActiveRecursively(false);
				FlurryController.LogEvent("Button - Clicked Special 2");

				_animationResolver.doSpecialNinty();
				_doingSpecial = true;
				previousPlayAnimation = _animationResolver.getNintyDoingAnimation();
				if(_gameController.canSecondSpecial()){
					_gameController.setEmotion(-2);
				}
				changeToNeedFinishAnimationMode(true);
				SwitchMode(bt);
			}
		}
	}
	
	/// <summary>
	/// Single point that sets the flag and tells NeedFinishAnimation subscribers; the null check
	/// skips the call when none are hooked.
	/// </summary>
	public void changeToNeedFinishAnimationMode(bool isNeed){
		_needFinishAnimation = isNeed;
		if(NeedFinishAnimation != null){
			NeedFinishAnimation.Invoke(isNeed);
		}
	}
	
	public RotateCamMode getCurrentCamMode(){
		return currentCamMode;
	}
	
	/// <summary>
	/// Runs only while interaction is allowed. Marking _openedAppStatus lets a later PopUp close
	/// the panel.
	/// </summary>
	public void goToMoreGame(){
		if(_canInteractive){
			AppStatusPanelController.Init();
			FlurryController.LogEvent("Button - More Game");
			_openedAppStatus = true;
			_gameController.ChangeGameMode(GameMode.MoreGame);
		}
	}
	
	/// <summary>
	/// Has no interaction check. The PurchaseItem mode is set before purchaseProduct and
	/// purchaseStart are called.
	/// </summary>
	public void buyAd(){
		_gameController.ChangeGameMode(GameMode.PurchaseItem);
		_gameController.purchaseProduct(4);
		_gameController.purchaseStart();
	}
	
	/// <summary>
	/// Order matters: subscribers hear of the change, then the static event hooks are removed so
	/// this controller is not called after the scene is replaced, then the level loads.
	/// </summary>
	private void loadLevel(string level){
		if(changeScene != null) {
			changeScene();
		}
		endListener();
		LoadScene.LoadLevel(level);
	}
	
	private void endListener(){
		removeGameModeListener();
		removeAnimationListeners();
		removeIdleModeListeners();
		removeAnimationStatesListener();
		removeAppStatusPanelCloseListener();
	}
	
	/// <summary>
	/// Also runs after loadLevel; removing a handler that is no longer attached is a no-op in C#,
	/// so the second removal is harmless.
	/// </summary>
	void OnDestroy(){
		endListener();
	}
}
