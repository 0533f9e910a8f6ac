/*
 * Plays named clips on this object's Animation and tracks them across frames with two lists.
 * playAnimation crossfades a clip and adds its name to pendingToPlayClips. Update then moves each
 * pending clip into currentPlayingClips once it is seen playing, firing AnimationAudioControl, and
 * drops each clip that has stopped, firing Animation_End. Every state change goes through
 * ChangeAnimationState, which raises Animation_States. The previous clip's needCompleteAnimation
 * flag decides whether the next clip is queued or faded in at once, and how the bundled extra
 * objects of both clips are stopped or started.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour 
{
	public delegate void AnimationLoop_EventHandler(string animationName);
	public static event AnimationLoop_EventHandler Animation_End;
	public delegate void AnimationState_EventHandler(AnimationStates aniStates);
	public static event AnimationState_EventHandler Animation_States;
	public delegate void AnimationAudioControl_EventHandler(string animationName);
	public static event AnimationAudioControl_EventHandler AnimationAudioControl;
	
	/// <summary>
	/// Clips that have been seen playing; they are checked each frame until the Animation reports
	/// them stopped.
	/// </summary>
	public System.Collections.Generic.List<string> currentPlayingClips;
	/// <summary>
	/// Clips passed to playAnimation that have not yet been seen playing. A name is added at most
	/// once.
	/// </summary>
	public System.Collections.Generic.List<string> pendingToPlayClips;
	/// <summary>
	/// Name of the last clip passed to playAnimation. Its entry decides how the next call fades in
	/// and which bundled objects are stopped.
	/// </summary>
	public string preivousAnimation;
	public AnimationStates animationStates;
	
	public AnimationDataSource animationDataSource;
	
	/// <summary>
	/// Flag kept beside animationStates: true while a playing clip must run to completion.
	/// </summary>
	private bool _isAnimationing;
	// Use this for initialization
	void Start () 
	{
		pendingToPlayClips = new System.Collections.Generic.List<string>();
		currentPlayingClips = new System.Collections.Generic.List<string>();
		animationStates = AnimationStates.AnimationEnd;
		_isAnimationing = false;
	}
	
	// Update is called once per frame

	void Update () 
	{
		// Ends are checked before new starts, so a clip promoted this frame is first checked for
		// its end on the next frame.
		checkCurrentPlayingClipsEnded();
		findCurrentPlayingClips();
	}
	/// <summary>
	/// Raises a state change only when animationStates and _isAnimationing disagree.
	/// </summary>
	private void checkAnimationState()
	{
		if(this.animationStates == AnimationStates.AnimationEnd && _isAnimationing)
		{
			this.ChangeAnimationState(AnimationStates.AnimationPlaying);
		}else if(this.animationStates == AnimationStates.AnimationPlaying && !_isAnimationing)
		{
			this.ChangeAnimationState(AnimationStates.AnimationEnd);
		}
	}
	
	/// <summary>
	/// A pending clip moves to currentPlayingClips the first time the Animation reports it playing,
	/// and only that move fires AnimationAudioControl.
	/// </summary>
	private void findCurrentPlayingClips()
	{
		for (int i = 0; i < pendingToPlayClips.Count; i++) 
		{
			if(animation.IsPlaying(pendingToPlayClips[i])) //check if the animation is playing.
			{
				if(!currentPlayingClips.Contains(pendingToPlayClips[i])) // if current playing clips not contains pending clip.
				{
					currentPlayingClips.Add(pendingToPlayClips[i]); // add the animation in currentPlayingClip.
					if(AnimationAudioControl!=null) // if Audio controller is well registed.
					{
						AnimationAudioControl(pendingToPlayClips[i].ToString());
					}
				}
				pendingToPlayClips.RemoveAt(i);
			}
		}
	}
	//update current playing clips ended clips
	private void checkCurrentPlayingClipsEnded()
	{
		for(int j = 0;j< currentPlayingClips.Count;j++)
		{
			if(!animation.IsPlaying(currentPlayingClips[j])) // if the animation is end.
			{
				if(Animation_End!=null)
				{
					Animation_End(currentPlayingClips[j]);
				}
				this.ChangeAnimationState(AnimationStates.AnimationEnd);
				_isAnimationing = false;
				// Stepping j back keeps the loop on the element that slid into slot j. E.g. with
				// [walk, thinking0] and walk stopped, Animation_End(walk) fires, walk is removed
				// and j returns to 0 for thinking0.
				currentPlayingClips.RemoveAt(j--);
			}else{
				// Each clip that is still playing rewrites the state, so with several clips the
				// last one in the list decides. The state event fires every frame for each playing
				// clip.
				if(animationDataSource.primaryAnimationSource[currentPlayingClips[j]].needCompleteAnimation)
				{
					this.ChangeAnimationState(AnimationStates.AnimationPlaying);
					_isAnimationing = true;
				}else
				{
					this.ChangeAnimationState(AnimationStates.AnimationEnd);
					_isAnimationing = false;
				}
			}
		}
	}
	
	//----------------------------------------------------------
	//
	// Animation Control 
	//
	//----------------------------------------------------------
	
	public void playAnimation(string animationName)
	{
		// Bundled objects are started by default.
		this.playAnimation(animationName,true);
	}
	
	public void playAnimation(string animationName,bool useBundledAnimation)
	{
		
		bool previousNeedsComplete;
		
		// With no previous clip recorded, the new clip is treated as following one that need not
		// complete.
		if(preivousAnimation !=string.Empty)
		{
			previousNeedsComplete = animationDataSource.primaryAnimationSource[preivousAnimation].needCompleteAnimation;
		}else
		{
			previousNeedsComplete = false;
		}
		// The dictionary indexer throws KeyNotFoundException for a name that AnimationDataSource
		// did not load.
		AudioClip clip = animationDataSource.primaryAnimationSource[animationName].audioClip;

		// When the previous clip must complete, the new clip is queued to start after it;
		// otherwise it crossfades in at once.
		if(previousNeedsComplete)
		{
			this.ChangeAnimationState(AnimationStates.AnimationPlaying);
			animation.CrossFadeQueued(animationName);
		}else{
			this.ChangeAnimationState(AnimationStates.AnimationEnd);
			animation.CrossFade(animationName);
		}
		if(!pendingToPlayClips.Contains(animationName))
		{
			pendingToPlayClips.Add(animationName);
		}

		// Bundled objects of the previous clip: if it need not complete, they are stopped, rewound
		// and deactivated. If it must complete, they are stopped and rewound but stay active with
		// their particle emitters switched off.
		if(!previousNeedsComplete)
		{
			if(preivousAnimation !=string.Empty)
			{
				if(this.checkBundleAnimation(preivousAnimation))
				{
					for(int i= 0,ii=animationDataSource.primaryAnimationSource[preivousAnimation].bundledAnimationSource.Length;i<ii;i++)
					{
						Animation extraAnimation = animationDataSource.primaryAnimationSource[preivousAnimation].bundledAnimationSource[i].bundledAnimationObject;
						extraAnimation.animation.Stop();
						extraAnimation.animation.Rewind();
						extraAnimation.gameObject.SetActiveRecursively(false);
					}
				}
			}
		}else{
			if(this.checkBundleAnimation(preivousAnimation))
			{
				for(int i= 0,ii=animationDataSource.primaryAnimationSource[preivousAnimation].bundledAnimationSource.Length;i<ii;i++)
				{
					Animation extraAnimation = animationDataSource.primaryAnimationSource[preivousAnimation].bundledAnimationSource[i].bundledAnimationObject;
					extraAnimation.animation.Stop();
					extraAnimation.animation.Rewind();
					ParticleEmitter [] pe = extraAnimation.gameObject.GetComponentsInChildren<ParticleEmitter>();
					if(pe.Length >= 1)
					{
						for(int j = 0 ; j < pe.Length;j++)
						{
							pe[j].emit = false;
						}
					}
				}
			}
		}
		
		// Bundled objects of the new clip are activated with their emitters on. An order 0 object
		// starts at once while the previous main clip is still playing, and is queued otherwise.
		// Any other order is queued behind that object's current clip.
		if(useBundledAnimation)
		{
			if(this.checkBundleAnimation(animationName))
			{
				BundledAnimationSource[] animations = animationDataSource.primaryAnimationSource[animationName].bundledAnimationSource;
				for(int i = 0,ii =animationDataSource.primaryAnimationSource[animationName].bundledAnimationSource.Length;i<ii;i++)
				{
					ParticleEmitter [] pe = animations[i].bundledAnimationObject.GetComponentsInChildren<ParticleEmitter>();
					
					if(pe.Length >= 1)
					{
						for(int j = 0 ; j < pe.Length;j++)
						{
							pe[j].emit = true;
						}
					}else{
						animations[i].bundledAnimationObject.gameObject.SetActiveRecursively(true);
					}
					animations[i].bundledAnimationObject.gameObject.SetActiveRecursively(true);
					if(animations[i].order ==0)
					{
						if(!animation.IsPlaying(preivousAnimation))
						{
							animations[i].bundledAnimationObject.animation.PlayQueued(animations[i].clip);
						}else{
							animations[i].bundledAnimationObject.animation.Play(animations[i].clip);
						}
					}else{
						animations[i].bundledAnimationObject.animation.PlayQueued(animations[i].clip);
					}
				}
			}
		}
		// Recorded last, so the lookups above still see the clip being replaced.
		preivousAnimation = animationName;
	}
	public void stopAnimation(string animationName)
	{
		animation.Stop(animationName.ToString());
	}

	/// <summary>
	/// Fires Animation_States on every call, even when the state does not change.
	/// </summary>
	public void ChangeAnimationState(AnimationStates aniState)
	{
		this.animationStates = aniState;
		if(Animation_States!=null)
		{
			Animation_States(aniState);
		}
	}
	
	/// <summary>
	/// True when the clip has at least one bundled object. Like the other lookups, it throws for a
	/// name that was not loaded.
	/// </summary>
	public bool checkBundleAnimation(string animationName)
	{
		bool bundledAnimation = false;
		if(animationDataSource.primaryAnimationSource[animationName].bundledAnimationSource.Length>0)
		{
			bundledAnimation = true;
		}
		return bundledAnimation;
	}
}
