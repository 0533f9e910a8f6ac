/*
 * Moves dialogs and on-screen button groups between shown and hidden poses. Each DialogInfo holds
 * two local positions and whether the object is toggled by activation or tweened. dialogDisplay
 * shows the dialog matching a DialogType index and hides the rest. buttonDisplay places four
 * button groups for a ButtonMode after stopping their running tweens. Start subscribes to
 * game-mode and scene-change events, and the scene-change handler unsubscribes both.
 */
using UnityEngine;

[System.Serializable]
public class DialogInfo {
	public GameObject dialogObj;
	public Vector3 displayPosition;
	public Vector3 hidePosition;
	public DialogMovementType dialogMovementType;
	/// <summary>
	/// Set by dialogDisplay for each dialog; nothing in this class reads it.
	/// </summary>
	public bool isDisplaying = false;
}

public class UIDialogManager : MonoBehaviour {

	/// <summary>
	/// Indexed by (int)DialogType; dialogDisplay visits indices 0 to 8, so at least nine entries
	/// are needed.
	/// </summary>
	public DialogInfo[] dialogInfo;
	
	/// <summary>
	/// Indexed by (int)ButtonGroup for the HomeButton, CamMode, BottomBar and TopBar groups.
	/// </summary>
	public DialogInfo[] buttonInfo;
	
	public IdleType idleType;
	
	private ButtonMode previousButtonMode;
	
	public float 	dialogMovementDuringTime = 1.0f;

	//initial event listener here
	public void Start() {
		dialogDisplay(DialogType.HideAll);
		buttonDisplay(ButtonMode.GameMode);
		
		registerGameModeListeners();
		registerChangeSceneListeners();
		
	}
	
	public void dialogDisplay(DialogType dt) {
		dialogDisplay(dt, iTween.EaseType.easeOutExpo);
	}
	
	public void dialogDisplay(DialogType dt, iTween.EaseType easeType) {
		// A DialogType whose int value is outside 0 to 8 shows no dialog and hides all nine.
		for(int i = 0 ; i < 9 ; i ++) {
			if (i == (int)dt) {
				dialogMovement(i, true, easeType);			
				dialogInfo[i].isDisplaying = true;
			} else {
				// Hidden dialogs always use easeOutExpo; the given ease applies only to the one
				// shown.
				dialogMovement(i, false, iTween.EaseType.easeOutExpo);
				dialogInfo[i].isDisplaying = false;
			}
		}
	}
	
	private void dialogMovement(int i, bool isShow, iTween.EaseType easeType) {
		switch(dialogInfo[i].dialogMovementType) {
			// Hide-type dialogs are switched by activation, ignoring positions and ease.
			case DialogMovementType.Hide:
				if (isShow) {
					dialogInfo[i].dialogObj.SetActiveRecursively(true);
				} else {
					dialogInfo[i].dialogObj.SetActiveRecursively(false);
				}
				break;
			case DialogMovementType.MoveTo:
				Vector3 toMove;
				if (isShow) {
					toMove = dialogInfo[i].displayPosition;
				} else {
					toMove = dialogInfo[i].hidePosition;
				}
				// Tweens in local space over dialogMovementDuringTime seconds.
				iTween.MoveTo(dialogInfo[i].dialogObj, iTween.Hash("x", toMove.x, "y", toMove.y, "z", toMove.z, 
																   "islocal", true, 
																   "time", dialogMovementDuringTime, 
																   "easetype", easeType));
				
				break;
		}
	}
	
	public void buttonDisplay(ButtonMode bm) {
		switch(bm) {
			// Only CamMode and GameMode also hide dialogs; the other modes leave dialogs as they
			// are.
			case ButtonMode.CamMode:
				stopITweenButton();
				dialogDisplay(DialogType.HideAll);
				buttonMovement(ButtonGroup.CamMode, false);
				buttonMovement(ButtonGroup.BottomBar, false);
				buttonMovement(ButtonGroup.TopBar, false);
				buttonMovement(ButtonGroup.HomeButton, true);
				break;
			case ButtonMode.GameMode:
				stopITweenButton();
				dialogDisplay(DialogType.HideAll);
				buttonMovement(ButtonGroup.CamMode, true);
				buttonMovement(ButtonGroup.BottomBar, true);
				buttonMovement(ButtonGroup.TopBar, true);
				buttonMovement(ButtonGroup.HomeButton, false);
				break;				
			case ButtonMode.RecorderOption:
				stopITweenButton();
				buttonMovement(ButtonGroup.CamMode, false);
				buttonMovement(ButtonGroup.BottomBar, false);
				buttonMovement(ButtonGroup.TopBar, true);
				buttonMovement(ButtonGroup.HomeButton, false);
				break;			
			// Shopping, PetHideMode and HideAll do the same thing: every group is hidden.
			case ButtonMode.Shopping:
				stopITweenButton();
				buttonMovement(ButtonGroup.CamMode, false);
				buttonMovement(ButtonGroup.BottomBar, false);
				buttonMovement(ButtonGroup.TopBar, false);
				buttonMovement(ButtonGroup.HomeButton, false);
				break;			
			case ButtonMode.PetHideMode:
				stopITweenButton();
				buttonMovement(ButtonGroup.CamMode, false);
				buttonMovement(ButtonGroup.BottomBar, false);
				buttonMovement(ButtonGroup.TopBar, false);
				buttonMovement(ButtonGroup.HomeButton, false);
				break;	
			case ButtonMode.HideAll:
				stopITweenButton();
				buttonMovement(ButtonGroup.CamMode, false);
				buttonMovement(ButtonGroup.BottomBar, false);
				buttonMovement(ButtonGroup.TopBar, false);
				buttonMovement(ButtonGroup.HomeButton, false);
				break;		
			case ButtonMode.PlayingMode:
				stopITweenButton();
				buttonMovement(ButtonGroup.CamMode, false);
				buttonMovement(ButtonGroup.BottomBar, false);
				buttonMovement(ButtonGroup.TopBar, false);
				buttonMovement(ButtonGroup.HomeButton, true);
				break;				
			case ButtonMode.PopUpMode:
				stopITweenButton();
				buttonMovement(ButtonGroup.CamMode, true);
				buttonMovement(ButtonGroup.BottomBar, true);
				buttonMovement(ButtonGroup.TopBar, true);
				buttonMovement(ButtonGroup.HomeButton, false);
				break;
		}
	}
	
	/// <summary>
	/// Stopping first keeps a new move from competing with an unfinished tween on the same object.
	/// </summary>
	private void stopITweenButton() {
		iTween.Stop(buttonInfo[(int)ButtonGroup.HomeButton].dialogObj);
		iTween.Stop(buttonInfo[(int)ButtonGroup.CamMode].dialogObj);
		iTween.Stop(buttonInfo[(int)ButtonGroup.BottomBar].dialogObj);
		iTween.Stop(buttonInfo[(int)ButtonGroup.TopBar].dialogObj);
	}
	
	private void buttonMovement(ButtonGroup bg, bool isShow) {
		Vector3 toMove;
		if (isShow) {
			toMove = buttonInfo[(int)bg].displayPosition;
		} else {
			toMove = buttonInfo[(int)bg].hidePosition;
		}
		
		iTween.MoveTo(buttonInfo[(int)bg].dialogObj, iTween.Hash("x", toMove.x, "y", toMove.y, "z", toMove.z, 
																   "islocal", true, 
																   "time", dialogMovementDuringTime, 
																   "easetype", iTween.EaseType.easeOutExpo));
	}
	
	//****** Other combo action / listener 
	private void registerGameModeListeners() {
		GameController.GameMode_Change += new GameController.GameMode_EventHandler(gameMode_Change);
	}
	
	private void removeGameModeListener() {
		// A new delegate for the same target and method compares equal, so this removes the
		// handler added earlier.
		GameController.GameMode_Change -= new GameController.GameMode_EventHandler(gameMode_Change);
	}
	
	//Game Mode Controller Listener
	private void gameMode_Change(GameMode gm) {
		// Only PlayingGameMode changes the UI; the other modes are left as no-ops.
		switch(gm) {
			case GameMode.CatchMode:
				break;
				
			case GameMode.HideMode:
				break;
				
			case GameMode.PlayingGameMode:
				dialogDisplay(DialogType.HideAll);
				buttonDisplay(ButtonMode.PlayingMode);
				break;
			
			case GameMode.RecorderOptionGameMode:
				break;
			case GameMode.ShoppingGameMode:
				break;
		}
	}
	
	private void registerChangeSceneListeners() {
		GamePlayButtonController.changeScene += new GamePlayButtonController.ChangeSceneEventHandler(changeScene);
	}
	
	private void removeChangeSceneListener() {
		GamePlayButtonController.changeScene -= new GamePlayButtonController.ChangeSceneEventHandler(changeScene);
	}
	
	/// <summary>
	/// Unsubscribes from both static events, so they keep no handler pointing at this object after
	/// a scene change.
	/// </summary>
	private void changeScene() {
		endListener();
	}
	
	private void endListener() {
		removeGameModeListener();
		//remove Change Scene
		removeChangeSceneListener();
	}
	
}
