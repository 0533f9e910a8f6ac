/*
 * Scale-pulse button. It grows toward its original scale times scaleOffsetMultifier while pressed,
 * looping by loopType, and tweens back on release or cancel. Subclasses get TouchBeginAction,
 * TouchEndAction and TouchCancelAction hooks. Mouse events drive it in the editor, and finger
 * messages from FingerManager elsewhere.
 */
using UnityEngine;
using System.Collections;

public class GUI3D_Button : GUI3D
{
	protected Hashtable _scaleHash, _orgScaleHash;
    protected Vector3 _orginalScale;
    public iTween.LoopType loopType = iTween.LoopType.pingPong;
    //  for scale ani
    public Vector3 scaleOffsetMultifier = new Vector3(1.2f, 1.2f, 1.2f);
    public float scaleTime = .5f;
    //  set sound effect
    public bool useSoundEffect = true;

    
	void Start()
    {
        // Start runs after GUI3D's Awake, so the saved scale already includes any screen-fit
        // scaling.
        _orginalScale = transform.localScale;
        // ignoretimescale keeps the tweens running when Time.timeScale is 0.
        _orgScaleHash = iTween.Hash("x", _orginalScale.x, "y", _orginalScale.y, "z", _orginalScale.z, "time", scaleTime, "ignoretimescale", true);
        _scaleHash = iTween.Hash("x", _orginalScale.x * scaleOffsetMultifier.x, "y", _orginalScale.y * scaleOffsetMultifier.y, "z", _orginalScale.z * scaleOffsetMultifier.z, "time", scaleTime, "looptype", loopType, "ignoretimescale", true);
    }
	
	
    #region Mouse Input
    void OnMouseDown()
    {
        // Stopping the running ScaleTo first keeps a press from fighting a return tween still in
        // progress.
        iTween.Stop(gameObject, "ScaleTo");
        iTween.ScaleTo(gameObject, _scaleHash);
        TouchBeginAction();
    }
	//  multitouch input
    void FingerBegin(FingerTouch fingerTouch)
    {
        // In the editor, finger messages are ignored so that the mouse handlers are the only input
        // path.
        if (!Application.isEditor)
        {
            iTween.Stop(gameObject, "ScaleTo");
            iTween.ScaleTo(gameObject, _scaleHash);
            TouchBeginAction();
        }
    }

    public virtual void TouchBeginAction()
    {
    }
    
	void OnMouseUp()
    {
        touchEndAction();
    }
	//  multitouch input
    void FingerEnd(FingerTouch fingerTouch)
    {
        if (!Application.isEditor)
        {
            touchEndAction();
        }
    }

    private void touchEndAction()
    {
        returnToOriginalScale();
        TouchEndAction();
    }

    public virtual void TouchEndAction()
    {
    }
	//  multitouch input
    void FingerCancel()
    {
        if (!Application.isEditor)
        {
            returnToOriginalScale();
            TouchCancelAction();
        }
    }
    /// <summary>
    /// Reached only through FingerCancel; there is no mouse counterpart.
    /// </summary>
    public virtual void TouchCancelAction()
    {
    }

	#endregion
	void returnToOriginalScale()
    {
        iTween.Stop(gameObject, "ScaleTo");
        iTween.ScaleTo(gameObject, _orgScaleHash);
    }
}
