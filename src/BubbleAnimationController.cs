/*
 * Drives one bubble through its life. StartAnimation plays a clip chosen by position and stage,
 * then the clickBox coroutine spawns a ClickDisplayIcon on the bubble a fixed time later and hands
 * it a back-reference. DestroyObj ends the bubble. It is reached from the icon's tap, from
 * LateUpdate when the clip stops untapped, or from a game reset. Start subscribes to the reset
 * event, and DestroyObj removes that subscription before destroying the object.
 */
using UnityEngine;
using System.Collections;

public class BubbleAnimationController : MonoBehaviour {
	private bool _isPlaying;
	private int _round;
	private int _pos;
	private float _speed;
	
	public GameObject clickDisplay;
	public GameObject parentBubble;
	private ClickDisplayIcon _clickDisplayIcon;
	private bool _isDestroyed;
	private float bubbleAnimationLength = 105.0F;
	private float clickBoxAnimationLength = 1.5F;
		
	
	
	// Use this for initialization
	public void Start () {
		registerResetGameControllerListeners();
	}
	
	// Update is called once per frame
	public void LateUpdate () {
		// If the clip stops before a tap, the bubble counts as a Miss and is destroyed. _isDestroyed
		// keeps this from running again before Destroy takes effect.
		if(_isPlaying && !_isDestroyed){
			Debug.Log ("counting bubble time");
			if(!this.animation.isPlaying)
			{
				Debug.Log ("missing bubble");
				_clickDisplayIcon.displayRating(ClickRating.Miss);
				DestroyObj();
			}
		}
	}
	
	public void StartAnimation(int position,int round,float speed,MiniGameBtnType mgbt,int currentStage)
	{
		_round = round;
		_pos = position;
		_speed = speed;
		
		// Clip names join position with the 1-based stage: position 3 in stage 0 plays "3_1".
		string animationName = (_pos)+"_"+(currentStage+1);
		
		this.animation.Play(animationName);	
		StartCoroutine("clickBox",mgbt);
		_isPlaying = true;
		
	}
	
	public IEnumerator clickBox(MiniGameBtnType mgbt)
	{
		// With the defaults the wait is 105/30 - 1.5 = 3.5 - 1.5 = 2 seconds, so the icon appears
		// 1.5 seconds before that 3.5-second span ends.
		yield return new WaitForSeconds(bubbleAnimationLength/30F - clickBoxAnimationLength);
		GameObject go = (GameObject)Instantiate(clickDisplay);				
 		go.transform.position = parentBubble.transform.position;
		go.transform.parent = parentBubble.transform;

		_clickDisplayIcon = go.GetComponent<ClickDisplayIcon>();
		
		_clickDisplayIcon.playDisplay(_round,_pos,mgbt);
 		_clickDisplayIcon.sendRef(this);
		// Bonus icons never get activeDisplayRating, so no rating text is shown for them, not even
		// a Miss.
		if(mgbt != MiniGameBtnType.Bonus){
			_clickDisplayIcon.activeDisplayRating();
		}	
	}
	
    public void DestroyObj() 
	{
		Debug.Log ("in bubble destory");
		if(gameObject){
			_isDestroyed = true;
			_isPlaying = false;
        	Debug.Log ("bubble destory");
			// The event is static, so the handler must be removed here or a later reset would call
			// into this destroyed object.
			removeResetGameControlListener();
        	Destroy (gameObject);
		}
    }
	private void registerResetGameControllerListeners()
	{
		MiniGameController.GameReseted += new MiniGameController.GameResetEventHandler(gameReseted);
	}
	
	private void removeResetGameControlListener()
	{
		MiniGameController.GameReseted -= new MiniGameController.GameResetEventHandler(gameReseted);
	}
	
	private void gameReseted()
	{
		DestroyObj();
	}
	
	
	private void registerBackToMainListeners()
	{
        MiniGameController.backMainScene += new MiniGameController.BackMainSceneEventHandler(backMainScene);
    }
	private void removeBackToMainListener()
	{
        MiniGameController.backMainScene -= new MiniGameController.BackMainSceneEventHandler(backMainScene);
    }
			
	private void backMainScene()
	{
        endListener();
	}

	private void endListener()
	{
		removeBackToMainListener();
        removeResetGameControlListener();
	}
	
}
