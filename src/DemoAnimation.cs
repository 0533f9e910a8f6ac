/*
 * Plays a queue of idle clips on loopingAnimation, and Update watches the clip named in
 * _lastClipName. Once that clip has been seen playing and then stops, the code either queues the
 * clips again or stops and raises AnimationLoop_onAllAnimationsComplete. Both events are static,
 * so every listener hears every instance.
 */
using UnityEngine;

public class DemoAnimation : MonoBehaviour
{
	
	public delegate void AnimationLoop_EventHandler();
	
	public static event AnimationLoop_EventHandler AnimationLoop_onAnimationStart;
	public static event AnimationLoop_EventHandler AnimationLoop_onAllAnimationsComplete;

	public Animation loopingAnimation;	
	public bool playAtWake = true;
	public bool loop = true;		
	public string animationClipPrefix = string.Empty;		
	public int numClips;		
	private string _lastClipName;
	private bool _reachedLastClip;
	
	
	// Use this for initialization
	void Start()
	{
		// Update uses this name to find the end of a cycle: the clip must first be seen playing
		// and then not playing.
		this._lastClipName = "thinking";
		
		if (this.playAtWake) {
			this.startAnimations();
		}
	}
	
	private void playAnimationQueue()
	{
		// Each clip is queued with zero fade after the one before it; numClips 3 queues idle0,
		// idle1 and idle2. Indices above 5 give an empty name.
		for (int i = 0; i < this.numClips; i++) {
			this.loopingAnimation.CrossFadeQueued(this.getAnimationName(i), 0);
		}
	}
	
	private void stopAnimation()
	{
		this.loopingAnimation.Stop();
		this._reachedLastClip = false;
		
		if (AnimationLoop_onAllAnimationsComplete != null) {
			AnimationLoop_onAllAnimationsComplete();
		}
	}
	
	private void startAnimations()
	{
		this.loopingAnimation.Stop();
		this.playAnimationQueue();
		this._reachedLastClip = false;
		
		if (AnimationLoop_onAnimationStart != null) {
			AnimationLoop_onAnimationStart();
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// The two-step check means that a clip which is not playing before it ever started does
		// not end the cycle.
		if (this._reachedLastClip) {
			if (this.loopingAnimation.IsPlaying(this._lastClipName) == false) {
				if (this.loop) {
					this.startAnimations();
				} else {
					this.stopAnimation();
				}
			}
		}
		else if (this.loopingAnimation.IsPlaying(this._lastClipName) == true) {
			this._reachedLastClip = true;
		}
	}

	private string getAnimationName(int clipIndex)
	{
		string animationName = string.Empty;
		
		switch (clipIndex) {
	    	case 0:
	        	animationName = "idle0";
	        	break;
	    	case 1:	
	        	animationName = "idle1";
	        	break;
	    	case 2:	
	        	animationName = "idle2";
	        	break;
	    	case 3:	
	        	animationName = "idle3";
	        	break;	
	    	case 4:	
	        	animationName = "idle4";
	        	break;	
	    	case 5:	
	        	animationName = "idle5";
	        	break;	
	    	default:
	        	break;
		}
		
		return animationName;
	}
}
