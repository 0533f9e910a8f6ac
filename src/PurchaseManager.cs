/*
 * Maps purchase buttons to actions. The four paid icons become product indices 0 to 3, passed to
 * gameController.purchaseProduct before purchaseStart. The free icon opens the Tapjoy offer wall,
 * and cancel hides the buy-food dialog through GamePlayButtonController.
 */
using UnityEngine;


public class PurchaseManager : MonoBehaviour {
	
	private GameController gameController;
	private GamePlayButtonController gpbc;
	
	private static System.Collections.Generic.Dictionary<string, int> al;
	
	//  ********************   INIT  ********************   
	
	void Start(){
	   init();
	}
	
	private void init(){
		GameObject go = GameObject.FindWithTag("gameController");
		gameController = go.GetComponent<GameController>();
		gpbc = go.GetComponent<GamePlayButtonController>();
	}
		
	//  ********************   Food  ********************   
	
	public void ClickButton(PurchaseBtnType pbt){
		// A button first maps to a string key, and buyFood maps that key to a product index;
		// SecondIcon gives oneNineNine, which purchases product 1.
		switch(pbt){
			case PurchaseBtnType.FirstIcon:
				buyFood("pointNineNine");
			break;
			case PurchaseBtnType.SecondIcon:
				buyFood("oneNineNine");
			break;
			case PurchaseBtnType.ThirdIcon:
				buyFood("fourNineNine");
			break;
			case PurchaseBtnType.FourthIcon:
				buyFood("NineNineNine");
			break;
			case PurchaseBtnType.Cancel:
				cancelDialog();
			break;
			case PurchaseBtnType.FreeIcon:
				buyFood("free");
			break;
		}
	}
	
	/// <summary>
	/// Any unknown key matches no case and does nothing.
	/// </summary>
	public void buyFood(string Type){
		switch(Type){
		
			case "pointNineNine":
				gameController.purchaseProduct(0);
				gameController.purchaseStart();
			break;
			case "oneNineNine":
				gameController.purchaseProduct(1);
				gameController.purchaseStart();
			break;
			case "fourNineNine":
				gameController.purchaseProduct(2);
				gameController.purchaseStart();
			break;
			
			case "NineNineNine":
				gameController.purchaseProduct(3);
				gameController.purchaseStart();
			break;
				case "free":
					gameController.showTapjoyOffers();
				break;
		}
	}
	
	public void cancelDialog(){
		gpbc.hideBuyFoodDialog();
	}
	
	
}
