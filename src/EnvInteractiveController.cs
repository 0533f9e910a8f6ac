/*
 * Turns taps on environment detectors into environment animations. clickedDetector picks the
 * ladybug, box or car handler, which takes a random play clip and matching audio from
 * gameController.envAnimations and passes them to EnvAnimationController. Later taps are ignored
 * until EnvAnimationActive reports that the animation has ended. Both event subscriptions are
 * removed when the scene changes.
 */
using UnityEngine;

public class EnvInteractiveController : MonoBehaviour {
	/// <summary>
	/// Cleared when an animation is requested and set back to true by EnvAnimationEnd.
	/// </summary>
	private bool _canClick = true;
	
	private EnvAnimationController envAnimationController;
	private GameController gameController;
	
		
	private void Start(){
		initRef();
		registerChangeSceneListeners();
		registerEnvAnimationListeners();
	}
	
	private void initRef(){
		envAnimationController = GetComponent<EnvAnimationController>();
		gameController  = GameObject.FindWithTag("gameController").GetComponent<GameController>();
	}
	
	public void clickedDetector(EnvDetectorType edt){
		
		if(_canClick){
			switch(edt){
	
		    	case EnvDetectorType.ladybug:
		        	playLadyBug();
		    		break;
		    	case EnvDetectorType.box:
					playBox();
					break;
				case EnvDetectorType.car:
					playCar();
					break;
		    	default:
		        	break;
			}
		}
	}
	
	public void playAnimation(string animationName,int envObjectIndex,int effType, AudioClip audioClip){
		envAnimationController.playAnimation(animationName,envObjectIndex,effType, audioClip);		
		_canClick = false;
	}
	
	public void playLadyBug(){
		int noOfPlayAnimation = gameController.envAnimations["ladybug"].noOfPlayAnimation;
		int animationType = Random.Range(0, noOfPlayAnimation);
		// The clip and the audio share one random index. With noOfPlayAnimation 2 and
		// animationType 1, clip play1 runs with the audio at Audio/EnvAudio/ followed by audioName
		// and then 1.
		AudioClip audioClip = (AudioClip) Resources.Load("Audio/EnvAudio/"+gameController.envAnimations["ladybug"].audioName+animationType);
		playAnimation("play"+animationType, 0,gameController.envAnimations["ladybug"].playAnimationEff,audioClip);
	}
	
	public void playBox(){
		int noOfPlayAnimation = gameController.envAnimations["box"].noOfPlayAnimation;
		int animationType = Random.Range(0, noOfPlayAnimation);
		AudioClip audioClip = (AudioClip) Resources.Load("Audio/EnvAudio/"+gameController.envAnimations["box"].audioName+animationType);		playAnimation("play"+animationType, 0,gameController.envAnimations["box"].playAnimationEff,audioClip);
	}
	
	public void playCar(){
		int noOfPlayAnimation = gameController.envAnimations["car"].noOfPlayAnimation;
		int animationType = Random.Range(0, noOfPlayAnimation);
		AudioClip audioClip = (AudioClip) Resources.Load("Audio/EnvAudio/"+gameController.envAnimations["car"].audioName+animationType);
		// The car drives envObject index 1, while ladybug and box both drive index 0.
		playAnimation("play"+animationType, 1,gameController.envAnimations["car"].playAnimationEff,audioClip);
	}

	/* **************************************************
	 * ******************** Listener ********************
	 * **************************************************
	 */
	
	private void registerEnvAnimationListeners(){
		// EnvAnimationActive is raised from Update when the last requested object stops playing,
		// which lets taps through again.
		EnvAnimationController.EnvAnimationActive += new EnvAnimationController.EnvAnimation_EventHandler(EnvAnimationEnd);
	}
	
	private void removeEnvAnimationListeners(){
		EnvAnimationController.EnvAnimationActive -= new EnvAnimationController.EnvAnimation_EventHandler(EnvAnimationEnd);
	}
	
	private void EnvAnimationEnd(){
		_canClick = true;
	}
	
	private void registerChangeSceneListeners(){
		GamePlayButtonController.changeScene += new GamePlayButtonController.ChangeSceneEventHandler(changeScene);
	}
	
	private void removeChangeSceneListener(){
		GamePlayButtonController.changeScene -= new GamePlayButtonController.ChangeSceneEventHandler(changeScene);
	}
	
	/// <summary>
	/// Removing both handlers on scene change stops the static events from holding on to this
	/// component.
	/// </summary>
	private void changeScene(){
		endListener();
	}
	
	private void endListener(){
		removeChangeSceneListener();
		removeEnvAnimationListeners();
	}
	
}
