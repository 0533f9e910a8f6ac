using UnityEngine;

/// <summary>
/// A touch button that passes its configured MiniGamePopUpButton value to the pop-up tagged
/// "popUp".
/// </summary>
public class MiniGamePopUpBtn : GUI3D {
	
	public MiniGamePopUpButton mgPopUpBtn;
	
	MiniGamePopUp mgPopUp;
	
	void Start () {
		mgPopUp = GameObject.FindWithTag("popUp").GetComponent<MiniGamePopUp>();
	}

	/// <summary>
	/// The action fires on touch begin, not on release.
	/// </summary>
	private  void  FingerBegin (FingerTouch fingerTouch)  
	{
		ClickButton();
	}
	
	private void ClickButton(){
		
		mgPopUp.clickedPopUpBtn(mgPopUpBtn);
		
	}

	private  void  FingerEnd (FingerTouch fingerTouch)  
	{
	  touchEndAction();
	}
	
	void touchEndAction(){	
	}
	
	private void FingerCancel()
	{
		
		if (Application.isEditor) {
		// Do nothing and ignore.
		// This is because mouse will send Cancel to the Unity GUI
		// after sending up
		} else   {

		}
	}
}
