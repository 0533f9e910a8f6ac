/*
 * Serializable Inspector entry that names one shared prop by a SharedObj value.
 */
using UnityEngine;

[System.Serializable] 
public class BgAndCharSharedProps {
	
	public SharedObj sharedObj;	
	
}
