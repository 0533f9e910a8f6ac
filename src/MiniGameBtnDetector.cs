/*
 * Turns a touch on a 3D button into a call to MiniGameController.clickedBtn with this button's
 * type, as long as clicking is enabled.
 */
using UnityEngine;

public class MiniGameBtnDetector : GUI3D {
	
	//Game Controller
	public MiniGameBtnType miniGameBtnType;
	private MiniGameController mgController;
	
	//Prevent Player From Clicking Button
	private bool _canClick = true;
	
	private void Start(){
		mgController = GameObject.FindWithTag("gameController").GetComponent<MiniGameController>();
	}
	/// <summary>
	/// Touches are ignored while _canClick is false; the controller switches it through enableBtn
	/// and disableBtn for the options button.
	/// </summary>
	private void FingerBegin (FingerTouch fingerTouch) {
		
		if(_canClick){
			ClickButton();
		}
	}
	
	void ClickButton(){
		mgController.clickedBtn(miniGameBtnType);
			
	}
	
	private void FingerEnd (FingerTouch fingerTouch) {
		touchEndAction();
	}
	
	void touchEndAction(){
		
	}
	
	private void FingerCancel () {
		if(!Application.isEditor){
		}
	}
	
	//Enable/Disable Button Flag
	public void enableBtn(){
		_canClick = true;
	}
	
	public void disableBtn(){
		_canClick = false;
	}
}
