using UnityEngine;

/// <summary>
/// Builds the name-to-source lookup from GameController.animationData on Start. Its callers index
/// it directly, so it must run before any playAnimation.
/// </summary>
public class AnimationDataSource : MonoBehaviour {
	
	public GameController _gameController;
	
	public System.Collections.Generic.Dictionary<string ,PrimaryAnimationSource> primaryAnimationSource 
		= new System.Collections.Generic.Dictionary<string, PrimaryAnimationSource>();
	public BundledAnimationsObject bundledAnimationObject;
	
	public void Start()
	{
		this.initRef();
		this.initAnimation();
	}
	public void initRef()
	{
		_gameController = GameObject.FindWithTag("gameController").GetComponent<GameController>();
	}
	public void initAnimation()
	{
		//Initialize primary animation.
		for (int i = 0 , ii = _gameController.animationData.primaryAnimationData.Length;i<ii;i++) 
		{
			PrimaryAnimationSource pas = new PrimaryAnimationSource();
			PrimaryAnimationData pad = _gameController.animationData.primaryAnimationData[i];
			
			//get primary animation key
			string animationkey = pad.animationName;
			
			
			//get PrimaryAnimation name
			pas.animationName = pad.animationName;
			
			//get primary audio clip
			if(pad.audioName != string.Empty)
			{
				// Audio is loaded from Resources/Audio/CharAudio/ using the entry's audioName.
				pas.audioClip = (AudioClip)Resources.Load("Audio/CharAudio/" + pad.audioName);
			}
			
			//get checkComplte animation or not.
			pas.needCompleteAnimation = pad.needCompleteAnimation;
			
			//get primary animation clip.
			pas.primaryAnimation = pad.primaryClip;
			
			//Initialize bundled animation.
			int bundledCount = pad.bundledAnimationDataInfo.Length;
			pas.bundledAnimationSource = new BundledAnimationSource[bundledCount];
			for (int j = 0; j < bundledCount; j++) 
			{
				pas.bundledAnimationSource[j] = new BundledAnimationSource();
				BundledAnimationSource bds = pas.bundledAnimationSource[j];
				BundledAnimationDataInfo bdi = pad.bundledAnimationDataInfo[j];
				
				//get extra aniation key
				bds.bundledAnimationName = bdi.bundledAnimationName;
				//get extra animation Clip
				bds.clip = bdi.clip;
				//get extra object animation Order
				bds.order = bdi.order;
				//get extra animation object
				// Extra objects are resolved by name through bundledAnimationObject.
				bds.bundledAnimationObject = bundledAnimationObject.getAnimationObj(bdi.ObjectName);
			}
			 
			// Dictionary.Add throws on a duplicate animationName, so every name in the data must
			// be unique.
			primaryAnimationSource.Add(animationkey,pas);
		}
	}
}
