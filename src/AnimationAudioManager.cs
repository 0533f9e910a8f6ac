/*
 * Plays the clip tied to each animation name that AnimationController reports, and re-broadcasts
 * the name through the static PlayingAnimationAudio event. Both subscriptions are added at Start
 * and removed together when GamePlayButtonController signals a scene change.
 */
using UnityEngine;

public class AnimationAudioManager : MonoBehaviour {
	
	public AnimationDataSource animationDataSource;

	// Use this for initialization
	public void Start () {
		initRef();
		registerChangeSceneListeners();
		registerAnimationAudioListeners();
	}
	
	public void initRef(){
		animationDataSource = GameObject.FindWithTag("mainChar").GetComponent<AnimationDataSource>();
	}

	#region AnimationAudioPlay
	private void registerAnimationAudioListeners(){
		AnimationController.AnimationAudioControl += animationAudioControl;
	}
	
	private void removeAnimationAudioListener(){
		AnimationController.AnimationAudioControl -= animationAudioControl;
	}

	private void animationAudioControl(string animationName){
		// An entry without a clip plays nothing and raises no event.
		if(animationDataSource.primaryAnimationSource[animationName].audioClip != null){
			AudioController.PlayOneShot(animationDataSource.primaryAnimationSource[animationName].audioClip);
			
			if(PlayingAnimationAudio != null){
				PlayingAnimationAudio(animationName);
			}
		}
	}
	#endregion
	
	#region ChangeScene
	private void registerChangeSceneListeners(){
		GamePlayButtonController.changeScene += changeScene;
	}
	
	private void removeChangeSceneListener(){
		GamePlayButtonController.changeScene -= changeScene;
	}
	
	private void changeScene(){
		endListener();
	}

	/// <summary>
	/// The events are static and hold this instance, so removing both handlers keeps them from
	/// calling it after the scene changes.
	/// </summary>
	public void endListener(){
		removeChangeSceneListener();
		removeAnimationAudioListener();
	}
	#endregion
	
	public delegate void PlayingAnimationAuido_EventHandler(string animationName);//animation delegate
	public static event PlayingAnimationAuido_EventHandler PlayingAnimationAudio;//animation event
}
