/*
 * Each frame, copies a midpoint object's world x and z (z plus 0.02) into the shadow's local
 * position, keeping its height.
 */
using UnityEngine;

public class FakeShadow : MonoBehaviour {
	
	public GameObject CharMidPointObj;
	public GameObject fakeShadow;
	
	public void Start() {
		updateFakeShadowPos();
	}
	
	public void Update() {
		updateFakeShadowPos();
	}
	
	public void updateFakeShadowPos() {
		Vector3 pointPosition = CharMidPointObj.transform.position;
		fakeShadow.transform.localPosition = new Vector3(pointPosition.x, fakeShadow.transform.localPosition.y,pointPosition.z+0.02f);
	}
}
