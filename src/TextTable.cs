/*
 * Holds ID-to-text entries read from an XML asset. populate must run before getText, or getText
 * finds nothing and returns null.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using UnityEngine;

public class TextMap {
	public string ID;	
	public string text;
}
[Serializable]
public class TextTable  {			
	public TextAsset texMapFile; //Text Map file
	public TextMap[] textMaps;
	public string ID="Fill in the ID";
	
	private Dictionary <string,TextMap> _textMaps= new  Dictionary <string,TextMap> ();
	
	
	public void populate(){
	
		// Replaces any entries set in the inspector with the file's contents.
		textMaps = XMLSerializer.DeserializeObjectFromText<TextMap[]>(texMapFile.text);
		foreach (TextMap each in textMaps){
			// When IDs repeat, the first entry wins.
			if (!_textMaps.ContainsKey(each.ID)){
				_textMaps.Add(each.ID,each);
			}else{
				Debug.LogWarning("Attempt to add textmap with same ID");
			}
		}			
	}
	
	public string getText(string ID){
		if (_textMaps.ContainsKey(ID)){	
			
		
			return _textMaps[ID].text;
		}
		return null;
	}	
}
