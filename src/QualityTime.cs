/*
 * Defines a component whose OnPreRender callback does no work.
 */
using UnityEngine;

public class QualityTime : MonoBehaviour {

	void OnPreRender ()
	{
	
	}
}
