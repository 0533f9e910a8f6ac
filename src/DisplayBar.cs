/*
 * Shows the pet's happiness meter. It has a bar scaled to the current emotion value, a percentage
 * label, a level or MAX label, three stars, and a floating percent popup after each change.
 * updateHappyBar is the one entry point. It reads every value from the GameController found by tag
 * in init, so Start must run before other callers use it.
 */
using UnityEngine;
using System.Collections;

public class DisplayBar : MonoBehaviour {
	
	public GameObject displayBarObj;
	public GameObject displayPercertageObj;

	public GameObject[] starPercertage;
	
	public Texture emptyStar;
	public Texture fillStar;
	
	private float currentValue;
	private TextMesh displayAddPercertage;
	
	public TextMesh displayCurrentPercertageText;
	
	public TextMesh displayHappyLvText;
	public TextMesh displayMaxText;
	
	private GameController gameController;
	
	//animation var
	public float fadeInTime;
	public float fadeOutTime = 0.5f;
	
	/// <summary>
	/// The popup rises this far in local y over percertTextMovingTime seconds.
	/// </summary>
	private float percertageTextMoveDistance = 0.5f;
	private float percertTextMovingTime = 3.0f;
	
	private bool _isDisplaying = false;
	
	void Start() {
		init();
	}
	
	private void init() {
		gameController = GameObject.FindWithTag("gameController").GetComponent<GameController>();
		displayAddPercertage = displayPercertageObj.GetComponentInChildren<TextMesh>();
		
		displayHappyLvText.gameObject.SetActiveRecursively(false);
		displayMaxText.gameObject.SetActiveRecursively(false);
		
		updateHappyBar(0.0f);
	}
	
	/// <summary>
	/// inputValue is only the change shown in the popup; 0 shows no popup, as in init.
	/// </summary>
	public void updateHappyBar(float inputValue) {
		currentValue = gameController.getCurrentEmotion();
		displayValue();
		updateCurrentPercertageDisplay();
		displayPercert(inputValue);
		updateCurrentHappyLv();
		starUpdate();
	}
	
	public void starUpdate() {
		if (gameController.canFirstSpecial()) {
			starPercertage[0].renderer.material.mainTexture = fillStar;
		} else {
			starPercertage[0].renderer.material.mainTexture = emptyStar;
		}
		if (gameController.canSecondSpecial()) {
			starPercertage[1].renderer.material.mainTexture = fillStar;
		} else {
			starPercertage[1].renderer.material.mainTexture = emptyStar;
		}
		
		// The third star fills at 100 or more; the first two come from GameController checks.
		if (currentValue >= 100) {
			starPercertage[2].renderer.material.mainTexture = fillStar;
		} else {
			starPercertage[2].renderer.material.mainTexture = emptyStar;
		}
	}
	
	public void displayValue() {
		// Assumes a 0 to 100 range; a value of 45 gives an x scale of 0.45.
		float displayScale = currentValue / 100;
		displayBarObj.transform.localScale = new Vector3(displayScale, 1f, 1f);
	}
	
	public void displayPercert(float percertageEff) {
		// A running popup is cut off: it is made invisible and reset at once. Because the
		// coroutine was started by name, it can be stopped by name.
		if (_isDisplaying) {
			killPercertageDisplay();
			StopCoroutine("displayPercertageEff");
		}
		StartCoroutine("displayPercertageEff", percertageEff);
	}
	
	public IEnumerator displayPercertageEff(float percertageEff) {
		if (percertageEff != 0) {
			string displaySymbol;
			// Only positive values get "+ "; a negative keeps its own minus sign, so -5 shows as
			// "-5%".
			if (percertageEff > 0) {
				displaySymbol = "+ ";	
			} else {
				displaySymbol = string.Empty;
			}
			
			_isDisplaying = true;
			
			displayAddPercertage.text = displaySymbol + percertageEff + "%";
			showPercertage();
			movePencertage();
			// Fades in and rises. After 1 s it fades out over fadeOutTime, and 1 s later resets
			// position and text, clearing _isDisplaying.
			yield return new WaitForSeconds(1.0f);
			hidePercertage();
			yield return new WaitForSeconds(1.0f);
			resetPencertagePos();
		}
	}
	
	public void hidePercertage() {
		iTween.ColorTo(displayPercertageObj, iTween.Hash("a", 0, "time", fadeOutTime));
	}
	
	public void killPercertageDisplay() {
		// A time of 0 makes the fade instant.
		iTween.ColorTo(displayPercertageObj, iTween.Hash("a", 0, "time", 0));
		resetPencertagePos();
	}
	
	public void showPercertage() {
		iTween.ColorTo(displayPercertageObj, iTween.Hash("a", 1, "time", fadeInTime));
	}
	
	public void updateCurrentPercertageDisplay() {
		displayCurrentPercertageText.text = currentValue+"%";
	}
	
	public void updateCurrentHappyLv() {
		int currentLv = gameController.currentSaveData.happyLV;
		// The last giftInfo index is the top level; with 5 entries, level 4 or above shows MAX.
		int maxHappyLv = gameController.gift.giftInfo.Length-1;
		
		if (currentLv >= maxHappyLv) {
			displayHappyLvText.gameObject.SetActiveRecursively(false);
			displayMaxText.gameObject.SetActiveRecursively(true);
			displayMaxText.text = "MAX";
		} else {
			displayHappyLvText.gameObject.SetActiveRecursively(true);
			displayMaxText.gameObject.SetActiveRecursively(false);
			displayHappyLvText.text = currentLv.ToString();
		}
		

	}
	
	public void movePencertage() {
		iTween.MoveTo(displayPercertageObj, iTween.Hash("y", percertageTextMoveDistance, "islocal", true, "time", percertTextMovingTime));
	}
	
	public void resetPencertagePos() {
		iTween.MoveTo(displayPercertageObj, iTween.Hash("y", 0, "islocal", true, "time", 0));
		displayAddPercertage.text = string.Empty;
		
		_isDisplaying = false;
	}
}
