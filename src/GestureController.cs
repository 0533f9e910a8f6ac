/*
 * At Start, optionally loads gesture definitions from an XML asset, registers each name and
 * direction string with the recognizer, and enables the recognizer only if autoStart is set.
 */
using UnityEngine;
using System.Xml.Serialization;

public class GestureController : MonoBehaviour {
	public TextAsset definitionFile;
	public bool useDefinitionFile;
	public bool autoStart;
	public GestureDefinition[] gestureDefinitions;
	public GestureRegconition gestureRegconition;
	
	// Use this for initialization
	void Start () {
		
		if (useDefinitionFile && definitionFile){
			// The XML result replaces the inspector array entirely.
			gestureDefinitions = XMLSerializer.DeserializeObjectFromText<GestureDefinition[]>(definitionFile.text);
		}
		
		foreach(GestureDefinition gd in gestureDefinitions){
			gestureRegconition.addGesture(gd.name,gd.directionFlow);
		}
		
		gestureRegconition.enabled = autoStart;
	}
}
