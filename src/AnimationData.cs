/*
 * Plain holder for the array of primary animation entries, one for each clip.
 */
using UnityEngine;

public class AnimationData {

	public PrimaryAnimationData[] primaryAnimationData;
}
