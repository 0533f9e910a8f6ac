/*
 * Drives the animated environment objects. playAnimation cross-fades a requested clip on one
 * object, plays its audio and turns on one particle effect. Update stops the effects on any object
 * whose animation has ended and starts a random idle clip there. envObjectAnimationing is the
 * per-object flag shared by the two, and the static events report audio state and the end of the
 * last requested animation.
 */
using UnityEngine;

public class EnvAnimationController : MonoBehaviour {
	
	public delegate void EnvAnimation_EventHandler();
	public static event EnvAnimation_EventHandler EnvAnimationActive;	
	
	public delegate void PlayingEnvAnimationAuido_EventHandler(bool isPlaying,GameObject envObj);
	public static event PlayingEnvAnimationAuido_EventHandler PlayingEnvAnimationAudio;	
	
	public EnvObjAnimation[] envObject;
	
	private GameController gameController;
	/// <summary>
	/// True while an object plays a requested or idle clip; false tells Update to pick a new idle
	/// clip for it.
	/// </summary>
	private bool[] envObjectAnimationing;
	private string currentAnimation;
	private int currentEnvObject;
	private bool _isPlayingAnimation;
	
	public void Start () {
		envObjectAnimationing = new bool[envObject.Length];
		gameController = GameObject.FindWithTag("gameController").GetComponent<GameController>();
		
		
		for(int j =0; j< envObjectAnimationing.Length; j++){
			envObjectAnimationing[j] = false;
			// Every particle emitter starts switched off, so effects appear only during a
			// requested animation.
			for(int i = 0; i < envObject[j].bundleEff.Length; i++){
				ParticleEmitter emitter = envObject[j].bundleEff[i].particleEmitter;
				emitter.emit = false;
			}
		}
		_isPlayingAnimation = false;
	}
	
	/// <summary>
	/// effType below zero means no particle effect; otherwise it indexes bundleEff of object envIndex.
	/// </summary>
	public void playAnimation(string clipName,int envIndex,int effType, AudioClip animationAC){
	       Animation anim = envObject[envIndex].envObj.GetComponentInChildren<Animation>();
	       anim.CrossFade(clipName);
	       currentAnimation = clipName;
	       currentEnvObject = envIndex;
	
		
		// PlayingEnvAnimationAudio with true is raised only when a clip is given; Update raises it
		// with false once the object goes idle.
		if(animationAC !=  null){
			AudioController.PlayOneShot(animationAC);
			if(PlayingEnvAnimationAudio != null){
				PlayingEnvAnimationAudio(true, envObject[envIndex].envObj);
			}
		}
		if(effType >= 0){
			ParticleEmitter emitter = envObject[envIndex].bundleEff[effType].particleEmitter;
			emitter.emit = true;
		}
		_isPlayingAnimation = true;
		envObjectAnimationing[envIndex] = true;
	}
	
	public void Update () {
		for(int envI = 0; envI < envObject.Length; envI++){
			Animation anim = envObject[envI].envObj.GetComponentInChildren<Animation>();
			
			// Any object without a playing clip stops its effects; the object of the last requested
			// animation also raises EnvAnimationActive, every frame until a new clip starts.
			if(anim.animation.isPlaying == false){
				envObjectAnimationing[envI] = false;
				
				for(int i = 0; i < envObject[envI].bundleEff.Length; i++){
					ParticleEmitter emitter = envObject[envI].bundleEff[i].particleEmitter;
					emitter.emit = false;
				}
				
				if(EnvAnimationActive != null && envI == currentEnvObject){
					EnvAnimationActive();
				}
			}
			
			if(envObjectAnimationing[envI] == false){
				string envObjectName = envObject[envI].envObj.name;
				if(PlayingEnvAnimationAudio != null){
					PlayingEnvAnimationAudio(false, envObject[envI].envObj);
				}
				
				
				// The idle count is looked up by the object's name in
				// gameController.envAnimations. With 3 idle clips, Random.Range(0, 3) returns 0, 1
				// or 2, so one of idle0 to idle2 plays.
				int noOfIdleAnimation = gameController.envAnimations[envObjectName].noOfIdleAnimation;
				int animationType = Random.Range(0, noOfIdleAnimation);
				anim.animation.Play("idle"+animationType);	
				envObjectAnimationing[envI] = true;
			}
		}
	}
	
}
