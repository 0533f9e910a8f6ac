/*
 * Drives a play-mode object through the states Idle, Ready and Playing, then back to Idle. Each
 * change is announced through the static PlayModeState event. Clicking the object in Idle, while
 * emotion is above sadValue, plays the start clip, switches the game and camera to playing mode
 * and moves to Ready. Gesture events toggle between Playing and Ready. The home button returns to
 * Idle and to game mode from Ready. Update reacts when the current clip stops, while _canAnimation
 * is set, by replaying the state's idle clip.
 */
using UnityEngine;

public class PlayModeObjAnimationController : MonoBehaviour {

    /// <summary>
    /// Starts unset and is set to Idle at the top of Start.
    /// </summary>
    private PlayModeAnimationState pmAniState;

    public delegate void PlayMode_EventHandler(PlayModeAnimationState pas);
    public static event PlayMode_EventHandler PlayModeState;

    private GameController _gameController;
    private GamePlayButtonController _gamePlayButtonController;
    private UIDialogManager _uiDialogManager;

    public Animation interactiveObj;
    /// <summary>
    /// False until gamePlayIdle calls startEnvAnimation. A gesture animation clears it again, so
    /// Update then stops refilling clips.
    /// </summary>
    private bool _canAnimation;

    public string idleAnimation;
    public string startAnimation;
    public string playingAnimation;
    public string playIdleAnimation;
    public string endAnimation;

    public void Start()
    {
        // Raised before the controllers are looked up, so listeners receive Idle at startup.
        changePlayModeAnimationState(PlayModeAnimationState.Idle);

        GameObject gameController = GameObject.FindWithTag("gameController");
        _gameController = gameController.GetComponent<GameController>();
        _gamePlayButtonController = gameController.GetComponent<GamePlayButtonController>();
        _uiDialogManager = gameController.GetComponentInChildren<UIDialogManager>();
        registerChangeSceneListeners();
        registerHomeBtnListeners();
        registerGameModeListeners();
        registerPlayingGestureListeners();
    }

    public void changePlayModeAnimationState(PlayModeAnimationState pm)
    {
        pmAniState = pm;
        if (PlayModeState != null)
            PlayModeState(pm);
    }

    public void stopEnvAnimation()
    {
        _canAnimation = false;
    }

    public void startEnvAnimation()
    {
        _canAnimation = true;
    }

    public void playAnimation(string clip)
    {
        playAnimation(clip, true);
    }

    /// <summary>
    /// crossFadeNow true cross-fades now; false queues the clip after the current one.
    /// </summary>
    public void playAnimation(string clip, bool crossFadeNow)
    {
        // CrossFade blends to the clip at once. CrossFadeQueued waits until the current clip ends.
        if (crossFadeNow)
        {
            interactiveObj.CrossFade(clip);
        }
        else
        {
            interactiveObj.CrossFadeQueued(clip);
        }
    }

    public void envIdle()
    {
        playAnimation(idleAnimation);
        changePlayModeAnimationState(PlayModeAnimationState.Idle);
    }

    public void clickEnvBtn()
    {
        // A click while in Ready or Playing, or at or below sadValue, does nothing.
        if (pmAniState == PlayModeAnimationState.Idle && _gameController.getCurrentEmotion() > _gameController.sadValue)
        {
            playAnimation(startAnimation);
            FlurryController.LogEvent("Ball Mode - Enter");
            changePlayModeAnimationState(PlayModeAnimationState.Ready);
            Debug.Log("playmode obj aimation changed game mode ");
            _gameController.ChangeGameMode(GameMode.PlayingGameMode);
            _gamePlayButtonController.changeCamMode(RotateCamMode.PlayingMode);
        }
    }

    public void gamePlayIdle()
    {
        if (pmAniState == PlayModeAnimationState.Ready)
        {
            playAnimation(playIdleAnimation);
            startEnvAnimation();
        }
    }

    public void playGestureAnimation(string side)
    {
        // The clip name is playingAnimation followed by side: with "play" and "Left" it is
        // "playLeft". It is queued after the current clip.
        playAnimation(playingAnimation + side, false);
        stopEnvAnimation();
    }

    public void finishPlaying()
    {
        // Only acts from Ready. The state is set back to Idle without clearing _canAnimation, so
        // after the end clip stops Update calls envIdle.
        if (pmAniState == PlayModeAnimationState.Ready)
        {
            playAnimation(endAnimation);
            FlurryController.LogEvent("Ball Mode - Exit");
            changePlayModeAnimationState(PlayModeAnimationState.Idle);
            _gameController.ChangeGameMode(GameMode.Game);
            _uiDialogManager.buttonDisplay(ButtonMode.GameMode);
        }
    }

    public void Update()
    {
        // Each time the current clip finishes, refreshAnimation picks the clip for the current
        // state. In Idle this replays idleAnimation repeatedly.
        if (_canAnimation && !interactiveObj.animation.isPlaying)
        {
            refreshAnimation();
        }
    }

    public void refreshAnimation()
    {
        switch (pmAniState)
        {
            case PlayModeAnimationState.Idle:
                envIdle();
                break;

            case PlayModeAnimationState.Ready:
                gamePlayIdle();
                break;

            // Playing and Finish start no clip.
            case PlayModeAnimationState.Playing:
                
                break;

            case PlayModeAnimationState.Finish:
                break;
        }
    }

    public void ClickObj(SharedObj so)
    {
        // Only SharedObj.Env has a case. Other values are ignored.
        switch (so)
        {            
            case SharedObj.Env:
                clickEnvBtn();
                break;
        }
    }

    public void checkStateForAnimation()
    {

    }

    void registerPlayingGestureListeners()
    {
        AnimationResolver.playingGestureAnimation += new AnimationResolver.PlayingGestureAnimation_EventHandler(playingGestureAnimation);
    }

    void removePlayingGestureListener()
    {
        AnimationResolver.playingGestureAnimation -= new AnimationResolver.PlayingGestureAnimation_EventHandler(playingGestureAnimation);
    }

    /// <summary>
    /// The resolver's gesture flag maps true to Playing and false to Ready.
    /// </summary>
    void playingGestureAnimation(bool isPlaying)
    {
        if (isPlaying)
        {
            changePlayModeAnimationState(PlayModeAnimationState.Playing);
        }
        else
        {
            changePlayModeAnimationState(PlayModeAnimationState.Ready);
        }
    }

    void registerHomeBtnListeners()
    {
        GamePlayButtonController.ClickHomeBtn += new GamePlayButtonController.HomeButtonInPlayMode_EventHandler(clickedHomeBtn);
    }

    void removeHomeBtnListener()
    {
        GamePlayButtonController.ClickHomeBtn -= new GamePlayButtonController.HomeButtonInPlayMode_EventHandler(clickedHomeBtn);
    }

    void clickedHomeBtn()
    {
        finishPlaying();
    }   

    void registerGameModeListeners()
    {
        GameController.GameMode_Change += new GameController.GameMode_EventHandler(changeGameMode);
    }

    void removeGameModeListener()
    {
        GameController.GameMode_Change -= new GameController.GameMode_EventHandler(changeGameMode);
    }

    void changeGameMode(GameMode gm)
    {
        switch (gm)
        {
            case GameMode.PopUp:
                // A popup moves the state straight to Idle without playing the end clip or
                // changing the game mode.
                changePlayModeAnimationState(PlayModeAnimationState.Idle);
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
    /// Unsubscribes from all four events registered in Start.
    /// </summary>
    void endListener()
    {
        removeChangeSceneListener();
        removeGameModeListener();
        removeHomeBtnListener();
        removePlayingGestureListener();
    }
}
