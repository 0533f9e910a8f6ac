/*
 * Indexes the assigned Animation components by object name at Start; duplicate names, unknown
 * names or lookups before Start throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class BundledAnimationsObject : MonoBehaviour {
	
	public Animation[] animationObj;
	public Dictionary<string, Animation> AnimationObjRef = new Dictionary<string, Animation>();
	
	// Use this for initialization
	public void Start () {
		for (int i=0; i<animationObj.Length; i++){
			AnimationObjRef.Add(animationObj[i].name, animationObj[i]);
		}
	}
	
	public Animation getAnimationObj( string objName ){
		return AnimationObjRef[objName].animation;
	}
}
