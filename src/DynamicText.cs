/*
 * Puts a localized string from TextDictionary, unescaped, on this object's TextMesh, and fetches
 * it at Start unless startAtWake is cleared.
 */
using UnityEngine;


public class DynamicText : MonoBehaviour {
	public string textTableID;
	public string textID;
	private TextMesh _textMesh;
	public bool startAtWake = true;
	// Use this for initialization
	void Start () {

		_textMesh =GetComponent<TextMesh>();

				
		if (startAtWake) {
			
			getText ();
		}
	}
	
	/// <summary>
	/// This uses _textMesh, which is only set in Start, so callers must wait until Start has run.
	/// </summary>
	public void getText(){		
	
		_textMesh.text = TextUtils.Unescape(TextDictionary.GetText(textTableID,textID));
	}
	
}
