/*
 * Holds the Recorder and Notification option states, caching them from GameController in Start. It
 * then raises a static event so that buttons can draw their initial state. ClickBtn flips an
 * option through GameController, which returns the new value. Flipping Recorder also switches the
 * AnimationResolver's recording mode.
 */
using UnityEngine;

public class OptionsController : MonoBehaviour {

    private GameController gc;
    private AnimationResolver ar;

    private bool canListen;
    private bool canNotes;

    public delegate void OptionsControllerBtnActive_EventHandler();
    public static event OptionsControllerBtnActive_EventHandler OptionsControllerBtnStateUpadted;

    public Texture BtnOn;
    public Texture BtnOff;

    public void Start()
    {
        init();
        initBtn();
    }

    public void initBtn()
    {
        canListen = gc.getCanListen();
        canNotes = gc.getCanNotes();

        // The null check skips the raise when no button has subscribed.
        if (OptionsControllerBtnStateUpadted != null)
            OptionsControllerBtnStateUpadted();
    }

    public void init()
    {
        // Both components must be on this same GameObject.
        gc = GetComponent<GameController>();
        ar = GetComponent<AnimationResolver>();
    }

    public void ClickBtn(OptionsType ot)
    {
        switch (ot)
        {
            case OptionsType.Recorder:
                // The toggle returns the new state, which is then cached and passed to the
                // resolver.
                canListen = gc.switchOptionsListen();
                ar.switchRecordingMode(canListen);
                break;

            case OptionsType.Notification:
                canNotes = gc.switchOptionNotes();
                break;            
        }
        
    }

    public bool isBtnOn(OptionsType ot)
    {
        switch (ot)
        {
            case OptionsType.Notification:
                return canNotes;

            case OptionsType.Recorder:
                return canListen;

            default:
                return false;
        }
    }
}
