using UnityEngine;

/// <summary>
/// Plays the gift fall, idle, open and exit animations, with each step allowed only from the state
/// before it.
/// </summary>
public class GiftAnimation : MonoBehaviour {
	public Animation giftAnimationObj;
	GiftState giftState;
	
	bool _finishGiftPop = false;
	
	public ParticleEmitter giftPe;
	
	//******* Interface ******
	
	public void Awake() {
		changeGiftState(GiftState.Hide);
		giftHide();
		switchPE(false);
	}
	
	public void switchPE(bool isOn) {
		giftPe.emit = isOn;
	}
	
	// Change State to set setting
	public void changeGiftState(GiftState gs) {
		giftState = gs;
	} 
	
	//direct play animation, use for changing Pet
	public void giftHide() {
		Debug.Log("gift Hide");
		giftAnimationObj.Play("gift_fall_idle");
	}
	
	//Gift In animation with out audio
	public void giftIn() {
		Debug.Log("gift In");
		
		changeGiftState(GiftState.Start);
		// CrossFade begins the fall, and giftIdle queues the idle loop to follow it.
		giftAnimationObj.CrossFade("gift_fall");
		AudioController.PlayOneShot(0);
		giftAnimationObj.gameObject.SetActiveRecursively(true);
		
		giftIdle();
	}
	
	//Idle gift play animation
	public void giftIdle() {
		Debug.Log("gift In Idle");
		giftAnimationObj.CrossFadeQueued("gift_idle");
		changeGiftState(GiftState.CloseIdle);
	}
	
	//Player click gift play animation
	public void giftOpen() {
		Debug.Log("gift open");
		// Taps are ignored unless the closed gift is idling, so a repeat tap does not replay the
		// opening.
		if (giftState == GiftState.CloseIdle) {
			changeGiftState(GiftState.Open);
			giftAnimationObj.CrossFade("gift_open");
			AudioController.PlayOneShot(1);
			switchPE(true);
			
			giftOpenedIdle();
		}
	}
	
	public void giftOpenedIdle() {
		Debug.Log("gift open idle");
		giftAnimationObj.CrossFadeQueued("gift_open_idle");
		changeGiftState(GiftState.OpenIdle);
	}
	
	//set animation change to pet play => this will get event and also change pet
	public void giftExit() {
		Debug.Log("gift exit");
		// Exit is allowed only after the open idle has been queued.
		if (giftState == GiftState.OpenIdle) {
			changeGiftState(GiftState.Exit);
			giftAnimationObj.CrossFade("gift_exit");
			AudioController.PlayOneShot(2);
			_finishGiftPop = true;
		}
	}
	
	/***** event listener *****/
	public void Update() {
		// After exit, polling waits for the exit clip to end, then hides the gift and stops
		// particles.
		if (_finishGiftPop) {
			if (!giftAnimationObj.IsPlaying("gift_exit")) {
				_finishGiftPop = false;
				giftHide();
				switchPE(false);
			}
		}
	}
	
	
	


}
