/*
 * A button inside a popup dialog. Touching it calls PopUpDialog.ClickOK with the button's
 * configured type. The dialog is found in Start as a child of the gameController object, so
 * touches before Start has run have no dialog to call.
 */
using UnityEngine;

public class PopUpBtn : GUI3D {

    private PopUpDialog popUpDialog;
    public PopUpBtnType popUpBtnType;
    void Start()
    {
        popUpDialog = GameObject.FindWithTag("gameController").GetComponentInChildren<PopUpDialog>();
    }

    void FingerBegin(FingerTouch fingerTouch)
    {
        ClickButton();
    }
    void ClickButton()
    {
            popUpDialog.ClickOK(popUpBtnType);
    }

    void FingerEnd(FingerTouch fingerTouch)
    {
        touchEndAction();
    }

    void touchEndAction()
    {

    }

    void FingerCancel()
    {
        if (!Application.isEditor)
        {

        }

    }
}
/// <summary>
/// Currently a single value, which each PopUpBtn passes to ClickOK.
/// </summary>
public enum PopUpBtnType
{
    ClickOK,
}
