/*
 * Forwards a touch on this object to PlayModeObjAnimationController.ClickObj, but only while three
 * flags are all true. _canClick follows the animation start and end events, _isIdle follows the
 * resolver's idle type, and _canInteractive follows the game mode. All three are driven by static
 * events that Start subscribes to. Every subscription is removed together when the scene-change
 * event fires.
 */
using UnityEngine;

public class ObjAnimationDetector : GUI3D {

    private PlayModeObjAnimationController playModeObjAnimationController;
    private AnimationResolver animationResolver;
    public SharedObj sharedObj;
    /// <summary>
    /// False until the first AnimationEnd event arrives, so touches are ignored until some
    /// animation has finished.
    /// </summary>
    private bool _canClick;
    private bool _isIdle;
    private bool _canInteractive;

    void Start()
    {
        playModeObjAnimationController = GetComponent<PlayModeObjAnimationController>();
        initRef();
        registerChangeSceneListeners();
        registerNeedFinishAnimationListeners();
        registerIdleModeListeners();
        registerGameModeListeners();
        // Seeds _isIdle from the current idle type, because the change event only reports later
        // transitions.
        initIdleMode();
        _canInteractive = true;
        
    }    

    void FingerBegin(FingerTouch fingerTouch)
    {
        ClickButton();
    }
    void ClickButton()
    {
        // For example, a touch during a Tutor or PopUp mode, while an animation plays, or while
        // the pet is moving does nothing.
        if (_canClick && _canInteractive && _isIdle)
            playModeObjAnimationController.ClickObj(sharedObj);
    }

    void FingerEnd(FingerTouch fingerTouch)
    {
        touchEndAction();
    }

    void touchEndAction()
    {

    }

    void FingerCancel()
    {
        if (!Application.isEditor)
        {

        }
    }

    void initRef()
    {
        animationResolver = GameObject.FindWithTag("gameController").GetComponent<AnimationResolver>();
    }

    void initIdleMode()
    {
        if (animationResolver.getIdleType() == IdleType.idle)
        {
            _isIdle = true;
        }
        else
        {
            _isIdle = false;
        }
    }

    void registerIdleModeListeners()
    {
        // The event is static, so this subscription keeps the handler reachable until it is
        // removed. Removing it with a new delegate works because delegates compare by target and
        // method.
        AnimationResolver.IdleType_Change += new AnimationResolver.IdleType_EventHandler(idleType_Change);
    }

    void removeIdleModeListeners()
    {
        AnimationResolver.IdleType_Change -= new AnimationResolver.IdleType_EventHandler(idleType_Change);
    }

    void idleType_Change(IdleType it)
    {
        switch (it)
        {
            case IdleType.idle:
                _isIdle = true;
                break;

            case IdleType.hideIdle:
                _isIdle = false;
                break;

            // Moving counts as not idle, just as hideIdle does.
            case IdleType.moving:
                _isIdle = false;
                break;

        }
    }

    void registerNeedFinishAnimationListeners()
    {
        AnimationController.Animation_States += new AnimationController.AnimationState_EventHandler(animationState);
    }

    void removeNeedFinishAnimationListeners()
    {
        AnimationController.Animation_States -= new AnimationController.AnimationState_EventHandler(animationState);
    }

    void animationState(AnimationStates aniState)
    {
        switch (aniState)
        {
            case AnimationStates.AnimationEnd:
                _canClick = true;
                break;

            case AnimationStates.AnimationPlaying:
                _canClick = false;
                break;
        }
    }

    void registerGameModeListeners()
    {
        GameController.GameMode_Change += new GameController.GameMode_EventHandler(changeGameMode);
    }

    void removeGameModeListeners()
    {
        GameController.GameMode_Change -= new GameController.GameMode_EventHandler(changeGameMode);
    }

    void changeGameMode(GameMode gm)
    {
        switch (gm)
        {
            case GameMode.Game:
                _canInteractive = true;
                break;

            case GameMode.Tutor:
                _canInteractive = false;
                break;

            case GameMode.PopUp:
                _canInteractive = false;
                break;

            // Any other mode, such as PlayingGameMode, re-enables interaction.
            default:
                _canInteractive = true;
                break;
        }
    }

    void registerChangeSceneListeners()
    {
        GamePlayButtonController.changeScene += new GamePlayButtonController.ChangeSceneEventHandler(changeScene);
    }

    void removeChangeSceneListener()
    {
        GamePlayButtonController.changeScene -= new GamePlayButtonController.ChangeSceneEventHandler(changeScene);
    }

    void changeScene()
    {
        endListener();
    }

    /// <summary>
    /// Unsubscribes from all four events that Start subscribed to.
    /// </summary>
    void endListener()
    {
        removeGameModeListeners();
        removeChangeSceneListener();
        removeIdleModeListeners();
        removeNeedFinishAnimationListeners();
        
    }
}
