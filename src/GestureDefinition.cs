/*
 * Pairs a gesture name with its direction string, serializable for the inspector and for XML
 * loading.
 */
using System;

[Serializable]
public class GestureDefinition {
	public string name;
	public string directionFlow;	
}
