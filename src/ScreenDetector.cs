using UnityEngine;

/// <summary>
/// Takes touches over the screen and does nothing with them.
/// </summary>
public class ScreenDetector : GUI3D {
	
	public ScreenDetectPost screenDetectPost;
	
	
	void Start () {
	}
	
	private  void  FingerBegin (FingerTouch fingerTouch)  
	{
		ClickButton();
	}
	
	private void ClickButton(){
		
	}

	private  void  FingerEnd (FingerTouch fingerTouch)  
	{
	  touchEndAction();
	}
	
	void touchEndAction()
	{	
		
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
