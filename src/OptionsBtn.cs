/*
 * A toggle button in the options screen for one OptionsType. A touch asks OptionsController to
 * flip that option, then redraws the button from the controller's cached state. Redrawing swaps
 * the material texture between the controller's On and Off textures and sets the child TextMesh to
 * "ON" or "OFF". The button also redraws once when the controller broadcasts its initial state.
 */
using UnityEngine;

public class OptionsBtn : GUI3D {
    
    public OptionsType optionsType;
    private OptionsController oc;
    /// <summary>
    /// The controller is found and the listeners are registered in Awake so both are ready before
    /// the controller raises its state event in Start.
    /// </summary>
    new void Awake()
    {
        base.Awake();
        oc = GameObject.FindWithTag("gameController").GetComponentInChildren<OptionsController>();
        registerChangeSceneListeners();
        // The state listener is a one-shot subscription that removes itself after the first
        // broadcast.
        registerOptionsBtnListeners();
    }

    void FingerBegin(FingerTouch fingerTouch)
    {
        ClickButton();
    }
    void ClickButton()
    {
        // The controller toggles first, so checkBtnState reads the new value.
        oc.ClickBtn(optionsType);
        checkBtnState(optionsType);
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

    /// <summary>
    /// Only Notification and Recorder are looked up. Any other type is drawn as OFF.
    /// </summary>
    public void checkBtnState(OptionsType ot)
    {
        Texture btnOn = oc.BtnOn;
        Texture btnOff = oc.BtnOff;
        bool isOn = false;
        // Needs a TextMesh on this object or a child of it, otherwise setting the text throws.
        TextMesh stateLabel = base.GetComponentInChildren<TextMesh>();

        switch (ot)
        {
            case OptionsType.Notification:
                if (oc.isBtnOn(ot))
                {
                    isOn = true;
                }
                break;

            case OptionsType.Recorder:
                if (oc.isBtnOn(ot))
                {
                    isOn = true;
                }
                break;
        }        

        if (isOn)
        {
            base.renderer.material.mainTexture = btnOn;
            stateLabel.text = "ON";
        }
        else
        {
            base.renderer.material.mainTexture = btnOff;
            stateLabel.text = "OFF";
        }
    }

    void registerOptionsBtnListeners()
    {
        OptionsController.OptionsControllerBtnStateUpadted += new OptionsController.OptionsControllerBtnActive_EventHandler(OptionsBtnStateUpdated);
    }

    void removeOptionsBtnListeners()
    {
        OptionsController.OptionsControllerBtnStateUpadted -= new OptionsController.OptionsControllerBtnActive_EventHandler(OptionsBtnStateUpdated);
    }

    /// <summary>
    /// Syncs the button with the controller's first broadcast and then unsubscribes. Later changes
    /// are redrawn through ClickButton.
    /// </summary>
    void OptionsBtnStateUpdated()
    {
        checkBtnState(optionsType);
        removeOptionsBtnListeners();
    }

    void registerChangeSceneListeners()
    {
        GamePlayButtonController.changeScene += new GamePlayButtonController.ChangeSceneEventHandler(changeScene);
    }

    void removeChangeSceneListener()
    {
        GamePlayButtonController.changeScene -= new GamePlayButtonController.ChangeSceneEventHandler(changeScene);
    }

    void changeScene()
    {
        endListener();
    }

    void endListener()
    {
        removeChangeSceneListener();
        removeOptionsBtnListeners();
    }

    /// <summary>
    /// Removing a handler that is no longer subscribed leaves a C# event unchanged, so calling this
    /// again after changeScene has no effect.
    /// </summary>
    void OnDestroy()
    {
        endListener();
    }
}
