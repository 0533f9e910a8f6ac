/*
 * Turns a touch that begins on this object into a click on the shared GamePlayButtonController,
 * passing this button's buttonType.
 */
using UnityEngine;

public class GamePlayButton : GUI3D {

	public ButtonType buttonType;
	
	private GamePlayButtonController gamePlayButtonController;
	
	private void Start(){
		// Looked up once, on the same gameController-tagged object where the controller reads its
		// other components.
		gamePlayButtonController = GameObject.FindWithTag("gameController").GetComponent<GamePlayButtonController>();
	}
	
	private void FingerBegin(FingerTouch fingerTouch){
		ClickButton();
	}
	
	private void ClickButton(){
		gamePlayButtonController.ClickButton(buttonType);
	}
	
	private void FingerEnd(FingerTouch fingerTouch){
		touchEndAction();
	}
	
	private void touchEndAction(){
	}
	
	private void FingerCancel(){
		if(!Application.isEditor){
		}
	}
}
