/*
 * Picks and chains the character's animation clips in response to game-mode, gesture, audio and
 * microphone events and to its own timers. Start looks up the controllers, subscribes to static
 * events from other components and reads the clip counts; all those subscriptions are removed
 * together when a scene change is signalled. Every clip goes through playAnimation, which records
 * its name. When a clip ends, side effects keyed by its name run first; if it was still the latest
 * clip, the next idle or hidden-idle clip is then chosen. Update advances the idle-to-hide and
 * hide timers while interaction is allowed, and counts plain idle time toward listening while the
 * recorder gate is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationResolver : MonoBehaviour
{

	public AnimationController ac;
	/// <summary>
	/// Set by playAnimation. animation_End compares the finished clip with it so that only the
	/// latest clip chains into the next idle, and PeekabooSurprised uses it to avoid restarting its
	/// own clip.
	/// </summary>
	private string _currentAnimation;	//current animation
	/// <summary>
	/// Holds the name passed by the audio event; when that clip ends, the audio flag is cleared
	/// only in Game mode.
	/// </summary>
	private string currentAudioAnimation;	//current animation who play audio
	public bool _isLoopAnimation;	//is looping Aniamtion
	public bool _isPeekaboo;	//is in peekaboo mode
	public bool _isIdle = true;	//is in idle mode
	public bool _canRecord = false;	//can record
	public bool _canInteractive = true;	//is can use recorder or teacher
	public bool _isInHappy;	// is in happy animation
	private GameController _gameController;	//game controller
	public GameMode currentGameMode;	//current game mode
	public IdleType currentIdleType;	//current idle type
	/// <summary>
	/// Recomputed on every playAnimation call and true only for the tired clip names, so Idle plays
	/// "tired_idle_start" again after any other clip.
	/// </summary>
	private bool _isStartedTiredAnimation;  //is started tired animation

	public UIDialogManager uiDialogManager;	//ui interface	
	private GamePlayButtonController _gamePlayButtonController;	//game play button controller
	private PlayModeAnimationState playModeAnimationState;	//is the state can play animation in play mode

	private InteractiveController interactiveController; //use to change eyes&mouth

	public GameObject musicEff;	//music effect
	public GameObject lipsEff;	//kiss effect
	private ParticleEmitter[] musicPE;	//music particle emitter
	private ParticleEmitter lipsPE;		//kiss particle emitter

	/// <summary>
	/// Gate read by Update each frame before counting toward listening. Mode, animation-state,
	/// audio, env-audio and button events all write it, and the most recent write decides.
	/// </summary>
	private bool _canActiveRecorder = false;	//is the pet can listen
	private bool _isListening = false;	//is listening

	private bool _isTired = false; //is current state tired

	private bool _isThinking = false;	//is inthinking
	private bool _isPlayingGestureAnimation = false;
	private bool _isPlayingAnimationAudio = false;

	private bool _endTalking = false;	//check if talking animation end ?
	private bool _isReplaying  = false;	//is in Replay mode

	//no. Of Animation
	private int noOfIdle;
	/// <summary>
	/// These counts are copied from GameController in initAnimationNo. Each is the exclusive upper
	/// bound given to Random.Range when picking a numbered clip, so a count of 3 picks a suffix
	/// from 0 to 2.
	/// </summary>
	private int noOfLHandShaking;
	private int noOfRHandShaking;
	private int noOfHappy;
	private int noOfLJump;
	private int noOfRJump;
	private int noOfTummy;
	private int noOfEighty;
	private int noOfNinty;
	private int noOfThinking;
	private int noOfPeekaboo;
	private int noOfTiredThinking;
	private int noOfTiredIdle;

	//random use
	private int _peekabooHideTimeLength = 15;	//peekaboo hide time length
	/// <summary>
	/// This value and _peekabooHideTimeLength are seconds, compared against timers advanced by
	/// Time.deltaTime.
	/// </summary>
	private int _idleToPeekabooHideTimeLength = 15;	//idle to peekaboo time length
	/// <summary>
	/// Seconds the pet must stay in plain idle with the gate open before StartListening is tried.
	/// </summary>
	private float _startRecTimeLength = 2f;	//start listening time long
	public int currentEighty;
	public int currentNinty;
	public int currentTiredThinking;
	public int currentThinking;
	/// <summary>
	/// Variant suffix shared by the hide, idle, surprised and return clip names, so one hide
	/// sequence always uses a single variant; chosen in idleEmotion.
	/// </summary>
	private int currentPeekabooType = 0;
	
	private float _idleTimer;	//idle timer
	private float _peekabooTimer; //peekaboo timer
	private float _readyRecTime;	//ready record time
	public float disolveTime = 1f;	//disolve time for bubble

	/// <summary>
	/// Counts consecutive plays of the base idle clip. With idleLoopPlayRandom at 3, Idle plays the
	/// base clip three times and then one random variant.
	/// </summary>
	private int idleLoop = 0; //the idle loop count
	private int idleLoopPlayRandom = 3; //idle loops before a random idle

	public GameObject bubbleIcon;	// bubble icon mesh
	public GameObject thinkingDisplayIcon;	//thinking display widget
	public Texture[] thinkingIcon;	//thinking icon

	/// <summary>
	/// GameObjects whose environment audio is playing; the recorder gate reopens only after this
	/// list is empty.
	/// </summary>
	public List<GameObject> envAnimationAudioPlaying = new List<GameObject>();

	public delegate void IdleType_EventHandler(IdleType it);
	/// <summary>
	/// Static event raised by ChangeIdleType with the new type.
	/// </summary>
	public static event IdleType_EventHandler IdleType_Change;

	public delegate void PlayingGestureAnimation_EventHandler(bool isPlaying);
	/// <summary>
	/// Raised with true when a ball clip starts and with false when it ends.
	/// </summary>
	public static event PlayingGestureAnimation_EventHandler playingGestureAnimation;

	// Use this for initialization
	public void Start ()
	{		
		// init runs first because every later step reads the controllers it finds by tag.
		init();
		initStatus();
		initRecorder();
		initBubble();
		initAnimationNo();
		initEff();
		initEff();
	}

	//init component
	public void init()
	{
		GameObject gameControllerObject = GameObject.FindWithTag("gameController");
		ac = GameObject.FindWithTag("mainChar").GetComponent<AnimationController>();
		_gameController = gameControllerObject.GetComponent<GameController>();
		_gamePlayButtonController = gameControllerObject.GetComponent<GamePlayButtonController>();
		uiDialogManager = this.GetComponentInChildren<UIDialogManager>();
		interactiveController = this.GetComponent<InteractiveController>();
	}

	//init Status
	public void initStatus()
	{
		// Each of these is a static event subscription. endListener removes the same set, so any
		// handler added here needs a matching removal there.
		registerChangeSceneListeners();
		registerAnimationListeners();
		registerGameModeListeners();		
		registerGestureListeners();
		registerPlayModeListeners();
		registerAnimationStatesListeners();
		registerIsNeedFinishAnimationListeners();
		registerPlayingAnimationAudioListeners();
		registerPlayingEnvAnimationAudioListeners();

		// When the save data disallows gifts, the component requests Game mode immediately after
		// registering.
		if(!_gameController.currentSaveData.canGift)
		{
			this._gameController.ChangeGameMode(GameMode.Game);
		}
	}

	// init for micRecorder
	public void initRecorder(){ MicRecorder.init(Listening, listenEnd, Replay, EndRecord); }
	
	// init bubble
	public void initBubble()
	{
		// Sets alpha to 0 with zero duration, so the thinking bubble starts hidden; the show and
		// hide methods fade it from there.
		iTween.ColorTo(bubbleIcon,iTween.Hash("a",0,"time",0));
	}

	//set no of animaiton
	public void initAnimationNo()
	{
		noOfIdle = _gameController.noOfAnimationType.noOfIdle;
		noOfLHandShaking = _gameController.noOfAnimationType.noOfLHandShaking;
		noOfRHandShaking = _gameController.noOfAnimationType.noOfRHandShaking;
		noOfHappy = _gameController.noOfAnimationType.noOfHappy;
		noOfLJump = _gameController.noOfAnimationType.noOfLJump;
		noOfRJump = _gameController.noOfAnimationType.noOfRJump;
		noOfTummy = _gameController.noOfAnimationType.noOfTummy;
		noOfEighty = _gameController.noOfAnimationType.noOfEightyMotion;
		noOfNinty = _gameController.noOfAnimationType.noOfNintyMotion;
		noOfThinking = _gameController.noOfAnimationType.noOfThinking;
		noOfPeekaboo = _gameController.noOfAnimationType.noOfPeekaboo;
		noOfTiredThinking = _gameController.noOfAnimationType.noOfTiredThinking;
		noOfTiredIdle = _gameController.noOfAnimationType.noOfTiredIdle;
	}

	//initial Eff
	public void initEff()
	{
		// Collects every emitter under musicEff so that switchMusicEff toggles them all together;
		// both effects start with emission off.
		musicPE = musicEff.GetComponentsInChildren<ParticleEmitter>();
		switchMusicEff(false);
		lipsPE = lipsEff.GetComponentInChildren<ParticleEmitter>();
		lipsPE.emit = false;
	}


	#region Register Animation Listeners
	// Animation Listeners
	void registerAnimationListeners()
	{
		// removeAnimationListeners unsubscribes a delegate built from the same method on the same
		// instance, which matches this one.
		AnimationController.Animation_End += new AnimationController.AnimationLoop_EventHandler(animation_End);
	}

	// remove Animation Listeners
	void removeAnimationListeners()
	{
		AnimationController.Animation_End -= new AnimationController.AnimationLoop_EventHandler(animation_End);
	}

	//when animation end
	void animation_End(string animationName)
	{
		// When the clip that carried audio ends, the recorder gate reopens only in Game mode; in
		// any other mode the gate stays closed and the audio flag stays set.
		if(_isPlayingAnimationAudio && currentAudioAnimation == animationName)
		{
			if(currentGameMode == GameMode.Game)
			{
				_canActiveRecorder = true;
				_isPlayingAnimationAudio = false;
			}
			else
			{
				_canActiveRecorder = false;
				_isPlayingAnimationAudio = true;
			}
		}

		// Runs before the latest-clip check. If a side effect starts a new clip, _currentAnimation
		// changes and the idle chaining below is skipped, so two clips are never started for one
		// end event.
		CheckPreviousAnimation(animationName);

		// An end event for an older clip is ignored here. In idle the next idle clip is picked, in
		// hideIdle the hidden clip replays, and in moving nothing is chained.
		if(_currentAnimation == animationName)
		{	
			if(currentIdleType == IdleType.idle)
			{
				Idle();
			}	
			else if(currentIdleType == IdleType.hideIdle)
			{
				PeekabooIdle();
			}
		}
	}
	#endregion

	/// <summary>
	/// Runs side effects for the clip that just ended. Food clips report the food type, peekaboo
	/// clips advance the hide sequence, and listen_start moves into the listen loop. Thinking clips
	/// fade the bubble, ball clips end the gesture, and music or special1 clips stop their
	/// particles. Any unlisted name does nothing.
	/// </summary>
	void CheckPreviousAnimation(string preAnimation)
	{
		switch(preAnimation)
		{
			case "applejuice":
				// The clip names and enum names differ: "snack" maps to FoodType.Cookie and
				// "lollipop" to FoodType.Lolipop.
				_gameController.setFood(FoodType.Juice);
				break;
			case "ice_cream":
				_gameController.setFood(FoodType.Ice_Cream);
				break;
			case "lollipop":
				_gameController.setFood(FoodType.Lolipop);
				break;
			case "milk":
				_gameController.setFood(FoodType.Milk);
				break;
			case "snack":
				_gameController.setFood(FoodType.Cookie);
				break;
			// Hide sequence: the end of hideN starts the hidden loop, the end of surprisedN starts
			// the return, and the end of returnN restores plain idle. Only suffixes 0 and 1 are
			// handled.
			case "peekaboo_hide0":
				PeekabooIdleStart();
				break;
			case "peekaboo_surprised0":
				PeekabooAppear();
				break;
			case "peekaboo_return0":
				PeekabooIdleFinish();
				break;
			case "peekaboo_hide1":
				PeekabooIdleStart();
				break;
			case "peekaboo_surprised1":
				PeekabooAppear();
				break;
			case "peekaboo_return1":
				PeekabooIdleFinish();
				break;
			case "listen_start":
				// listen_start chains into listen_loop unless _isReplaying is set.
				if(!_isReplaying)
				{
					listenLoop();
				}
				break;
			case "thinking0":
				hideThinkingBubble();
				break;
			case "thinking1":
				hideThinkingBubble();
				break;
			case "thinking2":
				hideThinkingBubble();
				break;
			case "tired_thinking0":
                hideThinkingBubble();
				break;
			case "tired_thinking1":
                hideThinkingBubble();
				break;
			case "tired_thinking2":
				hideThinkingBubble();
				break;	
			case "ball_play_left":
				finishGestureAnimation();
				break;
			case "ball_play_center":
				finishGestureAnimation();
				break;
			case "ball_play_right":
				finishGestureAnimation();
				break;	
			case "music0":
				switchMusicEff(false);
				break;
			case "music1":
				switchMusicEff(false);
				break;
			case "music2":
				switchMusicEff(false);
				break;
			case "music3":
				switchMusicEff(false);
				break;
			case "music4":
				switchMusicEff(false);
				break;
			case "music5":
				switchMusicEff(false);
				break;
			case "music6":
				switchMusicEff(false);
				break;
			case "music7":
				switchMusicEff(false);
				break;
			case "special1":
				lipsPE.emit = false;
				break;
			default:
				break;
		}
	}

	#region Register GameMode Listeners

	void registerGameModeListeners()
	{
		GameController.GameMode_Change += new GameController.GameMode_EventHandler(gameMode_Change);
	}

	void removeGameModeListener()
	{
		GameController.GameMode_Change -= new GameController.GameMode_EventHandler(gameMode_Change);
	}

	void gameMode_Change(GameMode gm)
	{
		// Stored for later checks in animation_End, in the Game-only touch actions and in
		// PeekabooIdleFinish.
		currentGameMode = gm;
		switch(gm)
		{
			// Feeding and special modes reset the idle timer so the pet does not hide right
			// afterwards, and they close both gates.
			case GameMode.DrinkMode:
				resetIdleTimer();
				_canActiveRecorder = false;
				_canInteractive = false;
				break;
			case GameMode.FoodMode:
				resetIdleTimer();
				_canActiveRecorder = false;
				_canInteractive = false;
				break;
			case GameMode.SpecialMode:
				resetIdleTimer();
				_canActiveRecorder = false;
				_canInteractive = false;
				break;
			// Game is the only mode that opens both gates.
			case GameMode.Game:
				_canActiveRecorder = true;
				_canInteractive = true;
				break;
			// Menu, shop, pop-up and similar modes also stop the microphone and reset the
			// listening wait.
			case GameMode.ItemShop:
				_canActiveRecorder = false;
				_canInteractive = false;
				EndListening();
				break;
			// ItemTraining closes the recorder gate but leaves _canInteractive unchanged; Training
			// changes nothing at all.
			case GameMode.ItemTraining:
				_canActiveRecorder = false;
				EndListening();
				break;
			case GameMode.Option:
				_canActiveRecorder = false;
				_canInteractive = false;
				EndListening();
				break;
			case GameMode.PurchaseFood:
				_canActiveRecorder = false;
				_canInteractive = false;
				EndListening();
				break;
			case GameMode.PurchaseItem:
				_canActiveRecorder = false;
				_canInteractive = false;
				EndListening();
				break;
			case GameMode.Training:
				break;
			case GameMode.PopUp:
				_canInteractive = false;
				_canActiveRecorder = false;
				EndListening();
				break;
			// Only the recorder is blocked here; the idle timers keep running if interaction was
			// already allowed.
			case GameMode.PlayingAnimation:
				_canActiveRecorder = false;
				break;
			case GameMode.PlayingGameMode:
				_canActiveRecorder = false;
				_canInteractive = false;
				EndListening();
				break;
			case GameMode.MoreGame:
				_canActiveRecorder = false;
				_canInteractive = false;
				EndListening();
				break;
			case GameMode.Tutor:
				_canActiveRecorder = false;
				_canInteractive = false;
				EndListening();
				break;
		}
	}

	#endregion

	#region Register AnimationStates Listeners
	void registerAnimationStatesListeners()
	{
		AnimationController.Animation_States += new AnimationController.AnimationState_EventHandler(animation_States);
	}

	void removeAnimationStatesListener()
	{
		AnimationController.Animation_States -= new AnimationController.AnimationState_EventHandler(animation_States);
	}

	/// <summary>
	/// Animation-state events open or close the recorder gate; any other state leaves it unchanged.
	/// </summary>
	void animation_States (AnimationStates aniStates)
	{
		switch(aniStates)
		{
			case AnimationStates.AnimationPlaying:
				_canActiveRecorder = false;
				break;
			case AnimationStates.AnimationEnd:
				_canActiveRecorder = true;
				break;
		}
	}
	#endregion

	#region Register PlayMode Listeners

	void registerPlayModeListeners()
	{
		PlayModeObjAnimationController.PlayModeState += new PlayModeObjAnimationController.PlayMode_EventHandler(playModeState);
	}

	void removePlayModeListener()
	{
		PlayModeObjAnimationController.PlayModeState -= new PlayModeObjAnimationController.PlayMode_EventHandler(playModeState);
	}

	void playModeState(PlayModeAnimationState pas)
	{
		// Cached so that gesture_motion accepts a throw only while this is Ready.
		playModeAnimationState = pas;
	}
	#endregion

	#region Register Gesture Listeners

	void registerGestureListeners()
	{
		GestureRegconition.GestureMatch += new GestureRegconition.GestureRegGestureEvent(gesture_motion);
	}

	void removeGestureListener()
	{
		GestureRegconition.GestureMatch -= new GestureRegconition.GestureRegGestureEvent(gesture_motion);
	}

	void gesture_motion(GestureMatchInfo gmi)
	{
		// A new ball gesture is ignored while a ball clip plays; the flag clears when a
		// ball_play_* clip ends. An unknown gesture description does nothing.
		if(!_isPlayingGestureAnimation && playModeAnimationState == PlayModeAnimationState.Ready)
		{
			switch(gmi.gesture.desc)
			{
				case "ballleft":
					playBall("left");
					break;
				case "ballmid":
					playBall("mid");
					break;
				case "ballright":
					playBall("right");
					break;
			}
		}
	}

	#endregion

	#region Register IsNeedFinishAnimation Listeners
	void registerIsNeedFinishAnimationListeners()
	{
		GamePlayButtonController.NeedFinishAnimation += new GamePlayButtonController.NeedFinishAnimation_EventHandler(needFinishAnimation);
	}

	void removeIsNeedFinishAnimationListeners()
	{
		GamePlayButtonController.NeedFinishAnimation -= new GamePlayButtonController.NeedFinishAnimation_EventHandler(needFinishAnimation);
	}

	/// <summary>
	/// When a finish is needed, listening stops and the gate closes; otherwise the gate reopens.
	/// </summary>
	void needFinishAnimation(bool isNeed)
	{
		if(isNeed)
		{
			EndListening();
			_canActiveRecorder = false;
		}
		else if(!isNeed)
		{
			_canActiveRecorder = true;
		}
	}
	#endregion

	#region Register PlayingAnimationAudio Listeners

	void registerPlayingAnimationAudioListeners()
	{
		AnimationAudioManager.PlayingAnimationAudio += new AnimationAudioManager.PlayingAnimationAuido_EventHandler(playingAnimationAudio);
	}

	void removePlayingAnimationAudioListeners()
	{
		AnimationAudioManager.PlayingAnimationAudio -= new AnimationAudioManager.PlayingAnimationAuido_EventHandler(playingAnimationAudio);
	}

	/// <summary>
	/// Stops listening and closes the gate, and remembers the clip so that animation_End can reopen
	/// the gate when that clip ends.
	/// </summary>
	void playingAnimationAudio(string animationName)
	{
		EndListening();
		currentAudioAnimation = animationName;
		_isPlayingAnimationAudio = true;
		_canActiveRecorder = false;
	}

	#endregion

	#region Register PlayingEnvAnimationAudio Listeners
	void registerPlayingEnvAnimationAudioListeners()
	{
		EnvAnimationController.PlayingEnvAnimationAudio += new EnvAnimationController.PlayingEnvAnimationAuido_EventHandler(playingEnvAnimationAudio);
	}

	void removePlayingEnvAnimationAudioListeners()
	{
		EnvAnimationController.PlayingEnvAnimationAudio -= new EnvAnimationController.PlayingEnvAnimationAuido_EventHandler(playingEnvAnimationAudio);
	}

	/// <summary>
	/// Tracks environment audio per object. A start adds the object once and closes the gate. A
	/// stop removes it and reopens the gate only when no objects remain and the mode is Game. For
	/// example, if two objects start and one stops, the gate stays closed; when the second stops in
	/// Game mode, the gate opens. Stop events for objects that are not in the list are ignored.
	/// </summary>
	void playingEnvAnimationAudio(bool isPlaying,GameObject go)
	{
		switch(isPlaying)
		{
			case false:
				if(this.envAnimationAudioPlaying.Contains(go))
				{
					Debug.Log("finish env animation "+go);
					this.envAnimationAudioPlaying.Remove(go);
					if(this.envAnimationAudioPlaying.Count <=0)
					{	
						if(currentGameMode == GameMode.Game)
						{
							Debug.Log("finish all env animation");
							_canActiveRecorder = true;
						}
						else
						{
							Debug.Log("not in game mode but finish env animation");
							_canActiveRecorder = false;
						}
					}
					else
					{	
						Debug.Log("havent finish all env animation");
						_canActiveRecorder = false;
					}
				}
				break;
			case true:
				if(!this.envAnimationAudioPlaying.Contains(go))
				{
					Debug.Log("Playing env animation "+go);
					this.envAnimationAudioPlaying.Add(go);
					_canActiveRecorder = false;
				}
				break;
		}
	}
	#endregion
	//update
	void Update () 
	{
		// The idle and peekaboo timers advance only while interaction is allowed, so the hide
		// countdown pauses while interaction is off.
		if(_canInteractive)
		{
			idleEmotion();	
			PeekabooEmotion();
		}

		if(_canActiveRecorder)
		{
			CheckCanRecord();
		}
	}

	//check canRecord
	void CheckCanRecord()
	{
		// Waits for plain idle and adds frame time. After more than _startRecTimeLength (2 s) it
		// sets _canRecord, which blocks further calls until resetReadyRecTime clears it.
		if(_isIdle && currentIdleType == IdleType.idle)
		{
			if(!_canRecord)
			{
				// Not reset when idle is interrupted; only EndListening or EndRecord zeroes it.
				_readyRecTime += Time.deltaTime;
				if(_readyRecTime > _startRecTimeLength)
				{
					_canRecord = true;
					StartListening();
				}
			}
		}		
	}

	public IdleType getIdleType()
	{
		return currentIdleType;
	}

	//reset Ready Rec Time
	void resetReadyRecTime()
	{
		_canRecord = false;
		_readyRecTime = 0;
	}

	//idle emotion
	void idleEmotion ()
	{
		// Counts idle time only while emotion is above the sad value. After more than
		// _idleToPeekabooHideTimeLength seconds a random variant is chosen and the pet hides.
		// IdleAction then clears _isIdle and resets the timer, so this fires once per idle
		// stretch.
		if(_gameController.getCurrentEmotion() > _gameController.sadValue && _isIdle)
		{
			_idleTimer += Time.deltaTime;
			if(_idleTimer > _idleToPeekabooHideTimeLength)
			{
				// Integer Random.Range excludes the upper bound, so with noOfPeekaboo at 2 the
				// variant is 0 or 1.
				currentPeekabooType = Random.Range(0, noOfPeekaboo);

				EndListening() ;

				IdleAction();//hideidle	
			}
		}
	}

	void IdleAction()
	{
		changeIsIdle(false);
		PeekabooHide();
	}

	public int peekabooPlace()
	{
		return currentPeekabooType;
	}

	//peekaboo Emotion
	void PeekabooEmotion()
	{
		// Counts hidden time; after _peekabooHideTimeLength seconds the pet comes back on its own.
		// PeekabooAppear clears _isPeekaboo so this fires once. The return clip sets the type to
		// moving, and then it is set to idle here.
		if(_isPeekaboo)
		{
			_peekabooTimer += Time.deltaTime;
			if(_peekabooTimer > _peekabooHideTimeLength)
			{
				PeekabooAppear();
				ChangeIdleType(IdleType.idle);
			}
		}
	}

	//start peekaboo
	void PeekabooIdleStart()
	{
		// Called when the hide clip ends. It starts the hidden loop, stops listening, restarts the
		// hide timer and sets _isPeekaboo so that PeekabooEmotion begins counting.
		PeekabooIdle();
		EndListening();
		resetPeekabooTimer();
		_isPeekaboo = true;
		_isIdle = false;
	}

	//peekaboo appear
	void PeekabooAppear()
	{
		_isPeekaboo = false;
		PeekabooReturn();
	}

	//finish
	void PeekabooIdleFinish()
	{
		// Called when the return clip ends. It resets the idle timer so the next hide waits a full
		// period and restores the game buttons and camera unless in PlayingGameMode. It then
		// resumes idle.
		_isPeekaboo = false;
		resetIdleTimer();
		if(currentGameMode != GameMode.PlayingGameMode)
		{
			uiDialogManager.buttonDisplay(ButtonMode.GameMode);
			_gamePlayButtonController.changeCamMode(RotateCamMode.GameCam);
		}
		Idle();
		ChangeIdleType(IdleType.idle);
	}

	//reset
	void resetIdleTimer()
	{
		_idleTimer = 0;
	}

	//reset
	void resetPeekabooTimer()
	{
		_peekabooTimer = 0;
	}

	//change idle type
	public void ChangeIdleType(IdleType it)
	{
		currentIdleType = it;
		// The null check skips the call when the event has no subscribers.
		if(IdleType_Change!=null)
		{
			IdleType_Change(it);
		}
	}

	public void StartListening()
	{
		// Starting depends on GameController.getCanListen. Because _canRecord is already set, a
		// refusal is not retried until the wait is reset.
		if(_gameController.getCanListen()) MicRecorder.startListening();
	}

	public void EndRecord()
	{
		// Recorder end callback. It resets the listening wait so that CheckCanRecord can count
		// again, and re-enables SFX audio, which Listening turned off, only in plain idle.
		resetReadyRecTime();
		if(currentIdleType == IdleType.idle)
		{
			ControlAudioSource(true);
		}
	}

	public void EndListening()
	{
		// Because the wait is reset, CheckCanRecord must count the full delay again before
		// listening restarts.
		resetReadyRecTime();
		MicRecorder.stopListening();
	}

	//play animation
	public void playAnimation(string animationName)
	{
		// Every clip goes through here so that the tired flag and _currentAnimation match what is
		// playing; animation_End relies on _currentAnimation.
		ac.playAnimation(animationName);
		checkTiredAnimationStart(animationName);
		_currentAnimation = animationName;
	}

	public void checkTiredAnimationStart(string animationName)
	{
		// Only these seven names count as tired clips; any other clip clears the flag.
		if(animationName == "tired_idle_start" || animationName == "tired_idle0" || animationName == "tired_idle1" || animationName == "tired_idle2" || animationName == "tired_thinking0" || animationName == "tired_thinking1" || animationName == "tired_thinking2")
		{
			_isStartedTiredAnimation = true;
		}
		else
		{
			_isStartedTiredAnimation = false;
		}
	}

	public void stopAnimation(string animationName)
	{
		ac.stopAnimation(animationName);
	}


	//left hand shaking
	public void LHandShaking()
	{
		// Touch reactions play only in Game mode. Each one stops listening, reports the touch and
		// picks a random numbered clip; with noOfLHandShaking at 3, that is "L_hand0" to
		// "L_hand2".
		if(currentGameMode == GameMode.Game)
		{
			changeIsIdle(false);
			EndListening();
			touchPetOtherPart();
			int ranNo = Random.Range(0,noOfLHandShaking);
			playAnimation("L_hand"+ranNo);
		}
	}

	//right hand shaking
	public void RHandShaking()
	{
		if(currentGameMode == GameMode.Game)
		{
			changeIsIdle(false);
			EndListening();
			touchPetOtherPart();
			int ranNo = Random.Range(0,noOfRHandShaking);
			playAnimation("R_hand"+ranNo);
		}
	}

	//left Jump
	public void LJump()
	{
		if(currentGameMode == GameMode.Game)
		{
			changeIsIdle(false);
			EndListening();
			touchPetOtherPart();
			int ranNo = Random.Range(0,noOfLJump);
			playAnimation("L_foot"+ranNo);
		}
	}

	//right jump
	public void RJump()
	{
		if(currentGameMode == GameMode.Game){
			changeIsIdle(false);
			EndListening();
			touchPetOtherPart();
			int ranNo = Random.Range(0,noOfRJump);
			playAnimation("R_foot"+ranNo);
		}
	}

	//happy
	public void Happy()
	{
		// _isInHappy blocks repeats until DisableLoopAnimation clears it.
		if(currentGameMode == GameMode.Game && !_isInHappy)
		{
			changeIsIdle(false);
			EndListening();
			int ranNo = Random.Range(0,noOfHappy);
			playAnimation("happy"+ranNo);
			_isInHappy = true;
		}
	}

	//tummy
	public void Tummy()
	{
		if(currentGameMode == GameMode.Game)
		{
			changeIsIdle(false);
			EndListening();
			touchPetOtherPart();
			int ranNo = Random.Range(0,noOfTummy);
			playAnimation("tummy"+ranNo);
			_gameController.setTouchHead();
		}
	}


	//idle
	public void Idle()
	{	
		// Marks idle without touching the timers, so the idle-to-hide countdown carries on.
		changeIsIdle(true);
	
		string ani;
		// At or below the sad value the tired set is used. Variant picks start at 1, so with
		// noOfIdle at 4, Random.Range(1,4) gives idle1 to idle3. The sequence is idle0 three
		// times, then one variant, and then idleLoop returns to 0; the same counter serves both
		// branches.
		if(_gameController.petEmotion <= _gameController.sadValue)
		{

			if(!_isStartedTiredAnimation)
			{
				// Played when entering the tired set; playAnimation keeps the flag true because
				// this name is in its tired list.
				ani = "tired_idle_start"; 
				_isStartedTiredAnimation= true;
			}
			else if(idleLoop < idleLoopPlayRandom)
			{
				ani = "tired_idle0";
				idleLoop++;
			}
			else
			{
			
				int ranNo = Random.Range(1,noOfTiredIdle);
				ani = "tired_idle"+ranNo;
				idleLoop=0;
			}

		}
		else
		{
			if(idleLoop < idleLoopPlayRandom)
			{
				ani = "idle0";
				idleLoop++;
			}else
			{
			
				int ranNo = Random.Range(1,noOfIdle);
				ani = "idle"+ranNo;
				idleLoop=0;
			}

		}

		playAnimation(ani);
	}

	//peekaboo Hide
	public void PeekabooHide()
	{
		// Stops listening, switches to the rotating camera and the hide-mode buttons, and sets the
		// type to moving so that animation_End chains no idle clip after the hide clip.
		_canRecord = false;
		_isIdle = false;
		EndListening();
		playAnimation("peekaboo_hide"+currentPeekabooType);
		_gamePlayButtonController.changeCamMode(RotateCamMode.RotateCam);
		uiDialogManager.buttonDisplay(ButtonMode.PetHideMode);
		ChangeIdleType(IdleType.moving);
	}

	//return
	public void PeekabooReturn()
	{
		// Setting moving stops the hidden loop from replaying, and the button controller is passed
		// false for the finish mode.
		string ani = "peekaboo_return"+currentPeekabooType;
		ChangeIdleType(IdleType.moving);
		playAnimation(ani);
		_gamePlayButtonController.changeToNeedFinishAnimationMode(false);
	}

	//peekaboo idle
	public void PeekabooIdle()
	{
		// Setting hideIdle makes animation_End replay this clip each time it ends.
		playAnimation("peekaboo_idle"+currentPeekabooType);
		ChangeIdleType(IdleType.hideIdle);
	}

	//when go out
	public void PeekabooSurprised()
	{
		string ani = "peekaboo_surprised"+currentPeekabooType;
		// The guard keeps repeated calls from restarting the surprised clip, so setPeekaboo is
		// called once per find.
		if(_currentAnimation != ani)
		{
			playAnimation(ani);
			_gameController.setPeekaboo();
			_isPeekaboo = false;
			ChangeIdleType(IdleType.moving);
		}
	}

	//eat ice cream
	public void EatIceCream()
	{
		changeIsIdle(false);
		EndListening();
		playAnimation("ice_cream");
		FlurryController.LogEvent("Animation - Eat Ice-Cream");
	}

	//eat snack
	public void EatSnack()
	{
		// When the food is not allowed, the pet thinks instead; lollipop and juice simply do
		// nothing in that case.
		if(_gameController.canEat(FoodType.Cookie))
		{
			changeIsIdle(false);
			EndListening();
			playAnimation("snack");
			FlurryController.LogEvent("Animation - Eat Cookie");
		}
		else
		{
			Thinking();
		}
	}

	//eat lollipop
	public void EatLollipop()
	{
		if(_gameController.canEat(FoodType.Lolipop))
		{
			changeIsIdle(false);
			EndListening();
			playAnimation("lollipop");
			FlurryController.LogEvent("Animation - Eat Lollipop");
		}
	}

	//drink milk
	public void DrinkMilk()
	{
		if(_gameController.canEat(FoodType.Milk))
		{
			changeIsIdle(false);
			EndListening();
			playAnimation("milk");
			FlurryController.LogEvent("Animation - Drink Milk");
		}	
		else
		{
			Thinking();
		}
	}

	//drink  apple juice
	public void DrinkAppleJuice()
	{
		if(_gameController.canEat(FoodType.Juice))
		{
			changeIsIdle(false);
			EndListening();
			playAnimation("applejuice");
			FlurryController.LogEvent("Animation - Drink Juice");
		}
	}

	//do special 80 percentage
	public void doSpecialEighty()
	{
		// canFirstSpecial gates the special clip; otherwise Thinking plays.
		if(_gameController.canFirstSpecial())
		{
			changeIsIdle(false);
			EndListening();
			// Stored so that getEightyDoingAnimation reports the same clip. Variant 1 also turns
			// on the kiss particles, which the "special1" end case turns off.
			currentEighty = Random.Range(0,noOfEighty);
			playAnimation("special"+currentEighty);
			GameController.completeTapjoyAction(CurrentPlatformSetting.tapjoyPlayPerActionIDs[0]);
			Debug.Log(CurrentPlatformSetting.tapjoyPlayPerActionIDs[0]);
			FlurryController.LogEvent("Animation - Play Eighty Percentage Animation");

			if(currentEighty == 1)
			{
				lipsPE.emit = true;
			}
		}
		else
		{
			Thinking();
		}
	}

	public string getEightyDoingAnimation()
	{
		string doingAnimation;
		// Reports the clip doSpecialEighty would have played, falling back to the thinking clip
		// chosen when the special is not allowed.
		if(_gameController.canFirstSpecial())
		{
			doingAnimation = "special"+currentEighty;
		}
		else
		{
			doingAnimation = getCurrentThinking();
		}
		return doingAnimation;
	}

	public string getNintyDoingAnimation()
	{
		string doingAnimation;
		if(_gameController.canSecondSpecial())
		{
			doingAnimation = "music"+currentNinty;
		}
		else
		{
			doingAnimation = getCurrentThinking();
		}
		return doingAnimation;
	}

	//do special ninty percentaage
	public void doSpecialNinty()
	{
		if(_gameController.canSecondSpecial())
		{
			changeIsIdle(false);
			EndListening();
			// Stored for getNintyDoingAnimation. The music particles turned on below are turned
			// off when any clip from music0 to music7 ends.
			currentNinty = Random.Range(0,noOfNinty);
			playAnimation("music"+currentNinty);
			GameController.completeTapjoyAction(CurrentPlatformSetting.tapjoyPlayPerActionIDs[1]);
			Debug.Log(CurrentPlatformSetting.tapjoyPlayPerActionIDs[1]);
			FlurryController.LogEvent("Animation - Play Ninty PerCentage Animation");
			switchMusicEff(true);
		}
		else
		{
			Thinking();
		}
	}

	public void switchMusicEff(bool isOn)
	{
		// Sets each emitter gathered in initEff, so initEff must have run first.
		for(int i = 0; i<musicPE.Length ; i++)
		{
			musicPE[i].emit = isOn;
		}
	}

	//doing thinking
	public void Thinking()
	{
		changeIsIdle(false);
		EndListening();

		// Emotion strictly below the sad value uses tired thinking. _isTired and the chosen index
		// let getCurrentThinking rebuild the clip name later.
		if(_gameController.getCurrentEmotion() < _gameController.sadValue)
		{
			_isTired = true;
			currentTiredThinking = Random.Range(0,noOfTiredThinking);
			playAnimation("tired_thinking"+currentTiredThinking);
			FlurryController.LogEvent("Animation - Play Tried Thinking");

		}
		else
		{

			_isTired = false;
			currentThinking = Random.Range(0,noOfThinking);
			playAnimation("thinking"+currentThinking);
			FlurryController.LogEvent("Animation - Play Thinking");

		}
		// The bubble fades out when the thinking clip ends, through CheckPreviousAnimation.
		showThinkingBubble();
	}

	public string getCurrentThinking()
	{
		if(_isTired)
		{
			return "tired_thinking"+currentTiredThinking;
		}
		else
		{
			return "thinking"+currentThinking;
		}
	}

	void touchPetOtherPart()
	{
		_gameController.setTouchHead();
	}

	//show thinking bubble
	public void showThinkingBubble()
	{
		// _isThinking stops a repeat call from choosing a new icon while the bubble is shown. The
		// index from Random.Range(0, Length) stays inside the array.
		if(!_isThinking)
		{
			int ran = Random.Range(0,thinkingIcon.Length);
			thinkingDisplayIcon.renderer.material.mainTexture = thinkingIcon[ran];
			iTween.ColorTo(bubbleIcon,iTween.Hash("a",1,"time",disolveTime));
			_isThinking = true;
		}
	}

	//hide thinking bubble
	public void hideThinkingBubble()
	{
		if(_isThinking)
		{
			iTween.ColorTo(bubbleIcon,iTween.Hash("a",0,"time",disolveTime));
			_isThinking = false;
		}

	}

	

	//listen
	public void Listening()
	{
		// Recorder start callback. It leaves idle, which pauses CheckCanRecord, and turns off SFX
		// until EndRecord. It then plays listen_start, whose end chains into listen_loop.
		changeIsIdle(false);	
		ControlAudioSource(false);	
		playAnimation("listen_start");

	}

	//listen
	public void listenLoop()
	{

		playAnimation("listen_loop");
	}

	//listen end
	public void listenEnd()
	{
		playAnimation("listen_end");
	}

	//replay
	public void Replay()
	{
		// Recorder playback callback; leaving idle keeps CheckCanRecord from counting while the
		// talking clip plays.
		changeIsIdle(false);
		playAnimation("talking");
		FlurryController.LogEvent("Talking Function - Replay");
	}

	//change clothes
	public void changeClothes()
	{
		playAnimation("changeclothes0");
	}

	public void changeBackground()
	{
		playAnimation("changeroom0");
	}

	//ball
	public void playBall(string side)
	{
		// Each side logs an event, reports the play to GameController, starts its clip, raises the
		// event with true and blocks further gestures. An unknown side does nothing.
		switch(side)
		{
			case "left":
				FlurryController.LogEvent("Ball Mode - Playing Left");
				_gameController.setPlayBall();
				playAnimation("ball_play_left");
				if(playingGestureAnimation!=null)
				{
					playingGestureAnimation(true);
				}
				_isPlayingGestureAnimation = true;
				break;
			case "right":
				FlurryController.LogEvent("Ball Mode - Playing Right");
				_gameController.setPlayBall();
				playAnimation("ball_play_right");
				if(playingGestureAnimation!=null)
				{
					playingGestureAnimation(true);
				}
				_isPlayingGestureAnimation = true;
				break;
			case "mid":
				FlurryController.LogEvent("Ball Mode - Playing Mid");
				_gameController.setPlayBall();
				playAnimation("ball_play_center");
				if(playingGestureAnimation!=null)
				{
					playingGestureAnimation(true);
				}
				_isPlayingGestureAnimation = true;
				break;
		}
	}

	public void finishGestureAnimation()
	{
		// Raises false only when a ball clip was in progress.
		if(_isPlayingGestureAnimation)
		{
			if(playingGestureAnimation!=null)
			{
				playingGestureAnimation(false);
			}
			_isPlayingGestureAnimation = false;
		}
	}

	public void changeIsIdle(bool isIdle)
	{
		switch(isIdle)
		{
		// Leaving idle also ends peekaboo and restarts the idle timer.
		case false:
			_isIdle = false;
			_isPeekaboo = false;
			resetIdleTimer();
			break;
		case true:
			_isIdle = true;
			break;
		}
	}

	//enable looping
	public void EnableLoopAnimation()
	{
		_isLoopAnimation = true;
	}

	//disable looping
	public void DisableLoopAnimation()
	{
		_isLoopAnimation = false;
		_isInHappy = false;
	}

	public void switchRecordingMode(bool isOn)
	{
		// Off stops listening and closes the gate. On opens the gate and marks idle so that
		// CheckCanRecord can start counting.
		switch(isOn)
		{
		case false:
			EndListening();
			_canActiveRecorder = false;
			break;
		case true:
			_canActiveRecorder = true;
			changeIsIdle(true);
			break;
		}
	}

	//audio on and off
	public void ControlAudioSource(bool isOn)
	{
		// Toggles the shared SFX source from AudioController through its enabled flag.
		AudioSource audio = AudioController.GetSFXAudioSource();
		if(isOn)
		{
			audio.enabled = true;
		}else
		{
			audio.enabled = false;
		}
	}

		#region Register ChangeScene Listener

	void registerChangeSceneListeners()
	{
		GamePlayButtonController.changeScene += new GamePlayButtonController.ChangeSceneEventHandler(changeScene);
	}

	void removeChangeSceneListener()
	{
		GamePlayButtonController.changeScene -= new GamePlayButtonController.ChangeSceneEventHandler(changeScene);
	}

	/// <summary>
	/// On a scene change everything is unsubscribed, so the static events stop calling this
	/// component.
	/// </summary>
	void changeScene()
	{
		endListener();
	}
	#endregion

	/// <summary>
	/// Removes every subscription made in initStatus; the static events would otherwise keep
	/// calling this instance after it is gone.
	/// </summary>
	public void endListener()
	{
		removeChangeSceneListener();
		removeAnimationListeners();
		removeGameModeListener();
		removeGestureListener();
		removePlayModeListener();
		removeAnimationStatesListener();
		removeIsNeedFinishAnimationListeners();
		removePlayingAnimationAudioListeners();
		removePlayingEnvAnimationAudioListeners();
	}
}
