using System.IO;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The tools and demos scene, "Tools": the table converter with the gift tables, the letter
/// gestures, the 3D interface pieces and buttons with the slider, and the demo scripts, each with
/// the inspector fields its scripts read.
/// </summary>
public static class ToolsScene
{
    public static void Register()
    {
        Engine.RegisterScene("Tools", Build);
    }

    static void Build()
    {
        Camera cam = UICamera("Main Camera");
        cam.gameObject.tag = "MainCamera";
        Fingers("Fingers", cam, UILayer).checkFirstHitOnly = true;

        Tables();
        Letters();
        Pieces();
        Buttons();
        Demos();
    }

    /// <summary>The gift table and its giftInfoValue child table, from Resources/Tables, written as the gift XML.</summary>
    static void Tables()
    {
        GameObject go = new GameObject("GenerateXML");
        GenerateXML root = go.AddComponent<GenerateXML>(), values = Obj("Values", go).AddComponent<GenerateXML>();
        root.isRecordByRow = true;
        root.prefix = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Gift>\n";
        root.suffix = "</Gift>\n";
        root.rootName = "giftInfo";
        root.entryName = "GiftInfo";
        root.childGXML = new GenerateXML[] { values };
        values.rootName = "giftInfoValue";
        values.entryName = "GiftInfoValue";
        GXML_SceneScript script = go.AddComponent<GXML_SceneScript>();
        script.rootGXML = root;
        script.inputFileNames = new string[] { "Tables/gift" };
        script.outputFileNamePrefix = "gift";
        Debug.Log("the table tool writes Tables/gift to " + Path.GetFullPath(SystemUtils.DocumentDirectory() + script.outputFileNamePrefix + "0.xml"));
    }

    /// <summary>The letter gestures of TestGesture and one from the inspector; each match is logged.</summary>
    static void Letters()
    {
        GameObject go = new GameObject("Letters");
        GestureRegconition recogniser = go.AddComponent<GestureRegconition>();
        go.AddComponent<TestGesture>().mg = recogniser;
        GestureController gc = go.AddComponent<GestureController>();
        gc.gestureRegconition = recogniser;
        GestureDefinition up = new GestureDefinition();
        up.name = "up";
        up.directionFlow = "6";
        gc.gestureDefinitions = new GestureDefinition[] { up };
        gc.autoStart = true;
        go.AddComponent<GestureLog>();
    }

    /// <summary>Buttons that Android hides or moves, and pieces laid out for the screen's aspect.</summary>
    static void Pieces()
    {
        Obj("Native", null, 1, 1, 0).AddComponent<AndroidButtonSetting>();
        AndroidButtonSetting move = Obj("Rate", null, 1, 2, 0).AddComponent<AndroidButtonSetting>();
        move.androidButtonSwitchInfo.androidButtonDisplayMode = AndroidButtonDisplayMode.Move;
        move.androidButtonSwitchInfo.moveTargetPlace = Obj("AndroidPlace", null, -1, -2, 0);

        Obj("Piece", null, 2, 3, 0).AddComponent<GUI3D>();
        Obj("PieceFixedScale", null, 2, 3, 0).AddComponent<GUI3D>().canScale = false;
        Obj("PieceFixedPlace", null, 2, 3, 0).AddComponent<GUI3D>().canChangeResolution = false;
    }

    /// <summary>A pulsing button, a button that tells its delegate of presses, and a slider.</summary>
    static void Buttons()
    {
        GameObject ui = new GameObject("UI");
        ui.layer = UILayer;
        Target<GUI3D_Button>("PulseButton", ui, -2, 3, 1);
        Target<GUI3DButton>("DelegateButton", ui, 2, 3, 1);
        GUI3DButton.buttonDelegate = new GameObject("ButtonPresses").AddComponent<ButtonPressLog>();
        GUI3D_SliderButton slider = Target<GUI3D_SliderButton>("Slider", ui, 0, -2, 5);
        slider.slider = Obj("Knob", slider.gameObject);
        slider.startPt = new Vector3(-2, 0, 0);
        slider.endPt = new Vector3(2, 0, 0);
        slider.maxValue = 10;
        slider.defaultValue = 5;
    }

    /// <summary>The demo scripts: clips queued and cross-faded, a turning cube, the Etcetera buttons, the keyboard setting.</summary>
    static void Demos()
    {
        new GameObject("Cube").AddComponent<CubeRotator>();
        Animation demo = Clips(new GameObject("Demo"), 1, "idle0", "idle1", "idle2");
        DemoAnimation da = demo.gameObject.AddComponent<DemoAnimation>();
        da.loopingAnimation = demo;
        da.numClips = 3;
        Animation slow = Clips(new GameObject("Speed"), 1, "ball_play_right");
        slow.gameObject.AddComponent<TestAnimationSpeed>().charAnimation = slow;
        Animation fade = Clips(new GameObject("CrossFade"), 1, "idle0", "ball_play_left");
        fade.gameObject.AddComponent<TestingAnimationCrossFade>().clip = fade;
        new GameObject("Etcetera").AddComponent<Etcetera2GUIManager>();
        new GameObject("MobileSetting").AddComponent<MobileSetting>();
    }
}

/// <summary>The 3D buttons' delegate: writes each press to the log with the button's name.</summary>
public class ButtonPressLog : MonoBehaviour
{
    void gui3DButtonPressBegin(GameObject button) { Debug.Log("button pressed: " + button.name); }
    void gui3DButtonPressEnd(GameObject button) { Debug.Log("button released: " + button.name); }
    void gui3DButtonPressCancel(GameObject button) { Debug.Log("button press cancelled: " + button.name); }
}

/// <summary>Writes each matched gesture to the log by the name it was added under.</summary>
public class GestureLog : MonoBehaviour
{
    void Start()
    {
        GestureRegconition.GestureMatch += gmi => Debug.Log("gesture: " + gmi.gesture.desc);
    }
}
