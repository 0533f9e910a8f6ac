/*
 * Holds an array of per-object environment animation settings.
 */
using UnityEngine;

public class EnvAnimationData {
	
	public EnvAnimationDataInfo[] envAnimationDataInfo;
	
}
