using UnityEngine;

/// <summary>
/// Reads Input.touches each frame, converts each into a UITouch and hands it to the method for its
/// phase. Stationary touches send nothing.
/// </summary>
public class UIViewController : MonoBehaviour {

	void Update () {
		foreach (Touch touch in Input.touches) {
			UITouch uiTouch = new UITouch();
			uiTouch.ConvertTouch(touch);
			if (touch.phase == TouchPhase.Began) {
				OnTouchBegan(uiTouch);
			} else if (touch.phase == TouchPhase.Moved) {
				OnTouchMoved(uiTouch);
			} else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				OnTouchEnded(uiTouch);
			}
		}
	}

	public virtual void OnTouchBegan (UITouch touch) {
	}

	public virtual void OnTouchMoved (UITouch touch) {
	}

	public virtual void OnTouchEnded (UITouch touch) {
	}
}
