/*
 * Describes one item icon: its item index, its icon texture, and a lock icon that disableLock and
 * enableLock hide or show together with its children.
 */
using UnityEngine;

public class ItemIconInfo : MonoBehaviour {
	
	public int itemIndex;
	public GameObject itemIconTexture;
	
	public GameObject lockIcon;
	public TextMesh unlockLvText;
	
	public void disableLock(){
		lockIcon.SetActiveRecursively(false);
	}
	
	public void enableLock(){
		lockIcon.SetActiveRecursively(true);
	}
	
}
