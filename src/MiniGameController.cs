/*
 * Runs the mini game scene: it loads stage, item value and clothes data from XML resources, reads
 * and writes the player's save file, and routes button presses to starting, pausing, resetting or
 * leaving games. Starting a game hands the stage's round count to MiniGameAnimationController,
 * which spawns bubbles and calls addTotalGrid. Clicks reported through clickedDisplay raise
 * _clickedGrid, and gameFinish uses the two counts to show the result and then raise pet emotion
 * or award bonus gifts. gameReset and loadLevel raise static events so the animation controller
 * stops or unsubscribes. Changes to the save data are written back at once through saveAll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MiniGameController : MonoBehaviour {
	
	public MiniGameState mgState;
	
	//-----STAGE RELATED-----
	public ActionStageComponent tempActionStageComponent;
	public MiniGameAnimationController mgAnimationController;
	public MiniGamePopUp miniGamePopUp;
	
	private MiniGameBtnType _currentMGBtnType;
	
	/// <summary>
	/// Stages in the order read from the actionStage XML; indexes 0 to 2 match Stage1 to Stage3,
	/// and each stage's action grids form its rounds.
	/// </summary>
	public List<ActionStage> miniGameStage = new List<ActionStage>();//Action Grids
	
	private int _nextWaveTime = 1;
		
	//Item Values References
	public ItemValueData tempItemValue;
	
	//Options Btn detector
	private MiniGameBtnDetector optionsBtnDetector;
	
	//Char Clothes	
	public ClothesInfo clothesInfo;	
	public CharClothes _charClothes;	
	
	//User Save Data	
	public SaveData currentSaveData;	
	
	//User Pet Data
	public float petEmotion = 0;
	
	public GameObject[] screenDetectorBtn;
	public GameObject clickDisplay;
	
	//Stage And Grid
	private int _currentStage;
	/// <summary>
	/// Round index used by loadStageActiveGrid, separate from the animation controller's round
	/// counter.
	/// </summary>
	private int _currentStageGrid;
	private int _noOfCurrentStageGrid;
	/// <summary>
	/// _totalGrid counts spawned bubbles or markers and _clickedGrid counts accepted clicks; their
	/// ratio is the clear percentage in checkAddEmotion.
	/// </summary>
	private int _totalGrid;
	private int _clickedGrid;
	
	//Min CountTime
	private float minCountTime = 0.8f;
	
	//Bonus Stage
	private bool _isBonusStage;
	
	//Level Star Stuff
	public MiniGameStageButtonStarChecking[] stageBtn;
	/// <summary>
	/// True while the stage menu is shown; the countdown checks it before starting round one.
	/// </summary>
	public bool isOpenMenu = false;
	
	//Bonus GIft
	public Renderer bonusGiftIcon;

	//Button Press Color
	public Color keyUpColor 	= new Color(0.5f,0.5f,0.5f,1);
	/// <summary>
	/// disableOptionBtn applies keyDownColor together with disableBtn, and enableOptionBtn restores
	/// keyUpColor.
	/// </summary>
	public Color keyDownColor 	= new Color(0.3f,0.3f,0.3f,1);
	
	//Reset Game Controller
	public delegate void GameResetEventHandler();
	/// <summary>
	/// Raised by gameReset before anything else is reset, so listeners stop their animations and
	/// coroutines first.
	/// </summary>
	public static event GameResetEventHandler GameReseted;
	
	public delegate void BackMainSceneEventHandler();
	/// <summary>
	/// Raised by loadLevel just before the scene changes.
	/// </summary>
	public static event BackMainSceneEventHandler backMainScene;
	
	//Menu Page
	public GameObject stageMenu;
	public GameObject optionsBtn;
	
	//Bonus Gift Page
	public GameObject bonusGiftPage;

	//Setting Page
	public GameObject tutorPage;
	
	/// <summary>
	/// Item values keyed by name from the itemValue XML; playEff and canAddEmotion read the stage0,
	/// stage1 and stage2 entries.
	/// </summary>
	public Dictionary<string,ItemOwnValues> itemValues = new Dictionary<string,ItemOwnValues>();
	
	/// <summary>
	/// The order matters: initClothes needs the clothes data from initXMLData, the save from
	/// initSaveData and the CharClothes reference from initRef. gameReset at the end raises the
	/// reset event and shows the stage menu.
	/// </summary>
	public void Start(){
		initXMLData();
		initSaveData();
		
		initRef();
		init();
		initClothes();
		
		registerListeners();
		
		_currentStage = 0;
		
		gameReset();
	}
	
	private void Update(){
		
		if(Input.GetKeyUp(KeyCode.Escape)){
			// Escape, which is also the Android back key, asks for confirmation through a native
			// alert; the answer arrives in alertButtonClickedEvent.
			EtceteraAndroid.showAlert("Quit", "Are you sure you want to quit?", "Quit", "Cancel");
		}
	}
	
	//Register Listeners
	private void registerListeners () {
		EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
	}
		
	//Remove Listeners
	private void removeListeners () {
		EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
	}
	
	private void alertButtonClickedEvent(string buttonText){
		if(buttonText == "Quit"){
			StartCoroutine(quitGame());
		}
	}
	
	/// <summary>
	/// Ends the analytics session, waits one frame, then kills the process.
	/// </summary>
	private IEnumerator quitGame(){
		OnApplicationQuit();
		yield return null;
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}

	#region init
	public void initSaveData(){
		// The file name is joined to documentDirectory, which is empty off mobile, so there
		// savedata.xml is read relative to the working directory.
		currentSaveData = XMLSerializer.DeserializeObject<SaveData>(documentDirectory()+"savedata.xml");
	}
	
	public void init(){
		//Init Pet Status
		petEmotion = currentSaveData.petEmotion;
	}
	
	public void initRef(){
		optionsBtnDetector = optionsBtn.GetComponent<MiniGameBtnDetector>();
		GameObject go = GameObject.FindWithTag("mainChar");
		mgAnimationController = go.GetComponent<MiniGameAnimationController>();
		_charClothes = go.GetComponent<CharClothes>();
	}
	
	public void initXMLData(){
		
		//Init Action Stage
		TextAsset xmlText = (TextAsset) Resources.Load("XML/actionStage");
		tempActionStageComponent = XMLSerializer.DeserializeObjectFromText<ActionStageComponent>(xmlText.text);
		// Copies the stages into miniGameStage in file order.
		for(int noOfStage = tempActionStageComponent.actionStage.Length, stageIns = 0; stageIns < noOfStage; stageIns++){
			miniGameStage.Add(tempActionStageComponent.actionStage[stageIns]);
		}
		
		//Init Item Value
		xmlText = (TextAsset) Resources.Load("XML/itemValue");
		tempItemValue = XMLSerializer.DeserializeObjectFromText<ItemValueData>(xmlText.text);
		for(int noOfItemValues = tempItemValue.values.Length, valuesIns = 0; valuesIns <  noOfItemValues; valuesIns ++){
			// Dictionary.Add throws on a repeated key, so each item value name in the XML must be
			// unique.
			itemValues.Add(tempItemValue.values[valuesIns].name, tempItemValue.values[valuesIns]);
		}
		
		//Init Clothes
		xmlText = (TextAsset) Resources.Load("XML/clothesInfo");
		clothesInfo = XMLSerializer.DeserializeObjectFromText<ClothesInfo>(xmlText.text);
	}
	
	/// <summary>
	/// currentClothes indexes clothesInfoValue directly. The body mesh's first material gets the
	/// body texture, and its second material and the hair mesh both get the head texture.
	/// </summary>
	public void initClothes(){
		int clothesPos = currentSaveData.currentClothes;
		
		string charBodyTexturePath 	= clothesInfo.clothesInfoValue[clothesPos].BodyTexturePath;
		string charHairTexturePath 	= clothesInfo.clothesInfoValue[clothesPos].HeadTexturePath;
		
		_charClothes.charBodyTexture.renderer.materials[0].mainTexture 	= (Texture) Resources.Load(charBodyTexturePath);
		_charClothes.charBodyTexture.renderer.materials[1].mainTexture 	= (Texture) Resources.Load(charHairTexturePath);
		_charClothes.charHairTexture.renderer.material.mainTexture 		= (Texture) Resources.Load(charHairTexturePath);
	}
	#endregion
	#region Game Stuff control
	/// <summary>
	/// Replays the last stage with the same button type after a full reset.
	/// </summary>
	public void gameRetry(){
		gameReset();
		gameStart(_currentMGBtnType, _currentStage);
	}
	
	//Start Game
	public void gameStart(MiniGameBtnType mgbt, int stage){
		
		//Set Mini Game State
		changeMiniGameState(MiniGameState.MiniGame);
		
		//Hide Any PopUp
		miniGamePopUp.displayPopUp(MiniGamePopUpState.None);
		
		//Reset All variables
		hideStageMenu();
		
		//Fix Option Btn
		showOptionBtn();
		// The options button is shown but disabled; the animation controller enables it when the
		// countdown ends.
		disableOptionBtn();
		
		//Set variable
		_currentMGBtnType = mgbt;
		_totalGrid = 0;
		_clickedGrid = 0;

		AudioController.PlayMusic(0);
		
		_currentStage = stage;
		_noOfCurrentStageGrid = miniGameStage[_currentStage].actionGrid.Length;
		// The round count is the stage's number of action grids, and the speed value 3 becomes 1.0
		// after the animation controller divides it by 3.
		mgAnimationController.AnimationStart(_noOfCurrentStageGrid, 3, stage, mgbt);
		
		//Set for Bonus Stage
		if(mgbt == MiniGameBtnType.Bonus){
			// Bonus games have no options button at all.
			_isBonusStage = true;
			hideOptionBtn();
		}else{
			//Flurry Log
			FlurryController.LogEvent("Minigame - GameStart - Level - "+stage);
		}
	}
	
	public void loadStage(){
		_noOfCurrentStageGrid = miniGameStage[_currentStage].actionGrid.Length;
		
		_currentStageGrid = 0;
		_totalGrid = 0;
		_clickedGrid = 0;
		
		StartCoroutine("loadStageGrid");
	}
	
	public void loadStageActiveGrid(){
		// Places a clickDisplay marker on the screen detector button of each active grid slot in
		// _currentStageGrid and counts it in _totalGrid; each slot must be a valid index into
		// screenDetectorBtn.
		for(int gridIns = 0, noOfActiveGrid = miniGameStage[_currentStage].actionGrid[_currentStageGrid].activeGrid.Length; gridIns < noOfActiveGrid; gridIns++){
			
			int stagePos = miniGameStage[_currentStage].actionGrid[_currentStageGrid].activeGrid[gridIns].grid;
			GameObject detectorBtn = screenDetectorBtn[stagePos];
			
			Vector3 clickDisplayPos = detectorBtn.transform.position;
			
			GameObject cd = (GameObject) Instantiate (clickDisplay);
			cd.transform.position = new Vector3(clickDisplayPos.x,clickDisplayPos.y, clickDisplayPos.z);
			
			ClickDisplayIcon cdi = cd.GetComponent<ClickDisplayIcon>();
			
			_totalGrid += 1;
		}
	}
	
	/// <summary>
	/// Called by the animation controller once per spawned bubble.
	/// </summary>
	public void addTotalGrid(){
		_totalGrid += 1;
	}
	
	#endregion
	#region add Emotion
	/// <summary>
	/// Adds to the emotion, clamps it to 0..100 and saves; for example, 95 plus 10 stores 100.
	/// </summary>
	public void setEmotion(float addEmotion){
		petEmotion += addEmotion;
		
		petEmotion = Mathf.Clamp(petEmotion, 0, 100);
		
		currentSaveData.petEmotion = petEmotion;
		
		saveAll();
	}
	
	public float checkAddEmotion(int stage){
		float addEmotion = 0;
		
		// The float cast makes 7 of 10 give 0.7 rather than 0.
		float clearPercentage = (float)_clickedGrid/(float)_totalGrid;
		
		string stageName = "stage"+stage;
		Debug.Log(petEmotion);
		// Example: a playEff of 10 with 7 of 10 clicked gives Mathf.Round(7.0) = 7. At or above
		// the top limit, nothing is added and 0 is returned.
		if(canAddEmotion(stage)){
			addEmotion = Mathf.Round(playEff(stage) * clearPercentage);
			Debug.Log(addEmotion);
			setEmotion(addEmotion);
		}
		
		return addEmotion;
	}
	
	/// <summary>
	/// Picks the effect for the current emotion by tier: below limitA gives effA, below limitB
	/// gives effB, and for stages 1 and 2 below limitC gives effC. Stage 0 has only two tiers, and
	/// higher emotion or any other stage gives 0.
	/// </summary>
	public float playEff(int stage){
		switch(stage){
		case 0:
			if(petEmotion < itemValues["stage0"].limitA){
				return itemValues["stage0"].effA;
			}else if(petEmotion < itemValues["stage0"].limitB){
				return itemValues["stage0"].effB;
			}else{
				return 0;
			}
		case 1:
			if(petEmotion < itemValues["stage1"].limitA){
				return itemValues["stage1"].effA;
			}else if(petEmotion < itemValues["stage1"].limitB){
				return itemValues["stage1"].effB;
			}else if(petEmotion < itemValues["stage1"].limitC){
				return itemValues["stage1"].effC;
			}else{
				return 0;
			}
		case 2:
			if(petEmotion < itemValues["stage2"].limitA){
				return itemValues["stage2"].effA;
			}else if(petEmotion < itemValues["stage2"].limitB){
				return itemValues["stage2"].effB;
			}else if(petEmotion < itemValues["stage2"].limitC){
				return itemValues["stage2"].effC;
			}else{
				return 0;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// True exactly when playEff would pick a tier: below limitB for stage 0, and below limitC for
	/// stages 1 and 2.
	/// </summary>
	public bool canAddEmotion(int stage){
		bool canAdd = false;
		switch(stage){
		case 0:
			if(petEmotion < itemValues["stage0"].limitB){
				canAdd = true;
			}
			
			return canAdd;
			
		case 1:
			if(petEmotion < itemValues["stage1"].limitC){
				canAdd = true;
			}
			return canAdd;
			
		case 2:
			if(petEmotion < itemValues["stage2"].limitC){
				canAdd = true;
			}
			return canAdd;
		}
		return canAdd;
	}
	
	#endregion
	
	public void gameFinish(MiniGameBtnType mgbt){
		
		switch(mgbt){
			
		case MiniGameBtnType.Stage1:
			// Level numbers passed to the popup run from 1, while item value stages run from 0.
			miniGamePopUp.displayPopUp(MiniGamePopUpState.GameFinish, 1, _totalGrid, _clickedGrid, 0, checkAddEmotion(0));
			break;
			
		case MiniGameBtnType.Stage2:
			miniGamePopUp.displayPopUp(MiniGamePopUpState.GameFinish, 2, _totalGrid, _clickedGrid, 0, checkAddEmotion(1));
			break;	
			
		case MiniGameBtnType.Stage3:
			miniGamePopUp.displayPopUp(MiniGamePopUpState.GameFinish, 3, _totalGrid, _clickedGrid, 0, checkAddEmotion(2));
			break;
			
		case MiniGameBtnType.Bonus:
			
			int bonusBubbleGift = miniGameStage[_currentStage].bonusBubbleForGift;
			
			// Integer division already floors the result: 12 clicks with bonusBubbleForGift 5 give
			// 2 gifts.
			int getGiftNo = (int)Mathf.Floor(_clickedGrid/bonusBubbleGift);
			
			miniGamePopUp.displayBonusFinishPopUp(getGiftNo);
			
			break;
			
		}
	}
	
	/// <summary>
	/// Adds gifts to the save count matching the stage's bonusGift name; any other name adds
	/// nothing, but the save is still written.
	/// </summary>
	public void getGift(int noOfGift){
		
		string giftName = miniGameStage[_currentStage].bonusGift;
		
		switch(giftName){
		
		case "icecream":
			currentSaveData.ownIceCream += noOfGift;
			break;
			
		case "juice":
			currentSaveData.ownJuice += noOfGift;
			break;
			
		case "lollipop":
			currentSaveData.ownLolipop += noOfGift;
			break;
		}
		
		saveAll();
	}
	
	/// <summary>
	/// Raising GameReseted first stops the animation controller. gameResume then restores time
	/// scale 1, which also undoes a pause; the counters clear and the stage menu returns with the
	/// options button hidden.
	/// </summary>
	public void gameReset(){
		
		//Reset
		//Force stop all animation
		if(GameReseted != null){
			GameReseted();
		}
		
		gameResume();
		
		AudioController.StopMusic();
		
		_totalGrid = 0;
		_clickedGrid = 0;
		
		_isBonusStage = false;
		
		showStageMenu();
		
		optionsBtn.SetActiveRecursively(false);
		
		miniGamePopUp.displayPopUp(MiniGamePopUpState.None);
	}
	
	public void showOptionBtn(){
		optionsBtn.SetActiveRecursively(true);
	}
	
	public void hideOptionBtn(){
		optionsBtn.SetActiveRecursively(false);
	}
	
	public void showTutorPage(){
		changeMiniGameState(MiniGameState.MiniGameTutor);
		tutorPage.SetActiveRecursively(true);
		hideStageMenu();
		hideOptionBtn();
	}
	
	public void hideTutorPage(){
		tutorPage.SetActiveRecursively(false);
		showStageMenu();
		hideOptionBtn();
	}
	
	
	
	public void disableOptionBtn(){
		// The tint and the detector flag change together, so the button both looks and acts
		// disabled.
		optionsBtn.renderer.material.color = keyDownColor;
		optionsBtnDetector.disableBtn();
	}
	
	public void enableOptionBtn(){
		optionsBtn.renderer.material.color = keyUpColor;
		optionsBtnDetector.enableBtn();
	}
	
	//Toggle Button
	public void hideStageMenu(){
		isOpenMenu = false;
		stageMenu.SetActiveRecursively(false);
	}
	
	//Toggle Button
	public void showStageMenu(){
		
		//Set Mini Game State
		changeMiniGameState(MiniGameState.MiniGameMenu);
		
		// Each stage button's stars are refreshed every time the menu opens.
		isOpenMenu = true;
		stageMenu.SetActiveRecursively(true);
		
		for(int a = 0; a < stageBtn.Length; a++){
			stageBtn[a].checkStar();
		}
	}
	
	public void clickedDisplay(float clickedTime){
		
		// A click counts only if clickedTime reaches minCountTime: 1 for stages 1 to 3 and 0 for
		// bonus, so every bonus click counts.
		if(clickedTime >= minCountTime){
			_clickedGrid += 1;
			
			if(_isBonusStage){
				
				int bonusBubbleGift = miniGameStage[_currentStage].bonusBubbleForGift;
				
				// After every bonusBubbleForGift accepted clicks (at 5 and 10 for a value of 5),
				// the gift banner restarts from the beginning.
				if(_clickedGrid != 0 && _clickedGrid % bonusBubbleGift == 0){
					StopCoroutine("displayBonusGift");
					StartCoroutine("displayBonusGift");
				}
			}
		}
	}
	
	/// <summary>
	/// Snaps the banner to local x 3, sets the gift icon from UI/food/tpp_btn_ plus the gift name,
	/// bounces the banner to x 0 in 0.3 s, holds it for one second, then slides it back.
	/// </summary>
	public IEnumerator displayBonusGift(){
		
		AudioController.PlayOneShot(5);
		
		iTween.Stop(bonusGiftPage);
		
		iTween.MoveTo(bonusGiftPage, 
						iTween.Hash(
							"x", 3, 
							"y", 0, 
							"z", 0, 
							"time", 0, 
							"isLocal", true
						)
					);
		
		Texture giftTexture = (Texture) Resources.Load("UI/food/tpp_btn_"+miniGameStage[_currentStage].bonusGift);
		
		bonusGiftIcon.material.mainTexture = giftTexture;
					
		iTween.MoveTo(bonusGiftPage, 
						iTween.Hash(
							"x", 0, 
							"y", 0, 
							"z", 0, 
							"time", 0.3f, 
							"easeType", iTween.EaseType.easeInBounce,
							"isLocal", true
						)
					);
		
		yield return new WaitForSeconds(1);
					
		iTween.MoveTo(bonusGiftPage, 
						iTween.Hash(
							"x", 3, 
							"y", 0, 
							"z", 0, 
							"time", 0.3f, 
							"isLocal", true
						)
					);
	}
	
	public void gamePause(){
		// A scale of 0 also freezes scaled-time waits such as WaitForSeconds in running
		// coroutines.
		Time.timeScale = 0;
		AudioController.PauseMusic();
	}
	
	public void gameResume(){
		Time.timeScale = 1;
		AudioController.PlayMusic();
	}
	
	public void unlockStage(int stage){
		
		// Unlocks the next stage, clamped to the last index: with three stages, stage 0 unlocks 1,
		// while stage 2 marks stage 2 itself.
		if(stage < (currentSaveData.stageUnlock.Length )){
			Debug.Log("unlock stage");
			int stageUnlocked =	Mathf.Clamp((stage+1),0, currentSaveData.stageUnlock.Length - 1);
			currentSaveData.stageUnlock[stageUnlocked] = true;
			
			Debug.Log(currentSaveData.stageUnlock[stageUnlocked]);
			
			saveAll();
		}
		
	}
	
	public bool checkStageUnlock(int stage){
		
		bool isUnlocked = false;
		
		// A save without stage flags gets three, with only the first unlocked, and is written back
		// before the lookup.
		if(currentSaveData.stageUnlock != null){
			
			isUnlocked = currentSaveData.stageUnlock[stage];
			
		}else{
			//No stage Unlock
			currentSaveData.stageUnlock = new bool[3];
			
			for(int a = 0; a < 3; a ++){
				if(a == 0){
					currentSaveData.stageUnlock[a] = true;
				}else{
					currentSaveData.stageUnlock[a] = false;
				}
			}
			
			saveAll();
			
			isUnlocked = currentSaveData.stageUnlock[stage];
		}
		
		return isUnlocked;
	}
	
	public void miniGameBonus(){
		minCountTime = 0f;
	}
	
	#region Btn Action Method
	
	public void clickedBtn(MiniGameBtnType mgbt){
		switch(mgbt){
		
		case MiniGameBtnType.Stage1:			
			FlurryController.LogEvent("Minigame - Easy");
			minCountTime = 1f;
			gameStart(mgbt, 0);
			break;
		
		case MiniGameBtnType.Stage2:
			if(currentSaveData.stageUnlock[1]){
				FlurryController.LogEvent("Minigame - Normal");
				minCountTime = 1f;
				gameStart(mgbt, 1);
			}
			break;
		
		case MiniGameBtnType.Stage3:
			if(currentSaveData.stageUnlock[2]){
				FlurryController.LogEvent("Minigame - Hard");
				minCountTime = 1f;
				gameStart(mgbt, 2);
			}
			break;
		
		case MiniGameBtnType.Finish:
			gameReset();
			break;
		
		case MiniGameBtnType.Bonus:
			// Bonus reuses _currentStage, which is the stage last started, or 0 after Start.
			minCountTime = 0f;
			gameStart(mgbt, _currentStage);
			_isBonusStage = true;
			break;
		
		case MiniGameBtnType.BackMainScene:
			FlurryController.LogEvent("Minigame - Back Main Scene");
			// The alert listener is removed before leaving; loadLevel then raises backMainScene.
			removeListeners();
			loadLevel("MainScene");
			break;
		
		case MiniGameBtnType.Options:
			// Shows the pause popup and sets time scale to 0; gameResume or gameReset undoes it.
			miniGamePopUp.displayPopUp(MiniGamePopUpState.GamePause);
			gamePause();
			break;
		
		case MiniGameBtnType.HelpBtn:
			FlurryController.LogEvent("Minigame - Help Page");
			showTutorPage();
			break;
		
		case MiniGameBtnType.TutorClose:
			FlurryController.LogEvent("Minigame - Close Help Page");
			hideTutorPage();
			break;
		}
	}
	
	#endregion
	
	//Save XML Data
	public void saveAll(){
		XMLSerializer.SerializeObject<SaveData>(currentSaveData, documentDirectory()+"savedata.xml");
	}
	
	public string documentDirectory(){
		
		string path = string.Empty;
		
		// Mobile builds write under persistentDataPath; elsewhere the empty prefix makes the path
		// relative.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            path =  Application.persistentDataPath + "/";
        else
            path = string.Empty;
		
		return path;
	}
	
	public int getStageHighestStar(int stage){
		
		int star;
		
		// Missing star data is created as three zeros and saved, so the stage reads 0.
		if(currentSaveData.stageStar != null){
			star = currentSaveData.stageStar[stage];
		}else{
			
			star = 0;
			
			currentSaveData.stageStar = new int[3];
			currentSaveData.stageStar[stage] = star;
			
			saveAll();
		}
		
		return star;
	}
	
	/// <summary>
	/// Stores getStar only when it beats the saved best; if there is no star array, one with three
	/// entries is created first.
	/// </summary>
	public void stageRecord(int stage, int getStar){
		
		if(currentSaveData.stageStar != null){
			
			if(currentSaveData.stageStar[stage] < getStar){
				currentSaveData.stageStar[stage] = getStar;
				
				saveAll();
			}
			
		}else{
			currentSaveData.stageStar = new int[3];
			currentSaveData.stageStar[stage] = getStar;

			saveAll();
		}
		
	}
	
	// LOAD LEVEL
	private void loadLevel ( string level ) {
		// CALL BACK MAIN SCENE LISTENER FIRST
		if(backMainScene != null){
			// Listeners are told before the scene loads, and the animation controller unsubscribes
			// from both static events here.
			backMainScene();
		}
		
		LoadScene.LoadLevel( level );
	}
	
	public void changeMiniGameState(MiniGameState mgs){
		mgState = mgs;
		
		// Ads show during play and are removed in the menu and on the help page; other states
		// leave them as they are.
		switch(mgs){
			case MiniGameState.MiniGame:
				//Show AD
				GameController.ShowAD();
				break;
			case MiniGameState.MiniGameMenu:
				//Destroy AD
				AdController.destroyAD();
				break;
			case MiniGameState.MiniGameTutor:
				//Destroy AD
				AdController.destroyAD();
				break;
		}
	}
	
	void OnApplicationQuit(){
        FlurryController.onEndSession();
    }

    /// <summary>
    /// The analytics session ends when the app is paused and starts again when it resumes.
    /// </summary>
    void OnApplicationPause(bool paused){
        if (paused)
            FlurryController.onEndSession();
        else
            FlurryController.onStartSession();
    }
}
