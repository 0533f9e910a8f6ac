/*
 * Data for one primary animation: its name, clip, audio name, completion flag and bundled
 * animation entries.
 */
using UnityEngine;

public class PrimaryAnimationData
{
	public string animationName;
	public bool needCompleteAnimation;
	public string audioName;
	public string primaryClip;
	public BundledAnimationDataInfo[] bundledAnimationDataInfo;
}
