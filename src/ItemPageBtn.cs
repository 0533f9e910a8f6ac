using UnityEngine;

/// <summary>
/// Dialog navigation button that passes its type to ItemManager.
/// </summary>
public class ItemPageBtn : GUI3D {
	
	public ItemPageType itemPageType;
	
	private ItemManager itemManager;
	
	void Start(){
		init();
	}
	
	private void init(){
		itemManager = GameObject.FindWithTag("gameController").GetComponent<ItemManager>();
	}
	
	/// <summary>
    /// Raises the finger begin event.
    /// </summary>
    /// <param name='fingerTouch'>
    /// Finger touch.
    /// </param>
	private void FingerBegin(FingerTouch fingerTouch) {
		ClickButton();
	}
	
	private void ClickButton(){
		itemManager.ClickPageButton(itemPageType);
	}
	
	/// <summary>
    /// Raises the finger end event.
    /// </summary>
    /// <param name='fingerTouch'>
    /// Finger touch.
    /// </param>
	private void FingerEnd(FingerTouch fingerTouch) {
	    touchEndAction();
	}
	
	private void touchEndAction(){
	}

    /// <summary>
    /// Raises the finger cancel event.
    /// </summary>
	private void FingerCancel() {
		
		if(Application.isEditor == false) {
		}
	}
}
