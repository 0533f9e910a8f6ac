/*
 * Editor context-menu helper that fills itemIcon with the GameObject of every child carrying
 * ItemIconInfo and replaces the previous array.
 */
using UnityEngine;

public class DialogButtonCollector : MonoBehaviour {
	public GameObject[] itemIcon;
	
	[ContextMenu ("Assign ItemIcon")]
	public void assignItemIcon(){
		ItemIconInfo[] itemIconInfo = GetComponentsInChildren<ItemIconInfo>();
		itemIcon = new GameObject[itemIconInfo.Length];
		for(int i =0; i<itemIconInfo.Length; i++){
			itemIcon[i] = itemIconInfo[i].gameObject;
		}
	}
}
