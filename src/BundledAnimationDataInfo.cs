/*
 * Plain data types describing clips grouped under a name, each entry carrying an order; the
 * Serializable ones can be saved by Unity.
 */
using System;
using UnityEngine;
public class BundledAnimationDataInfo
{
	public string bundledAnimationName;
	public string ObjectName;
	public int order;
	public string clip;
		
}
[Serializable]
public class BundledAnimationSource:IComparable
{
	public string bundledAnimationName;
	public Animation bundledAnimationObject;
	public int order;
	public string clip;
	
	/// <summary>
	/// Sorts ascending by order: 2 against 5 gives -3, so order 2 comes first.
	/// </summary>
	public int CompareTo(object obj)
    {
        return this.order-(obj as BundledAnimationSource).order;
    }
}

[Serializable]
public class BundledAnimationData:IComparable{
	public string clip;
	public Animation animation;
	public int order;

	public int CompareTo(object obj)
    {
        return this.order-(obj as BundledAnimationData).order;
    }
}

[Serializable]
public class BundledAnimations{
	public string primaryClip;
	public int order;
	public BundledAnimationData[] bundledAnimationData;
	
}
