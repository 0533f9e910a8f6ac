/*
 * A GUI3D touch target for one body part or screen area, named by interactionMovement. It forwards
 * finger begin and move events to the InteractiveController found on the object tagged
 * gameController, and only while both _canInteractive and _canClick allow it. Finger end is always
 * forwarded. _canInteractive follows GamePlayButtonController's need-finish event, and _canClick
 * follows GameController's mode changes; both subscriptions are removed on scene change or
 * destruction.
 */
using UnityEngine;

public class InteractiveDetector : GUI3D 
{
	public InteractionMovement interactionMovement;
	private bool _canInteractive = true;
	private bool _canClick = true;
	
	private InteractiveController interactiveController;
	// Use this for initialization
	void Start () 
	{
		this.registerChangeSceneListeners();
		this.registerIsNeedFinishAnimationListeners();
		this.registerGameModeListeners();
		// The same tagged object carries both InteractiveController and the GameController that
		// InteractiveController reads.
		interactiveController = GameObject.FindWithTag("gameController").GetComponent<InteractiveController>();
	}
	//--------------------------------------------------------
	// GUI APIS
	//--------------------------------------------------------
	private void FingerBegin(FingerTouch fingerTouch)
	{
		this.beginAction(fingerTouch);
	}

	private void beginAction(FingerTouch fingerTouch)
	{
		if(interactiveController!= null)
		{
			// _canInteractive follows NeedFinishAnimation and _canClick follows the game mode;
			// both must allow the touch.
			if(this._canInteractive&&this._canClick)
			{
				interactiveController.beginAction(this.interactionMovement,fingerTouch);
			}
		}
	} 
	private void FingerMove(FingerTouch fingerTouch)
	{
		this.movementAction(fingerTouch);
	}
	private void movementAction(FingerTouch fingerTouch)
	{
		if(this._canInteractive&&this._canClick)
		{
			interactiveController.movementAction(this.interactionMovement,fingerTouch);
		}
	}
	private void FingerEnd(FingerTouch fingerTouch)
	{
		// A touch that ends while blocked still reaches finishAction, so the controller's _im is
		// cleared.
		this.touchEndAction();
	}
	private void touchEndAction()
	{
		interactiveController.finishAction(this.interactionMovement);
	}
	
	private void FingerCancel()
	{
		if(!Application.isEditor)
		{
			
		}
	}
	
	private void registerIsNeedFinishAnimationListeners()
	{
		GamePlayButtonController.NeedFinishAnimation+= new GamePlayButtonController.NeedFinishAnimation_EventHandler(needFinishAnimation);
	}
	private void removeIsNeedFinishAnimationListeners()
	{
		GamePlayButtonController.NeedFinishAnimation-= new GamePlayButtonController.NeedFinishAnimation_EventHandler(needFinishAnimation);
	}
	/// <summary>
	/// true blocks begin and move forwarding, and false re-enables it.
	/// </summary>
	private void needFinishAnimation(bool isNeed)
	{
		if(isNeed)
		{
			_canInteractive = false;
		}else if(!isNeed)
		{
			_canInteractive = true;
		}
	}
	private void registerGameModeListeners()
	{
		GameController.GameMode_Change += new GameController.GameMode_EventHandler(changeGameMode);
	}
	private void removeGameModeListeners()
	{
		GameController.GameMode_Change -= new GameController.GameMode_EventHandler(changeGameMode);
	}
	private void changeGameMode(GameMode gm)
	{
		switch(gm)
		{
		// Playing, food-purchase and item-purchase modes block clicks; every other mode allows
		// them.
		case GameMode.PlayingGameMode:
			_canClick = false;
			break;
		case GameMode.Game:
			_canClick = true;
			break;
		case GameMode.PurchaseFood:
			_canClick = false;
			break;
		case GameMode.PurchaseItem:
			_canClick = false;
			break;
		// PopUp also lifts a need-finish block, so full-screen touches reach the controller and
		// become gift clicks.
		case GameMode.PopUp:
			_canClick= true;
			_canInteractive = true;
			break;
		default:
			_canClick = true;
			break;
		}
	}
	///----------------------------------------------
	///  Event
	///----------------------------------------------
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
	/// Removes the three handlers that Start subscribed; removing one that is not attached does
	/// nothing.
	/// </summary>
	private void endListener()
	{
		this.removeChangeSceneListener();
		this.removeGameModeListeners();
		this.removeIsNeedFinishAnimationListeners();
	}
	private void OnDestroy()
	{
		this.endListener();
	}
}
