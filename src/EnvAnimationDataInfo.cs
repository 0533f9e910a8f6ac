/*
 * Settings for one environment object: its name, clip counts, effect index and audio name prefix.
 */
using UnityEngine;

public class EnvAnimationDataInfo{
	
	public string envObjName;
	public int noOfPlayAnimation;
	public int noOfIdleAnimation;
	public int playAnimationEff;
	public string audioName;
	
}
