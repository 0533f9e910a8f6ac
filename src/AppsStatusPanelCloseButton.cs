/*
 * Closes the app promotion panel when a touch on this button ends.
 */
using UnityEngine;

public class AppsStatusPanelCloseButton : GUI3D_Button {

	public override void TouchEndAction() {
		Debug.Log("Close app");
		AppStatusPanelController.ClosePanel();
	}

}
