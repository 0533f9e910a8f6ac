/*
 * Drives the mini game's pop-up dialog through pause, game-finish, bonus-intro, bonus-finish and
 * hidden states. Each displayPopUp call hides the controller's option button, stores the state and
 * activates the one pop-up box whose index matches it. On game finish it scores the run as zero to
 * three stars and records them with MiniGameController; a full clear also unlocks the stage and
 * enables the bonus. _currentStage and currentGiftIcon carry over between states, so the finish
 * pop-up must come before the bonus intro, and the intro before the bonus finish.
 */
using UnityEngine;

public class MiniGamePopUp : MonoBehaviour {
	
	public TextMesh titleText;

	public GameObject[] miniGamePopUpBox;		//one box correspond for one stage
	
	MiniGamePopUpState _mgpuState;

	public MiniGameController _mgController;
	
	//OK Button below bonus, game finish result/short cut to bonus point
	public GameObject okBtn;
	
	public TextMesh addHappiness;
	
	public TextMesh noOfUserGot;
	
	public TextMesh noOfBubbleToLollipop;
	
	public TextMesh resultOfGameStage;
	
	public GameObject[] star;
	
	public Texture emptyStar;
	
	public Texture fillStar;
	
	public GameObject popUpDialog;
	
	/// <summary>
	/// Set on a full clear or a bonus finish; while true, OK advances the bonus flow instead of
	/// resetting the game.
	/// </summary>
	bool _canBonus = false;
	
	/// <summary>
	/// Zero-based; set to stage minus one when a game finishes and used to index miniGameStage and
	/// the Tapjoy IDs.
	/// </summary>
	int _currentStage=0;
	
	public TextMesh noOfBubbleNeedForGift;
	
	public Renderer giftIntroIcon;
	
	public Renderer giftIcon;
	
	Texture currentGiftIcon;
	
	/// <summary>
	/// Gift count shown on the bonus-finish pop-up and handed to getGift when OK is pressed there.
	/// </summary>
	int getNumOfGift=0;
	
	public GameObject happinessIcon;
	
	public FingerManager gameViewFingerManager;
	
	// Use this for initialization
	public void Start () {
		initRef();
	}
	
	public void initRef(){
		_mgController = GameObject.FindWithTag("gameController").GetComponent<MiniGameController>();
	}
	
	/// <summary>
	/// The shorter overloads pass zeros for the values a state does not use.
	/// </summary>
	public void displayPopUp(MiniGamePopUpState mgpus){
		displayPopUp(mgpus, 0, 0, 0);
	}
	
	public void displayBonusFinishPopUp(int numOfBonusGift){
		displayPopUp(MiniGamePopUpState.BonusFinish, 0, 0, 0, numOfBonusGift, 0);
	}
	
	public void displayPopUp(MiniGamePopUpState mgpus, int stage, int totalGrid, int clickedGrid){
		displayPopUp(mgpus, stage, totalGrid, clickedGrid, 0, 0);
	}
	
	public void displayPopUp(MiniGamePopUpState mgpus, int stage, int totalGrid, int clickedGrid, int numOfBonusGift, float addHappy){
		_mgController.hideOptionBtn();
		changeCurrentPopUpStage(mgpus);
		
		string levelString = string.Empty;
		switch(mgpus){
			case MiniGamePopUpState.BonusFinish:
				
				showPopUpDialog();
				
				_canBonus = true;
				
				okBtn.SetActiveRecursively(true);
				
				giftIcon.material.mainTexture = currentGiftIcon;
			
				displayCurrentStage();
				
				getNumOfGift = numOfBonusGift;
				
				titleText.text = TextDictionary.GetText("Main", "28_bonus");
				
				noOfUserGot.text = "x"+numOfBonusGift;
				break;
			
			case MiniGamePopUpState.BonusIntro:
			
				showPopUpDialog();
				
				okBtn.SetActiveRecursively(true);
				noOfBubbleNeedForGift.text = "x"+_mgController.miniGameStage[_currentStage].bonusBubbleForGift;
				
				// The gift icon is loaded here and kept for the bonus-finish pop-up, which shows
				// it without loading again.
				currentGiftIcon = (Texture)Resources.Load("UI/food/"+"tpp_btn_"+_mgController.miniGameStage[_currentStage].bonusGift);
				
				giftIntroIcon.material.mainTexture = currentGiftIcon;
				
				displayCurrentStage();
				
				titleText.text = TextDictionary.GetText( "Main", "28_bonus");
				break;
			
			case MiniGamePopUpState.GameFinish:
			
				showPopUpDialog();
				
				okBtn.SetActiveRecursively(true);
				
				displayCurrentStage();
				
				// A stage outside 1 to 3 leaves the title empty.
				if(stage == 1){
					levelString = TextDictionary.GetText("Main", "18_easy");	//1 = easy
					
				} else if(stage == 2){
					levelString = TextDictionary.GetText("Main", "19_normal");	//2 = normal
				} else if(stage == 3){
					levelString = TextDictionary.GetText("Main", "20_hard");	//3 = hard
				}
				
				titleText.text = levelString;
				
				// For example, addHappy 2.5 shows "+2.5%" with the icon; zero or less clears the
				// text and hides the icon.
				if(addHappy > 0){
					addHappiness.text = "+"+addHappy.ToString()+"%";
					
					happinessIcon.SetActiveRecursively(true);
				} else {
					addHappiness.text = string.Empty;
					
					happinessIcon.SetActiveRecursively(false);
				}
				
				gamePlayStarCounting(totalGrid, clickedGrid, stage);
				
				break;
				
			case MiniGamePopUpState.GamePause:
			
				showPopUpDialog();
					
				// Touch input to the game view stays off while paused; Back, Resume and Retry each
				// turn it back on.
				gameViewFingerManager.enabled = false;
				
				okBtn.SetActiveRecursively(false);
				
				displayCurrentStage();
				
				titleText.text = TextDictionary.GetText( "Main", "24_pause");	//pause
				break;
				
			case MiniGamePopUpState.None:
				hidePopUpDialog();
				displayCurrentStage();
				break;
		}
	}
	
	public void displayCurrentStage(){
		// Expects at least four boxes; the box whose index equals the state's integer value is
		// shown and the others hidden.
		for(int i=0; i<4; i++){
				
			if( i == (int)_mgpuState){
				miniGamePopUpBox[i].SetActiveRecursively(true);
			} else {
				miniGamePopUpBox[i].SetActiveRecursively(false);
			}
		}
	}
	
	public void gamePlayStarCounting(int totalGrid, int clickedGrid, int stage){
		_currentStage = stage-1;
		
		resultOfGameStage.text = clickedGrid+" / "+totalGrid;
		
		// Floored percentage: 7 of 10 gives 70 and two stars, 199 of 200 gives 99 and still two,
		// and 1 of 200 gives 0 and no star.
		int totalPercentage = Mathf.FloorToInt(((float)clickedGrid/(float)totalGrid)*100);
		
		if(totalPercentage == 100){
			for(int j=0; j<star.Length; j++){
				star[j].renderer.material.mainTexture = fillStar;
			}
			
			_mgController.stageRecord(_currentStage, 3);
			
			FlurryController.LogEvent("Minigame - Game Result - Stage"+_currentStage+" - 3 star");
			
		} else if(totalPercentage >= 50){	//50% above
			for(int j=0; j<star.Length; j++){
				// Two stars leave only the third star, index 2, empty.
				if(j == 2){
					star[j].renderer.material.mainTexture = emptyStar;
				} else {
					star[j].renderer.material.mainTexture = fillStar;
				}
			}
			
			_mgController.stageRecord(_currentStage, 2);
			
			FlurryController.LogEvent("Minigame - Game Result - Stage"+_currentStage+" - 2 star");
			
		} else if(totalPercentage >= 1){	//1%
			for(int j=0; j<star.Length; j++){
				if(j == 0){
					star[j].renderer.material.mainTexture = fillStar;
				} else {
					star[j].renderer.material.mainTexture = emptyStar;
				}
			}
			
			_mgController.stageRecord(_currentStage, 1);
			
			FlurryController.LogEvent("Minigame - Game Result - Stage"+_currentStage+" - 1 star");
			
		} else {	//0%
			for(int j=0; j<star.Length; j++){
				star[j].renderer.material.mainTexture = emptyStar;
			}
			
			_mgController.stageRecord(_currentStage, 0);
			
			FlurryController.LogEvent("Minigame - Game Result - Stage"+_currentStage+" - 0 star");
			
		}
		
		if(totalPercentage == 100){
			//both stage and bonus will trigger unlockstage hence long wait so record first
			FlurryController.LogEvent("Minigame - Bonus Level"+_currentStage);
			
			// Stage indices 0, 1 and 2 complete Tapjoy actions 3, 4 and 5; any other index skips
			// the action but still unlocks.
			if(_currentStage == 0){
				Debug.Log("unlock play per action with lv 1");
				GameController.completeTapjoyAction(CurrentPlatformSetting.tapjoyPlayPerActionIDs[3]);	//lv 1
			} else if(_currentStage == 1){
				Debug.Log("unlock play per action with lv 2");
				GameController.completeTapjoyAction(CurrentPlatformSetting.tapjoyPlayPerActionIDs[4]);	//lv 2
			} else if(_currentStage == 2){
				Debug.Log("unlock play per action with lv 3");
				GameController.completeTapjoyAction(CurrentPlatformSetting.tapjoyPlayPerActionIDs[5]);	//lv 3
			}
			

			_canBonus = true;
			_mgController.unlockStage(_currentStage);
		}
	}
	
	public void changeCurrentPopUpStage(MiniGamePopUpState mgpus){
		_mgpuState = mgpus;
	}
	
	private void showPopUpDialog(){
		popUpDialog.SetActiveRecursively(true);
	}
	
	private void hidePopUpDialog(){
		popUpDialog.SetActiveRecursively(false);
	}
	
	private void gameReset(){
		_mgController.gameReset();
	}
	
	private void gameResume(){
		_mgController.showOptionBtn();
		_mgController.gameResume();
	}
	
	private void gameRetry(){
		_mgController.gameRetry();
	}
	
	public void clickedPopUpBtn(MiniGamePopUpButton mgpub){
		switch(mgpub){
			case MiniGamePopUpButton.OK:
			
				// Without a pending bonus, OK only resets the game.
				if(_canBonus){
					if(_mgpuState == MiniGamePopUpState.GameFinish){
						
						// The intro reuses _currentStage from the finish scoring to choose its
						// gift and bubble count.
						displayPopUp(MiniGamePopUpState.BonusIntro);
						
					} else if(_mgpuState == MiniGamePopUpState.BonusIntro){
						
						_canBonus = false;
						
						changeCurrentPopUpStage(MiniGamePopUpState.None);
						
						_mgController.miniGameBonus();
						
						_mgController.gameStart(MiniGameBtnType.Bonus, _currentStage);
						
					} else if(_mgpuState == MiniGamePopUpState.BonusFinish){
						
						_canBonus = false;
						
						_mgController.getGift(getNumOfGift);
						
				
						FlurryController.LogEvent("Minigame - "+_currentStage+" - get number of gift - " + getNumOfGift);
						
						changeCurrentPopUpStage(MiniGamePopUpState.None);
						
						gameReset();
						
					}
				} else {
					gameReset();
				}
				
				break;
			case MiniGamePopUpButton.BackToStageList:
				
				FlurryController.LogEvent("Minigame - Pause - Back to Stage Selection");

				gameViewFingerManager.enabled = true;

				gameReset();
				
				break;
			case MiniGamePopUpButton.Resume:
				
				FlurryController.LogEvent("Minigame - Pause - Resume");
				
				gameViewFingerManager.enabled = true;
				
				// Runs before gameResume because displayPopUp hides the option button and
				// gameResume shows it again.
				displayPopUp(MiniGamePopUpState.None);	//this will set back the position for miniGamePopUpBox
				gameResume();
				
				break;
			case MiniGamePopUpButton.Retry:
			  
				FlurryController.LogEvent("Minigame - Pause - Retry Level");
				
				gameViewFingerManager.enabled = true;
				
				gameRetry();
	
				break;
		}
		
	}
	
}
