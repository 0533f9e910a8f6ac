/*
 * On Android only, hides or relocates this button at Start according to its
 * AndroidButtonSwitchInfo; other platforms leave it untouched.
 */
using UnityEngine;

[System.Serializable]
public class AndroidButtonSwitchInfo{
	public AndroidButtonDisplayMode androidButtonDisplayMode;
	
	public GameObject moveTargetPlace;
}

public class AndroidButtonSetting : MonoBehaviour {
	
	public AndroidButtonSwitchInfo androidButtonSwitchInfo;
	
	// Use this for initialization
	public void Start () {
		switchPlatformButton();
	}
	
	public void switchPlatformButton(){
		if(CurrentPlatformSetting.getCurrentPlatform() == Platform.Android){	//hide Native Btn 
			if(androidButtonSwitchInfo.androidButtonDisplayMode == AndroidButtonDisplayMode.Hide){
				
				gameObject.SetActiveRecursively(false);
				
			} else if(androidButtonSwitchInfo.androidButtonDisplayMode == AndroidButtonDisplayMode.Move){
				
				// Copies the target's local position, so the button lands on the target only when
				// both share the same parent space.
				gameObject.transform.localPosition = androidButtonSwitchInfo.moveTargetPlace.transform.localPosition;
				
			}
		} 
	}
}
