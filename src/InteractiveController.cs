/*
 * Turns touches, reported by detectors per body part or screen area, into pet animation requests
 * on AnimationResolver. _im holds the part claimed at touch begin, and _touchStatus says whether a
 * touch is in progress. canInteractive gates every request and is rewritten by static events from
 * GameController (game mode), AnimationResolver (idle type), AnimationController (animation state)
 * and GamePlayButtonController (need-finish). When emotion is at or below sadValue, touches
 * request Thinking instead, and the _isThinking lock holds until a thinking clip ends. Start
 * subscribes to all these events, and scene change or destruction removes them.
 */
using UnityEngine;
using System.Collections;

public class InteractiveController : MonoBehaviour 
{
	private enum TouchStatus
	{
		NoTouch,
		Touching
	};
	
	//get Finger touch;
	private TouchStatus _touchStatus;
	private GameController _gameController;
	
	public bool canInteractive = true;
	public AnimationResolver animationResolver;
	/// <summary>
	/// Seconds of head stroking needed before one emotion increase; see touchPet.
	/// </summary>
	private float touchToIncreaseEmotionTime = 0.3f;
	
	private InteractionMovement _im;

	#region touch head
	
	private Vector3 _touchMovement;
	private Vector3 _touchStart;
	private float _startTouchTime;
	private float _touchTime;
	
	#endregion
	/// <summary>
	/// Set when Thinking has been requested, so further sad touches do not restart it until a
	/// thinking clip ends.
	/// </summary>
	private bool _isThinking ;
	
	#region GameMode
	private IdleType idleType;
	private bool _isPopuping;
	private bool _isTutor;
	#endregion
	
	#region Animation
	public GamePlayButtonController gamePlayButtonController;
	public bool isIdle = true;
	private bool _needFinishAnimation;
	public bool isLoopAnimation;
	/// <summary>
	/// Re-armed at each head touch begin and cleared after setTouchHead runs, so one touch raises
	/// emotion at most once.
	/// </summary>
	private bool _canTouchAddEmotion = true;
	/// <summary>
	/// True only in hideIdle. It blocks body-part animations and enables the peekaboo trees.
	/// </summary>
	private bool _canEnvInteractive = false;
	
	#endregion
	
	
	#region Data to recognize touch environment
	
	/// <summary>
	/// Index of the touched tree, compared with animationResolver.peekabooPlace().
	/// </summary>
	private int currentpeekabo = 0;
	
	#endregion
	/// <summary>
	/// init must run first, because checkGameMode and the handlers read _gameController.
	/// </summary>
	void Start()
	{
		this.init();
		this.initTouchStatus();
		this.checkGameMode();
		this.registerChangeSceneListeners();
		this.registerGameModeListeners();
		this.registerIdleModeListeners();
		this.registerAnimationListeners();
		this.registerAnimationStatesListeners();
		this.registerIsNeedFinishAnimationListeners();
	}
	private void init()
	{
		// Needs an object tagged "gameController" with a GameController; with none, gameControllerGO is null and
		// the GetComponent call throws.
		GameObject gameControllerGO = GameObject.FindWithTag("gameController");
		animationResolver = GetComponent<AnimationResolver>();
		_gameController = gameControllerGO.GetComponent<GameController>();
	}
	private void initCam()
	{
	}
	private void initTouchStatus()
	{
		this.ChangeTouchStatus(TouchStatus.NoTouch);
	}
	private void checkGameMode()
	{
		// A pending gift turns full-screen touches into gift clicks from the start.
		if(_gameController.currentSaveData.canGift)
		{
			_isPopuping = true;
		}else{
			_isPopuping = false;
		}
	}
	/// <summary>
	/// The head waits for movement before animating, other body parts start their animation at
	/// touch begin, and the trees go to Surprise.
	/// </summary>
	public void beginAction(InteractionMovement interactionMovement,FingerTouch fingerTouch)
	{
		switch (interactionMovement) {
		case InteractionMovement.Head:
			this.touchHeadBegin(fingerTouch);
			break;
		case InteractionMovement.LHand:
			Debug.Log("touch Left Hand");
			this.ChangeIM(interactionMovement);
			LHandShaking();
			break;
		case InteractionMovement.RHand:
			this.ChangeIM(interactionMovement);
			RHandShaking();
			break;
		case InteractionMovement.LFoot:
			this.ChangeIM(interactionMovement);
			LJump();
			break;
		case InteractionMovement.RFoot:
			this.ChangeIM(interactionMovement);
			RJump();
			break;
		case InteractionMovement.Body:
			this.ChangeIM(interactionMovement);
			Tummy();
			break;
		case InteractionMovement.PeekabooTree0:
			this.ChangeIM(interactionMovement);
			Surprise(interactionMovement);
			break;
		case InteractionMovement.PeekabooTree1:
			this.ChangeIM(interactionMovement);
			Surprise(interactionMovement);
			break;

		case InteractionMovement.FullScreen:
			this.touchFullScreenBegin();
			break;
		default:
			break;
		}
	}

	public void movementAction(InteractionMovement interactionMovement,FingerTouch fingerTouch)
	{
		switch (interactionMovement) {
		// Only FullScreen moves are processed. touchMove then acts on the part stored in _im, so a
		// head touch is stroked through moves reported for FullScreen while _im stays Head.
		case InteractionMovement.FullScreen:
			this.touchMove(fingerTouch);
			break;
		default:
			this.disableRotateScreen();
			break;
		}
	}
	
	public void finishAction(InteractionMovement interactionMovement)
	{
		// Switches on the stored _im set at touch begin, not on the argument. Every end then
		// resets _im to None, so the next full-screen begin can claim it.
		switch(_im)
		{
		case InteractionMovement.Head:
			this.isTouchMoving(false);
			break;
		case InteractionMovement.FullScreen:
			break;
		default:
			break;
		}
		this.resetTouchData();
	}
	private void touchFullScreenBegin()
	{
		// Full-screen touch is claimed only when no other part is active; gift and tutor handling
		// run either way.
		if(this._im == InteractionMovement.None && this.canInteractive)
		{
			this.ChangeIM(InteractionMovement.FullScreen);
			this.ChangeTouchStatus(TouchStatus.Touching);
		}
		if(_isPopuping)
		{
			_gameController.giftClicked();
		}
		else if(_isTutor)
		{
			gamePlayButtonController.hideTutorDialog();
		}
	}
	private void touchFullScreenEnd()
	{
		this.disableRotateScreen();
	}
	private void enableRotateScreen()
	{
		if(this.canInteractive)
		{
		}
	}
	private void disableRotateScreen()
	{
	}
	
	private void touchHeadBegin(FingerTouch fingerTouch)
	{
		if(this.canInteractive)
		{
			this.ChangeIM(InteractionMovement.Head);
			this._canTouchAddEmotion = true;
			this._touchStart = fingerTouch.hitPt;
			this._startTouchTime = Time.time;
			this.ChangeTouchStatus(TouchStatus.Touching);
		}
	}
	private void resetTouchData()
	{
		this.ChangeIM(InteractionMovement.None);
	}
	//--------------------------------------------------------
	//
	// Function
	//
	//--------------------------------------------------------
	
	private void touchMove(FingerTouch fingerTouch)
	{
		if(this._touchStatus == TouchStatus.Touching)
		{
			switch(this._im)
			{
			case InteractionMovement.Head:
				// Emotion strictly above sadValue animates; at or below it, Thinking is requested
				// once.
				if(_gameController.getCurrentEmotion()>_gameController.sadValue)
				{
					this._touchMovement = fingerTouch.hitPt;
					// Compares consecutive points on y, since _touchStart moves after each check.
					// E.g. going from 0.3000 to 0.3010 is a change of 0.001, above 0.0005, so it
					// counts as stroking.
					if(Mathf.Abs(this._touchStart.y - this._touchMovement.y) > 0.0005f)
					{
						this.disableRotateScreen();
						// Time is measured from the head touch begin or from the last emotion
						// increase.
						this._touchTime = Time.time - this._startTouchTime;
						this.touchPet(this._touchTime);
						this.isTouchMoving(true);
						Happy();
					}else
					{
						this.isTouchMoving(false);
					}
					this._touchStart = fingerTouch.hitPt;
				}else{
					if(!_isThinking)
					{
						animationResolver.Thinking();
						_isThinking = true;
					}
				}
				
				break;
			case InteractionMovement.FullScreen:
				break;
			default:
				break;
			}
		}
	}
	private void touchPet(float touchtime)
	{
		// E.g. a touch begun at 10.0 s and moved at 10.4 s gives 0.4, above 0.3, so setTouchHead
		// runs once and the clock restarts.
		if (touchtime > touchToIncreaseEmotionTime&&_canTouchAddEmotion)
		{
			_gameController.setTouchHead();
			_canTouchAddEmotion = false;
			_startTouchTime = Time.time;
		}
	}
	
	
	private void ChangeTouchStatus(TouchStatus ts)
	{
		this._touchStatus = ts;
	}
	private void ChangeIM(InteractionMovement im)
	{
		this._im = im;
	}
	
	private void registerGameModeListeners()
	{
		// Removal with a new delegate instance works because delegates with the same target and
		// method compare equal.
		GameController.GameMode_Change += new GameController.GameMode_EventHandler(gameMode_Change);
	}
	private void removeGameModeListener()
	{
		GameController.GameMode_Change -= new GameController.GameMode_EventHandler(gameMode_Change);
	}
	private void gameMode_Change(GameMode gm)
	{
		switch(gm)
		{
		case GameMode.DrinkMode:
			this.canInteractive = false;
			break;
		case GameMode.FoodMode:
			this.canInteractive = false;
			break;
		case GameMode.SpecialMode:
			this.canInteractive = false;
			break;
		case GameMode.PurchaseFood:
			this.canInteractive = false;
			break;
		case GameMode.PurchaseItem:
			this.canInteractive = false;
			break;
		case GameMode.Option:
			this.canInteractive = false;
			break;
		case GameMode.Game:
			// Game mode restores touches only for an idle pet with no animation to finish;
			// otherwise canInteractive keeps its value.
			if(idleType == IdleType.idle&&!_needFinishAnimation)
			{
				this.canInteractive = true;
				_isPopuping=false;
				_isTutor = false;
			}
			break;
		case GameMode.ItemShop:
			this.canInteractive = false;
			break;
		case GameMode.PopUp:
			this.canInteractive = false;
			_isPopuping = true;
			break;
		case GameMode.MoreGame:
			this.canInteractive = false;
			break;
		case GameMode.Tutor:
			// Tutor mode leaves canInteractive as it is and sets _isTutor after one second.
			StartCoroutine(activeTutor());
			break;
		default:
			this.canInteractive = false;
			break;
		}
	}
	private IEnumerator activeTutor()
	{
		yield return new WaitForSeconds(1.0f);
		_isTutor = true;
	}
	private void registerIdleModeListeners()
	{
		AnimationResolver.IdleType_Change += new AnimationResolver.IdleType_EventHandler(idleType_Change);
	}
	private void removeIdleModeListeners()
	{
		AnimationResolver.IdleType_Change -= new AnimationResolver.IdleType_EventHandler(idleType_Change);
	}
	private void idleType_Change(IdleType it)
	{
		// The stored idleType is also read by the Game mode and animation-end checks.
		idleType = it;
		switch(it)
		{
		case IdleType.idle:
			this.canInteractive = true;
			_canEnvInteractive = false;
			break;
		case IdleType.hideIdle:
			this.canInteractive = false;
			_canEnvInteractive = true;
			break;
		case IdleType.moving:
			this.canInteractive = false;
			_canEnvInteractive = false;
			break;
		
		}
	}
	private void registerAnimationStatesListeners()
	{
		AnimationController.Animation_States += new AnimationController.AnimationState_EventHandler(animation_States);
	}
	private void removeAnimationStatesListener()
	{
		AnimationController.Animation_States -= new AnimationController.AnimationState_EventHandler(animation_States);
	}
	/// <summary>
	/// Animations that must complete block touches until AnimationController reports the end. The
	/// end frees them only for an idle pet with no animation to finish, in Game or Tutor mode.
	/// </summary>
	private void animation_States(AnimationStates aniStates)
	{
		switch(aniStates)
		{
		case AnimationStates.AnimationPlaying:
			this.canInteractive = false;
			break;
		case AnimationStates.AnimationEnd:
			// E.g. an idle pet in Tutor mode with no animation to finish gets touches back; in
			// hideIdle or in a shop mode it stays blocked.
			this.canInteractive = idleType == IdleType.idle && !_needFinishAnimation && (_gameController.gameMode == GameMode.Game || _gameController.gameMode == GameMode.Tutor);
			break;

		}
	}
	private void registerAnimationListeners()
	{
		AnimationController.Animation_End += new AnimationController.AnimationLoop_EventHandler(animation_End);
	}
	private void removeAnimationListeners()
	{
		AnimationController.Animation_End -= new AnimationController.AnimationLoop_EventHandler(animation_End);
	}
	private void animation_End(string animationName)
	{
		// Only the six thinking clips are handled; other names are ignored.
		switch(animationName)
		{
		case "thinking0":
			
			thinkingAnimationFinish();
			break;
		case "thinking1":
			thinkingAnimationFinish();
			break;
		case "thinking2":
			thinkingAnimationFinish();
			break;
		case "tired_thinking0":
			thinkingAnimationFinish();
			break;
		case "tired_thinking1":
			thinkingAnimationFinish();
			break;
		case "tired_thinking2":
			thinkingAnimationFinish();
			break;
		}
	}
	private void registerIsNeedFinishAnimationListeners()
	{
		GamePlayButtonController.NeedFinishAnimation += new GamePlayButtonController.NeedFinishAnimation_EventHandler(needFinishAnimation);
	}
	private void removeIsNeedFinishAnimationListeners()
	{
		GamePlayButtonController.NeedFinishAnimation -= new GamePlayButtonController.NeedFinishAnimation_EventHandler(needFinishAnimation);
	}
	private void needFinishAnimation(bool isNeed)
	{
		_needFinishAnimation = isNeed;
	}
	private void thinkingAnimationFinish()
	{
		// Below sadValue the Thinking lock holds two more seconds; at or above it, the lock clears
		// at once.
		if(_gameController.petEmotion<_gameController.sadValue)
		{
			// Started by name, so this string must match the coroutine method's name.
			StartCoroutine("finishThinking");
		}else{
			_isThinking = false;
		}
	}
	private IEnumerator finishThinking()
	{
		yield return new WaitForSeconds(2.0f);
		_isThinking = false;
		
	}
	
	//Touch animation
	private void LHandShaking()
	{
		if(canInteractive&&!_canEnvInteractive)
		{
			if(_gameController.getCurrentEmotion()>_gameController.sadValue)
			{
				animationResolver.LHandShaking();
			}else{
				if(!_isThinking)
				{
					animationResolver.Thinking();
					_isThinking = true;
				}
			}
		}
	}
	private void RHandShaking()
	{
		if(canInteractive&&!_canEnvInteractive)
		{
			if(_gameController.getCurrentEmotion()>_gameController.sadValue)
			{
				animationResolver.RHandShaking();
			}else{
				if(!_isThinking)
				{
					animationResolver.Thinking();
					_isThinking =true;
				}
			}
		}
	}
	private void LJump()
	{
		if(canInteractive&&!_canEnvInteractive)
		{
			if(_gameController.getCurrentEmotion()>_gameController.sadValue)
			{
				animationResolver.LJump();
			}else{
				
				if(!_isThinking)
				{
					animationResolver.Thinking();
					_isThinking = true;
				}
			}
		}
	}
	private void RJump()
	{
		if(canInteractive&&!_canEnvInteractive)
		{
			if(_gameController.getCurrentEmotion()>_gameController.sadValue)
			{
				animationResolver.RJump();
			}else{
				if(!_isThinking)
				{
					animationResolver.Thinking();
					_isThinking = true;
				}
			}
		}
	}
	private void Tummy()
	{
		if(canInteractive&&!_canEnvInteractive)
		{
			if(_gameController.getCurrentEmotion()>_gameController.sadValue)
			{
				animationResolver.Tummy();
			}else{
				if(!_isThinking)
				{
					animationResolver.Thinking();
					_isThinking = true;
				}
			}
		}
	}
	private void Happy()
	{
		if(canInteractive&&!_canEnvInteractive)
		{
		animationResolver.Happy();
		}
	}
	private void Surprise(InteractionMovement interactionMovement)
	{
		// Works only in hideIdle. The surprise plays only when the touched tree is the one
		// peekabooPlace returns.
		if(_canEnvInteractive)
		{
			if(interactionMovement==InteractionMovement.PeekabooTree0)
			{
				currentpeekabo = 0;
			}else if(interactionMovement ==InteractionMovement.PeekabooTree1)
			{
				currentpeekabo = 1;
			}
			
			if(animationResolver.peekabooPlace()==currentpeekabo)
			{
				animationResolver.PeekabooSurprised();
			}
		}
	}
	/// <summary>
	/// false disables the resolver's loop animation and true enables it.
	/// </summary>
	public void isTouchMoving(bool touching)
	{
		bool touched = true;
		if(!touching)
		{
			animationResolver.DisableLoopAnimation();
		}else if( touching == touched)
		{
			animationResolver.EnableLoopAnimation();
		}
	}
	public void switchInteractiveState(bool canInter)
	{
	}
	
	private void registerChangeSceneListeners()
	{
		GamePlayButtonController.changeScene+=new GamePlayButtonController.ChangeSceneEventHandler(changeScene);
	}
	private void removeChangeSceneListener()
	{
		GamePlayButtonController.changeScene-=new GamePlayButtonController.ChangeSceneEventHandler(changeScene);
	}
	private void changeScene()
	{
		this.endListener();
	}
	/// <summary>
	/// Unsubscribes every static handler. A static event keeps a reference to each attached
	/// handler, so leaving them attached would keep this component reachable and still receiving
	/// events.
	/// </summary>
	private void endListener()
	{
		this.removeAnimationListeners();
		this.removeAnimationStatesListener();
		this.removeChangeSceneListener();
		this.removeGameModeListener();
		this.removeIdleModeListeners();
		this.removeIsNeedFinishAnimationListeners();
	}
	private void OnDestroy()
	{
		// Running this after changeScene has no further effect, because removing a handler that is
		// not attached does nothing.
		this.endListener();
	}
}
