/*
 * At Awake, builds a static lookup from table ID to TextTable and fills each table from its XML
 * first. GetText then reads a string by table ID and text ID from anywhere.
 */
using System.Collections.Generic;
using UnityEngine;



public class TextDictionary :MonoBehaviour {
	 /// <summary>
	 /// The field is static, so its entries outlive this object, and a later TextDictionary skips
	 /// IDs already present and keeps the earlier tables.
	 /// </summary>
	 public static Dictionary <string,TextTable> TextTables = new Dictionary<string, TextTable>();
	 public TextTable[] textTables;
	
	void Awake(){
		
		if (FindObjectsOfType(typeof(TextDictionary)).Length>1){
			Debug.LogWarning ("More than 1 TextDictionary");
			DestroyImmediate(gameObject);
			return;
		}
		
		foreach (TextTable each in textTables){
			if (!TextTables.ContainsKey(each.ID)){
				each.populate();
				TextTables.Add(each.ID,each);
			}else{
				Debug.LogWarning ("Attempt to add texttables of same ID");
			}
		}
	}
	
	public static string GetText(string textTableID,string textID){
		if (TextTables.ContainsKey (textTableID)){
			TextTable table = TextTables [textTableID];
			return table.getText (textID);
		} else {
			Debug.LogWarning ("No textTable with ID: " + textTableID);
		}
		// An unknown table gives an empty string, while an unknown text ID in a known table gives
		// null from the table.
		return string.Empty;
	}
										    
}
