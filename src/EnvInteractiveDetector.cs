using UnityEngine;

/// <summary>
/// Touch target that forwards a tap on a background object to its controller.
/// </summary>
public class EnvInteractiveDetector : GUI3D {
	
	
	public EnvDetectorType envDetectorType;
	public EnvInteractiveController envInteractiveController;
	
	void Start(){
	}

	private void FingerBegin(FingerTouch fingerTouch) {
		beginAction(fingerTouch);
	}

	/// <summary>
	/// Does nothing when no controller is assigned.
	/// </summary>
	private void beginAction(FingerTouch fingerTouch){
		if(envInteractiveController != null){
			envInteractiveController.clickedDetector(envDetectorType);
		}
	}
	
	private void FingerMove(FingerTouch fingerTouch) {
		movementAction(fingerTouch);
	}
	
	private void movementAction(FingerTouch fingerTouch){
		
	}

	/// <summary>
    /// Raises the finger end event.
    /// </summary>
    /// <param name='fingerTouch'>
    /// Finger touch.
    /// </param>
	private void FingerEnd(FingerTouch fingerTouch) {
	    touchEndAction();
	}
	
	private void touchEndAction(){}

    /// <summary>
    /// Raises the finger cancel event.
    /// </summary>
	private void FingerCancel() {
		
		if(Application.isEditor == false) {
		}
	}
}
