/*
 * In Awake, allows autorotation to upright portrait only and disables upside-down and both
 * landscape orientations.
 */
using UnityEngine;

public class MobileSetting : MonoBehaviour {

	void Awake () {
        iPhoneKeyboard.autorotateToPortrait = true;
        iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
        iPhoneKeyboard.autorotateToLandscapeLeft = false;
        iPhoneKeyboard.autorotateToLandscapeRight = false;
    }
}
