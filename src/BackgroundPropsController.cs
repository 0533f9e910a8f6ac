/*
 * At start, turns on each prop in the main character's animation bundle whose name matches a
 * shared prop listed here, and starts that prop's environment animation through its
 * PlayModeObjAnimationController.
 */
using UnityEngine;

public class BackgroundPropsController : MonoBehaviour{
	
	public BgAndCharSharedProps[] sharedProps;
	
	private BundledAnimationsObject bundleAnimationObject;
	private PlayModeObjAnimationController playModeObjAnimationController;
	
	
	void Start(){
		initRef();
		checkActiveObj();
	}
	
	private void initRef(){
		GameObject goBundleAnimation = GameObject.FindWithTag("mainChar");
		bundleAnimationObject = goBundleAnimation.GetComponent<BundledAnimationsObject>();
	}
	
	private void checkActiveObj(){
		int noOfSharedPro = sharedProps.Length;
		for(int i = 0; i < noOfSharedPro; i++){
			int noOfAnimationObj = bundleAnimationObject.animationObj.Length;
			for(int x = 0; x < noOfAnimationObj; x++){
				// The match compares the SharedObj value's name with the GameObject name, so both
				// must be spelled exactly the same.
				if(sharedProps[i].sharedObj.ToString()==bundleAnimationObject.animationObj[x].name){
					bundleAnimationObject.animationObj[x].gameObject.SetActiveRecursively(true);
					playModeObjAnimationController = bundleAnimationObject.animationObj[x].gameObject.GetComponentInChildren<PlayModeObjAnimationController>();
					playModeObjAnimationController.startEnvAnimation();
				}
			}
		}
	}	
}
