/*
 * Inspector form of a primary animation that holds the AudioClip itself instead of an audio name,
 * plus its bundled sources.
 */
using UnityEngine;

[System.Serializable] 
public class PrimaryAnimationSource
{
	public string animationName;
	public string primaryAnimation;
	public bool needCompleteAnimation;
	public AudioClip audioClip;
	public BundledAnimationSource[] bundledAnimationSource;
}
