/*
 * Button that forwards presses to one shared receiver. Mouse events and FingerManager's finger
 * messages both lead to the same three callbacks, sent by SendMessage to the static buttonDelegate
 * with this button's GameObject as the argument. A disabled button sends nothing. It can also dim
 * itself while disabled by changing the material's _Color.
 */
using UnityEngine;

public class GUI3DButton : GUI3D
{
	/// <summary>
	/// Static, so every GUI3DButton reports to the same receiver; it must be set before the first
	/// press.
	/// </summary>
	public static MonoBehaviour buttonDelegate = null;
	
    bool _isEnabled = true;
    Color enablingColor;
    Color disablingColor;
    bool _enablingDisplayAdjustmnet = false;

    bool canChangeColor = true;

    /// <summary>
    /// "new" hides GUI3D.Awake, so base.Awake is called explicitly to keep the screen-fit
    /// adjustment.
    /// </summary>
    protected new void Awake()
    {
        base.Awake();
        canChangeColor = renderer.material.HasProperty("_Color");

        if(canChangeColor)
        {
            enablingColor = renderer.material.GetColor("_Color");
            // Halves RGB but keeps alpha; e.g. (1, 0.8, 0.6, 1) becomes (0.5, 0.4, 0.3, 1).
            disablingColor = enablingColor * 0.5f;
            disablingColor.a = enablingColor.a;
        }
    }

    void updateColor()
    {
        if (!canChangeColor)
        {
            return;
        }

        // Colour follows isEnabled only while this flag is on; turning the flag off leaves
        // whatever colour is current.
        if (_enablingDisplayAdjustmnet)
        {
            renderer.material.SetColor("_Color", _isEnabled ? enablingColor : disablingColor);
        }
    }
	
    public bool enablingDisplayAdjustmnet
    {
        get
        {
            return _enablingDisplayAdjustmnet;
        }
        set
        {
            // Setters return early on an unchanged value, so the material is only rewritten on a
            // real change.
            if (_enablingDisplayAdjustmnet == value)
            {
                return;
            }
            _enablingDisplayAdjustmnet = value;
            updateColor();
        }
    }
	
    public bool isEnabled
    {
        get
        {
            return _isEnabled;
        }
        set
        {
            if (_isEnabled == value)
            {
                return;
            }
            _isEnabled = value;
            updateColor();
        }
    }

    void FingerBegin(FingerTouch fingerTouch)
    {
        sendPressBegin();
    }

    void OnMouseDown()
    {
        sendPressBegin();
    }

    void sendPressBegin()
    {
        sendDelegateCallback("gui3DButtonPressBegin");
    }

    void FingerEnd(FingerTouch fingerTouch)
    {
        sendPressEnd();
    }

    void OnMouseUp()
    {
        sendPressEnd();
    }

    void sendPressEnd()
    {
        sendDelegateCallback("gui3DButtonPressEnd");
    }
	
	void FingerCancel()
	{
		sendPressCancel();
	}
	
	void sendPressCancel()
	{
		sendDelegateCallback("gui3DButtonPressCancel");
	}

    void sendDelegateCallback(string message)
    {
        if (_isEnabled)
		{
			buttonDelegate.SendMessage(message, this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
