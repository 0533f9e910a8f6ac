using UnityEngine;

/// <summary>
/// Item slot button that reports its item index when tapped, unless the item is locked.
/// </summary>
public class ItemIconBtn : GUI3D {
	
	private ItemIconInfo itemIconInfo;
	private ItemManager itemManager;
	
	private bool _canClick = true;
	
	public Color keyUpColor = new Color(0.5f, 0.5f, 0.5f, 1);
	public Color keyDownColor = new Color(0.3f, 0.3f, 0.3f, 1);
	
	public void Start(){ 
		initRef();	
	}
	
	public void initRef(){
		itemIconInfo = gameObject.GetComponent<ItemIconInfo>();
		itemManager = GameObject.FindWithTag("gameController").GetComponent<ItemManager>();
	}
	
	/// <summary>
    /// Raises the finger begin event.
    /// </summary>
    /// <param name='fingerTouch'>
    /// Finger touch.
    /// </param>
	private void FingerBegin(FingerTouch fingerTouch) {
		if(_canClick){
			ClickButton();
		}
	}
	
	private void ClickButton(){
		itemManager.ClickItemButton(itemIconInfo.itemIndex);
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
	
	private void touchEndAction(){}

    /// <summary>
    /// Raises the finger cancel event.
    /// </summary>
	private void FingerCancel() {
		
		if(Application.isEditor == false) {
		}
	}
	
	/// <summary>
	/// Locked look and no clicks; used for items not owned.
	/// </summary>
	public void disableIcon(){
		renderer.material.color = keyDownColor;
		
		if(itemIconInfo != null){
			itemIconInfo.itemIconTexture.renderer.material.color = keyDownColor;
		}
		
		_canClick = false;
	}
	
	public void enableIcon(){
		renderer.material.color = keyUpColor;
		
		if(itemIconInfo != null){
			itemIconInfo.itemIconTexture.renderer.material.color = keyUpColor;
		}
		
		_canClick = true;
	}
}
