/*
 * Shows one mini-game stage button's best star count and its locked or unlocked look, both read
 * from MiniGameController by stageLv. checkStar needs the controller reference from initRef, so it
 * works only after Start or an explicit initRef call.
 */
using UnityEngine;

public class MiniGameStageButtonStarChecking : MonoBehaviour {
	
	public GameObject[] star;
	public Texture emptyStar;
	public Texture fillStar;
	
	MiniGameController mgController;
	int highestStar;
	
	public int stageLv;
	
	public Renderer lvText;
	
	public GameObject unlockedTips;
	public GameObject lockedTips;
	
	public GameObject lockIcon;
	
	public Material textMaterialWhite;
	public Material textMaterialDark;
	
	public Color keyUpColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	public Color keyDownColor = new Color(0.3f, 0.3f, 0.3f, 1.0f);
	
	// Use this for initialization
	public void Start () {
		initRef();
	}
	
	public void initRef(){
		mgController = GameObject.FindWithTag("gameController").GetComponent<MiniGameController>();
	}
	
	public void checkStar(){
		highestStar = mgController.getStageHighestStar(stageLv);
		
		displayStars();
		
		checkActiveIcon();
	}
	
	public void checkActiveIcon(){

		bool unlocked = mgController.checkStageUnlock(stageLv);
		
		// Unlocked buttons use keyUpColor and the white text material on the base and every star;
		// locked ones use keyDownColor and the dark material.
		if(unlocked){
			//reset the key base color
			gameObject.renderer.material.color = keyUpColor;
			
			for(int i=0; i<star.Length; i++){
				star[i].renderer.material.color = keyUpColor;
			}
			
			lvText.material = textMaterialWhite;
			
			
			// Tip objects are optional; the opposite tip is toggled only when the one being shown
			// exists.
			if(unlockedTips != null){
				unlockedTips.SetActiveRecursively(true);
				
				if(lockedTips != null){
					lockedTips.SetActiveRecursively(false);
				}
			}

			lockIcon.SetActiveRecursively(false);

		} else {
			
			//set key base color to dark
			gameObject.renderer.material.color = keyDownColor;
			
			for(int i=0; i<star.Length; i++){
				star[i].renderer.material.color = keyDownColor;
			}
			
			lvText.material = textMaterialDark;
			
			if(lockedTips != null){
				lockedTips.SetActiveRecursively(true);
				
				if(unlockedTips != null){
					unlockedTips.SetActiveRecursively(false);
				}
			}
			
			lockIcon.SetActiveRecursively(true);
		}
	}
	
	private void displayStars(){
		// Fills the first highestStar stars, so a best of 2 fills stars 0 and 1 and empties the
		// rest.
		for(int i=0; i<star.Length; i++){
			if(i < highestStar){
				star[i].renderer.material.mainTexture = fillStar;
			} else {
				star[i].renderer.material.mainTexture = emptyStar;
			}
		}
	}
	
}
