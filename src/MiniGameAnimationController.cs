/*
 * Drives the bubble blower character through a countdown, a series of bubble rounds and an end
 * animation for one mini game, spawning bubble objects as it goes. The controller calls
 * AnimationStart, which resets the round counters and then runs either the gameStart countdown
 * coroutine or the bonus sequence. After that, LateUpdate acts as a state machine over
 * _currentBubbleGameState. Ready waits for the blow clip and spawns bubbles, Playing and Skip wait
 * for the clip to end and become Finish, and Finish starts the next round through stageRound or
 * ends the game. The controller's reset and back-to-main events stop this component or unsubscribe
 * it.
 */
using UnityEngine;
using System.Collections;

public class MiniGameAnimationController : MonoBehaviour {

	/// <summary>
	/// Materials picked at random for each bonus bubble; it needs at least one entry, because the
	/// index comes from Random.Range(0, Length).
	/// </summary>
	public Material[] bubbleColor;
	/// <summary>
	/// Second Animation that plays the same blow clips as this object's own animation so both move
	/// together; emptyRound's idle0 plays only on this object.
	/// </summary>
	public Animation bubbleBlower;
	
	//Game Stuff
	private MiniGameController mgController;
	
	//Animation	
	private BubbleGameState _currentBubbleGameState;
	/// <summary>
	/// Index of the next action grid to play; it is advanced after each played or skipped round and
	/// compared with _lastRound in stageRound.
	/// </summary>
	private int _currentRound; //take from minigamecontroller
	/// <summary>
	/// Number of rounds in the stage, taken from the round count passed to AnimationStart.
	/// </summary>
	private int _lastRound; //take from minigamecontroller
	private int _currentStage;
	/// <summary>
	/// Passed to each BubbleAnimationController; AnimationStart sets it to stageSpeed / 3.
	/// </summary>
	private float _stageSpeed = 1;//take from stage
	private MiniGameBtnType _mgBtnType;
	/// <summary>
	/// Set once the end sequence starts, so LateUpdate's Finish branch does not start it again on
	/// later frames.
	/// </summary>
	private bool _isFinished = false;
	
	//Count Down Animation
	public GameObject countDownThree;
	public GameObject countDownTwo;
	public GameObject countDownOne;
	
	public float countDownScaleSize = 3;
	private Vector3 _countDownOrgScale;
	private Vector3 _countDownNewScale;
	
	//Bonus Mode Animation
	private int _noOfBonusBubble = 30;
	/// <summary>
	/// Seconds between bonus bubbles; 30 bubbles at 0.1 s each make the bonus spawn last about
	/// three seconds.
	/// </summary>
	private float _bonusBubbleFreq = 0.1f;
	private int _currentBonusBall = 0;
	private bool _isBonusStage = false;
	
	//Level End Delay
	private int lastBubbleDelay = 3;
	private float finishDelay = 1.5f;
	
	//Bubble Ani Stop Controller
	public bool _isStarting = false;
	public GameObject bubbleObj;
	
	/// <summary>
	/// Raised by playBubble with the index of the round whose bubbles were just spawned, before
	/// _currentRound is advanced.
	/// </summary>
	public delegate void BubbledEventHandler (int round);
	public static event BubbledEventHandler BubbleAnimated;
		
	
	
	/// <summary>
	/// initRef must find the controller before any round logic runs, and init must record the
	/// countdown scale before gameStart resets to it.
	/// </summary>
	public void Start(){
		//Set Game State to none at start
		changeBubbleGameState(BubbleGameState.None);
		
		initRef();
		registerBackToMainListeners();
		registerResetGameControllerListeners();
		init();
	}
	
	public void init(){
		//Count Down Size
		_countDownOrgScale = countDownOne.transform.localScale;
		// Only x and y of this target are tweened, so z keeps its value; for example, a scale of
		// (1,1,1) with factor 3 grows to (3,3,1).
		_countDownNewScale = new Vector3(_countDownOrgScale.x * countDownScaleSize, _countDownOrgScale.y * countDownScaleSize, _countDownOrgScale.z * countDownScaleSize);
	}
	
	public void initRef(){
		// Needs one object tagged gameController that carries MiniGameController; all round data
		// and button state come from it.
		mgController = GameObject.FindWithTag("gameController").GetComponent<MiniGameController>();
	}
	
	#region Count Down Method
	
	//Resize Count Down To Original
	public void resizeCountDown(){
		// Stopping the tweens first keeps an unfinished grow from an earlier countdown from
		// overriding the reset; all three digits take countDownOne's original scale.
		iTween.Stop(countDownOne);
		iTween.Stop(countDownTwo);
		iTween.Stop(countDownThree);
		
		countDownOne.transform.localScale = _countDownOrgScale;
		countDownTwo.transform.localScale = _countDownOrgScale;
		countDownThree.transform.localScale = _countDownOrgScale;
	}
	
	#endregion
	
	/// <summary>
	/// The three stage buttons go through the countdown, while Bonus skips it and starts blowing at
	/// once. Starting the countdown by name lets gameReseted stop it with
	/// StopCoroutine("gameStart").
	/// </summary>
	public void AnimationStart(int round, int stageSpeed, int stage, MiniGameBtnType mgbt){
		
		//Reset before Game Start
		_lastRound = round;
		_currentRound = 0;
		_currentStage = stage;
		// Dividing by 3f keeps the fraction: 3 gives 1.0 and 4 gives about 1.33.
		_stageSpeed = stageSpeed/3f;
		_mgBtnType = mgbt;
		
		//Set Game State to none before start
		changeBubbleGameState(BubbleGameState.None);
		
		switch(mgbt){
			
		case MiniGameBtnType.Stage1:
			//Count Down Starts
			StartCoroutine("gameStart");
			break;
		
		case MiniGameBtnType.Stage2:
			//Count Down Starts
			StartCoroutine("gameStart");
			break;
		
		case MiniGameBtnType.Stage3:
			//Count Down Starts
			StartCoroutine("gameStart");
			break;
		
		case MiniGameBtnType.Bonus:
			bonusGameStart();
			break;
		
		}
		
	}
	
	public void changeBubbleGameState(BubbleGameState state){
		_currentBubbleGameState = state;
	}

	#region Count Down Method
	
	/// <summary>
	/// Shows 3, 2 and 1 for one second each after a half-second pause, growing each digit over its
	/// second with only one digit active at a time. Round one therefore begins about 3.5 s after
	/// the call.
	/// </summary>
	public IEnumerator gameStart(){
		
		resizeCountDown();
		
		_isFinished = false;
		_isBonusStage = false;
		
		yield return new WaitForSeconds(0.5f);
		
		countDownOne.SetActiveRecursively(false);
		countDownTwo.SetActiveRecursively(false);
		countDownThree.SetActiveRecursively(true);
		iTween.ScaleTo(countDownThree, 
						iTween.Hash(
							"x", _countDownNewScale.x, 
							"y", _countDownNewScale.y, 
							"time", 1, 
							"easeType", iTween.EaseType.easeInCubic
						)
					);
		
		yield return new WaitForSeconds(1);
		
		countDownOne.SetActiveRecursively(false);
		countDownTwo.SetActiveRecursively(true);
		countDownThree.SetActiveRecursively(false);
		iTween.ScaleTo(countDownTwo, 
						iTween.Hash(
							"x", _countDownNewScale.x, 
							"y", _countDownNewScale.y, 
							"time", 1, 
							"easeType", iTween.EaseType.easeInCubic
						)
					);
		
		yield return new WaitForSeconds(1);
		
		countDownOne.SetActiveRecursively(true);
		countDownTwo.SetActiveRecursively(false);
		countDownThree.SetActiveRecursively(false);
		iTween.ScaleTo(countDownOne, 
						iTween.Hash(
							"x", _countDownNewScale.x, 
							"y", _countDownNewScale.y, 
							"time", 1, 
							"easeType", iTween.EaseType.easeInCubic
						)
					);
		
		yield return new WaitForSeconds(1);
		
		countDownOne.SetActiveRecursively(false);
		countDownTwo.SetActiveRecursively(false);
		countDownThree.SetActiveRecursively(false);
		
		// If the stage menu was opened during the countdown, no round starts and the pause button
		// stays disabled.
		if(!mgController.isOpenMenu){
			//Goes To Round 1
			stageRound();
			
			//Allow Player to Interact With Pause Button
			mgController.enableOptionBtn();
		}
	}
	
	#endregion
	
	#region Bonus Bubble Method
	
	/// <summary>
	/// Bonus mode has no countdown and reads no round data; bubbleReady's bonus branch plays blow_a
	/// and sets Ready, and LateUpdate then starts bonusRound.
	/// </summary>
	public void bonusGameStart(){
		_isFinished = false;
		_isBonusStage = true;
		_currentBonusBall = 0;
		bubbleReady();
	}
	
	public void bonusBlow(){
		//Bubble Animation
		animation.CrossFade("blow_loop");
		bubbleBlower.CrossFade("blow_loop");
	}
	
	public void bonusBlowFinish(){
		//Bubble Animation
		animation.CrossFade("blow_b");
		bubbleBlower.CrossFade("blow_b");
	}
	
	/// <summary>
	/// Spawns one bubble per call at a random slot from 0 to 11 with a random material and counts
	/// it with addTotalGrid. It restarts itself by name until _noOfBonusBubble bubbles exist; the
	/// last call plays blow_b and sets Finish, so LateUpdate ends the game.
	/// </summary>
	public IEnumerator bonusRound(){
		
		yield return new WaitForSeconds(_bonusBubbleFreq);
		
		int bubblePos = Random.Range(0,12);
		
		GameObject go = (GameObject) Instantiate (bubbleObj);
		
		int bubbleColorRandom = Random.Range(0,bubbleColor.Length);
		Renderer bubbleRenderer = go.GetComponentInChildren<Renderer>();
		bubbleRenderer.material = bubbleColor[bubbleColorRandom];
		
		BubbleAnimationController bac = go.GetComponent<BubbleAnimationController>();		
		
		bac.StartAnimation(bubblePos, _currentRound, _stageSpeed, _mgBtnType, _currentStage);
		
		mgController.addTotalGrid();
		
		_currentBonusBall += 1;
		
		if(_currentBonusBall < _noOfBonusBubble){
			StartCoroutine("bonusRound");
			// LateUpdate has no branch for Bonus, so the frame loop waits while the chain of
			// coroutines runs.
			changeBubbleGameState(BubbleGameState.Bonus);
		}else{
			//Bubble Animation
			bonusBlowFinish();
			
			//Bubble Game End
			changeBubbleGameState(BubbleGameState.Finish);
			
		}
		
	}
	
	#endregion
	
	#region Normal Stage Method
	
	/// <summary>
	/// Called after the countdown and again from LateUpdate each time a round reaches Finish.
	/// Rounds continue while _currentRound &lt; _lastRound; with 5 action grids, rounds 0 to 4 play
	/// and the sixth call ends the level.
	/// </summary>
	public void stageRound(){
		
		if(_currentRound < _lastRound){
			
			//Blow Bubble
			bubbleReady();
					
		}else{
			//End The Level
			_isFinished = true;
			//Blower Animation
			playIdle();
			// The pause button stays disabled for the whole end sequence.
			mgController.disableOptionBtn();
			StartCoroutine("gameFinish");
		}
		
	}
	
	/// <summary>
	/// Waits 3 s (lastBubbleDelay), plays blow_happy, waits 1.5 s more, then asks the controller to
	/// show the result and returns to None.
	/// </summary>
	public IEnumerator gameFinish(){
		
		yield return new WaitForSeconds(lastBubbleDelay);
		playHappy();
		
		yield return new WaitForSeconds(finishDelay);

		//End Screen
		mgController.gameFinish(_mgBtnType);
		
		//Set Game State to none
		changeBubbleGameState(BubbleGameState.None);
	}
	
	
	/// <summary>
	/// A round with active grids plays blow_a and enters Ready. A round with none is skipped by
	/// advancing _currentRound and entering Skip; LateUpdate turns Skip into Finish once the clip
	/// ends, and the next stageRound call moves on.
	/// </summary>
	public void bubbleReady(){
		
		if(!_isBonusStage){
			//Check Whether Is It a Empty Round
			if(mgController.miniGameStage[_currentStage].actionGrid[_currentRound].activeGrid.Length > 0){
				//Bubble Animation
				animation.CrossFade("blow_a");
				bubbleBlower.CrossFade("blow_a");
				
				changeBubbleGameState(BubbleGameState.Ready);
			}else{
				//Empty Round
				emptyRound();
				_currentRound += 1;
				
				changeBubbleGameState(BubbleGameState.Skip);
			}
		}else{
			//Bubble Animation
			animation.CrossFade("blow_a");
			bubbleBlower.CrossFade("blow_a");
			
			changeBubbleGameState(BubbleGameState.Ready);
		}
		
	}
	
	/// <summary>
	/// Queued, so idle0 starts after whatever clip is playing.
	/// </summary>
	public void emptyRound(){
		animation.CrossFadeQueued("idle0");
	}
	
	
	public void playHappy(){
		animation.CrossFade("blow_happy");
		bubbleBlower.CrossFade("blow_happy");
	}
	
	public void playIdle(){
		animation.CrossFadeQueued("blow_idle");
		bubbleBlower.CrossFadeQueued("blow_idle");
	}
	
	/// <summary>
	/// Spawns one bubble per active grid of the current round at that grid's slot and counts each
	/// with addTotalGrid, which gives the controller's clear percentage its denominator. It then
	/// raises BubbleAnimated, advances the round and sets Playing, so LateUpdate waits for the
	/// queued blow_b to end.
	/// </summary>
	public void playBubble(){
		
		animation.CrossFadeQueued("blow_b");
		bubbleBlower.CrossFadeQueued("blow_b");
		AudioController.PlayOneShot(3);
				
		for(int bubbleIns = 0, noOfBubble = mgController.miniGameStage[_currentStage].actionGrid[_currentRound].activeGrid.Length; 
			bubbleIns < noOfBubble; bubbleIns++){
			
			int bubblePos = mgController.miniGameStage[_currentStage].actionGrid[_currentRound].activeGrid[bubbleIns].grid;
			
			GameObject go = (GameObject) Instantiate (bubbleObj);
			
			BubbleAnimationController bac = go.GetComponent<BubbleAnimationController>();		
			
			bac.StartAnimation(bubblePos, _currentRound, _stageSpeed, _mgBtnType, _currentStage);
			
			mgController.addTotalGrid();
		}
			
		if(BubbleAnimated != null){
			BubbleAnimated(_currentRound);
		}
			
		_currentRound += 1;
		
		changeBubbleGameState(BubbleGameState.Playing);
	}
	
	#endregion
	
	
	/// <summary>
	/// The Ready, Playing, Skip and None branches each wait until this object's animation stops
	/// playing, so clip lengths set the pace of the rounds.
	/// </summary>
	public void LateUpdate(){
		
		if(_currentBubbleGameState == BubbleGameState.Ready){
			
			// In a normal stage this spawns the round's bubbles; in bonus mode it starts the
			// looping blow and the first bonusRound.
			if(!animation.isPlaying){
				
				if(!_isBonusStage){
					playBubble();
				}else{
					//Bubble Animation
					bonusBlow();
					
					//First Round
					StartCoroutine("bonusRound");
				}
			}
			
		}else if(_currentBubbleGameState == BubbleGameState.Playing){
			
			if(!animation.isPlaying){
				changeBubbleGameState(BubbleGameState.Finish);
			}
			
		}else if(_currentBubbleGameState == BubbleGameState.Skip){
			
			if(!animation.isPlaying){
				changeBubbleGameState(BubbleGameState.Finish);
			}
			
		}
		else if(_currentBubbleGameState == BubbleGameState.Finish && !_isFinished){
			//Start Next Round
			if(!_isBonusStage){
				// Finish is acted on only while _isFinished is false, so the state can stay Finish
				// after the last round without the end sequence restarting.
				stageRound();
			}else{
				Debug.Log("Finish");
				_isFinished = true;
				//Blower Animation
				playIdle();
				
			    StartCoroutine("gameFinish");
			}
			
		}else if(_currentBubbleGameState == BubbleGameState.None){
			
			// Keeps the idle clip running between games by queueing it whenever nothing is
			// playing.
			if(!animation.isPlaying){
				
				//Play Default Blower Animation
				animation.CrossFadeQueued("blow_idle");
				bubbleBlower.CrossFadeQueued("blow_idle");
				
			}
			
		}
		
	}
	
	private void registerResetGameControllerListeners () {
		MiniGameController.GameReseted += gameReseted;
	}
		
	private void removeResetGameControlListener () {
		MiniGameController.GameReseted -= gameReseted;
	}
	
	/// <summary>
	/// Handles the controller's GameReseted event. It stops both clips and the countdown and bonus
	/// coroutines by name, hides the digits and returns to None, so LateUpdate only plays idle.
	/// </summary>
	private void gameReseted() {
		//Stop All Animation
		animation.Stop();
		bubbleBlower.Stop();
		StopCoroutine("gameStart");
		countDownOne.SetActiveRecursively(false);
		countDownTwo.SetActiveRecursively(false);
		countDownThree.SetActiveRecursively(false);
		StopCoroutine("bonusRound");

		changeBubbleGameState(BubbleGameState.None);
	}	
		
	private void registerBackToMainListeners () {
		MiniGameController.backMainScene += backMainScene;
	}
		
	private void removeBackToMainListener () {
		MiniGameController.backMainScene -= backMainScene;
	}
		
	/// <summary>
	/// Runs when the controller is about to load the main scene.
	/// </summary>
	private void backMainScene () {
		// REMOVE LISTENERES
		endListener();
	}
		
	/// <summary>
	/// Both handlers sit on static events, which would otherwise keep calling this instance after
	/// it leaves the scene.
	/// </summary>
	public void endListener () {
		removeBackToMainListener();
		removeResetGameControlListener();
	}	
	
}
