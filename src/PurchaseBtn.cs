/*
 * A 3D GUI button that passes taps to PurchaseManager along with its button type. The free button
 * starts hidden and is shown or hidden when ComponentController.StatusFetched reports. Both static
 * subscriptions are dropped on scene change.
 */
using UnityEngine;

public class PurchaseBtn : GUI3D {
	
	public PurchaseBtnType purchaseBtnType;
	
	private PurchaseManager pm;
	
	void Start(){
		init();
		initFreeBtn();
		registerChangeSceneListeners();
		registerFreeBtnListeners();
	}
	
	private void init(){
		pm = GameObject.FindWithTag("gameController").GetComponent<PurchaseManager>();
	}
	
	private void initFreeBtn(){
		// Stays hidden until a status fetch decides whether the offer wall is on.
		if(purchaseBtnType == PurchaseBtnType.FreeIcon){
			gameObject.SetActiveRecursively(false);
		}
	}
	
	private void FingerBegin(FingerTouch fingerTouch) {
		ClickButton();
	}
	
	private void ClickButton(){
		pm.ClickButton(purchaseBtnType);
	}
	
	private void FingerEnd(FingerTouch fingerTouch) {
	    touchEndAction();
	}
	
	private void touchEndAction(){
	}

	private void FingerCancel() {
		
		if(Application.isEditor == false) {
		}
	}
	
	/* *************************************************** 
	 * ****************  Free Btn Listener ***************
	 * ***************************************************
	 */ 
	
	private void registerFreeBtnListeners(){
		// StatusFetched is static, so each PurchaseBtn adds its own handler, and every button
		// receives the result, not only the free one.
		ComponentController.StatusFetched += new ComponentController.StatusEvent(btnActive);
	}
	
	private void removeFreeBtnListener(){
		ComponentController.StatusFetched -= new ComponentController.StatusEvent(btnActive);
	}
	
	private void btnActive(bool succeed){
		bool get = true;
		bool fail = succeed;
		
		// Only FreeIcon buttons react. A failed fetch hides them, and a successful one shows them
		// only when ComponentController.IsOn_OfferWall is true.
		if(fail != get){
			if(purchaseBtnType == PurchaseBtnType.FreeIcon){	
				gameObject.SetActiveRecursively(false);
			}
		}else{ 
			if(fail==get){
				if(purchaseBtnType == PurchaseBtnType.FreeIcon){	
					if(ComponentController.IsOn_OfferWall){
						gameObject.SetActiveRecursively(true);
					}else{				
						gameObject.SetActiveRecursively(false);
					}
				}
			}
		}
	}
	
		
	/* *************************************************** 
	 * *****************  Listener  **********************
	 * ***************************************************
	 */
	
	private void registerChangeSceneListeners(){
		GamePlayButtonController.changeScene += new GamePlayButtonController.ChangeSceneEventHandler(changeScene);
	}
	
	private void removeChangeSceneListener(){
		GamePlayButtonController.changeScene -= new GamePlayButtonController.ChangeSceneEventHandler(changeScene);
	}
	
	/// <summary>
	/// Removing both handlers here keeps the static events from reaching this button after the
	/// scene changes.
	/// </summary>
	private void changeScene(){
		endListener();
	}
	
	private void endListener(){
		removeFreeBtnListener();
		removeChangeSceneListener();
	}
}
