using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>
/// The tools and small components: the table converter, gestures, the orbit camera, the scene
/// transition, the 3D interface pieces and the demo scripts, each in a scene that holds it.
/// </summary>
public class ToolsTests
{
    /// <summary>After a start, loads a scene holding what the build puts in it.</summary>
    static void Load(Action build)
    {
        Engine.RegisterScene("Tools", build);
        Engine.LoadScene("Tools");
        Engine.Frame();
    }

    /// <summary>Fingers put down at the points, moved by their steps once a frame, then lifted.</summary>
    static void Drag(int frames, Vector2[] at, params Vector2[] steps)
    {
        Put(TouchPhase.Began, at, new Vector2[at.Length]);
        for (int i = 0; i < frames; i++)
        {
            for (int k = 0; k < at.Length; k++) at[k] += steps[k];
            Put(TouchPhase.Moved, at, steps);
        }
        Put(TouchPhase.Ended, at, new Vector2[at.Length]);
    }

    static void Put(TouchPhase phase, Vector2[] at, Vector2[] delta)
    {
        Touch[] t = new Touch[at.Length];
        for (int k = 0; k < at.Length; k++) t[k] = new Touch { fingerId = k, phase = phase, position = at[k], deltaPosition = delta[k], deltaTime = Engine.FrameTime, tapCount = 1 };
        Engine.SetTouches(t);
        Engine.Frame();
    }

    /// <summary>One finger along the corners (screen points), about 20 pixels a frame.</summary>
    static void Stroke(params float[] corners)
    {
        Vector2 p = new Vector2(corners[0], corners[1]);
        Put(TouchPhase.Began, new[] { p }, new Vector2[1]);
        for (int i = 2; i < corners.Length; i += 2)
        {
            Vector2 d = new Vector2(corners[i], corners[i + 1]) - p;
            int n = (int)Math.Max(1, Math.Sqrt(d.x * d.x + d.y * d.y) / 20);
            for (int k = 0; k < n; k++) Put(TouchPhase.Moved, new[] { p += d / n }, new[] { d / n });
        }
        Put(TouchPhase.Ended, new[] { p }, new Vector2[1]);
    }

    [Fact]
    public void TablesBecomeXmlThatLoadsBackIntoTheirType()
    {
        GameRun.Start();
        // GenerateXML reads its tables through Resources.Load, so they are written where it looks.
        string id = Guid.NewGuid().ToString("N"), input = Path.Combine(AppContext.BaseDirectory, "Resources", "Tables", id);
        string output = Path.Combine(Path.GetTempPath(), "game-tests", id);
        Directory.CreateDirectory(input);
        Directory.CreateDirectory(output);
        // Entries by row; the child table by column, one __SEPARATOR__-ended block per parent entry.
        string[] tables = { "giftA", "level\tlevelReq\tnoOfGift\nlv0\t0\t0\nlv1\t1\t2\nlv2\t2\t1",
            "giftA_giftInfoValue", "gift\t__SEPARATOR__\ta\tb\t__SEPARATOR__\tc\ntype\t\tbody\tjuice\t\tlollipop\nindex\t\t1\t2\t\t3",
            "giftB", "level\tlevelReq\tnoOfGift\nlv5\t5\t1", "giftB_giftInfoValue", "gift\ta\ntype\tbackground\nindex\t4" };
        for (int i = 0; i < tables.Length; i += 2) File.WriteAllText(Path.Combine(input, tables[i] + ".txt"), tables[i + 1]);
        try
        {
            Load(() =>
            {
                GameObject go = new GameObject("GenerateXML");
                GenerateXML root = go.AddComponent<GenerateXML>(), values = Obj("Values", go).AddComponent<GenerateXML>();
                root.isRecordByRow = true;
                root.prefix = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Gift>\n";
                root.suffix = "</Gift>\n";
                root.rootName = "giftInfo";
                root.entryName = "GiftInfo";
                root.childGXML = new[] { values };
                values.rootName = "giftInfoValue";
                values.entryName = "GiftInfoValue";
                GXML_SceneScript script = go.AddComponent<GXML_SceneScript>();
                script.rootGXML = root;
                script.inputFileNames = new[] { "Tables/" + id + "/giftA", "Tables/" + id + "/giftB" };
                script.outputFileNamePrefix = Path.Combine(output, "gift");
            });

            Func<int, string[]> read = i => Array.ConvertAll(XMLSerializer.DeserializeObject<Gift>(Path.Combine(output, "gift" + i + ".xml")).giftInfo,
                g => g.levelReq + ":" + g.noOfGift + ":" + string.Join(" ", Array.ConvertAll(g.giftInfoValue, v => v.type + v.index)));
            Assert.Equal(new[] { "0:0:", "1:2:body1 juice2", "2:1:lollipop3" }, read(0));
            Assert.Equal(new[] { "5:1:background4" }, read(1));
        }
        finally
        {
            Directory.Delete(input, true);
        }
    }

    [Fact]
    public void SwipesMatchTheDefinitionFileAndStrokesTheLetterSet()
    {
        GameRun.Start();
        List<string> matched = new List<string>();
        GestureRegconition.GestureMatch += g => matched.Add(g.gesture.desc);
        Touches.Swipe("Cuby", 100, 100);
        Touches.Swipe("Cuby", -100, 100);
        Assert.Equal(new[] { "ballright", "ballleft" }, matched);

        Load(() =>
        {
            GameObject go = new GameObject("Letters");
            GestureRegconition recogniser = go.AddComponent<GestureRegconition>();
            go.AddComponent<TestGesture>().mg = recogniser;
            GestureController gc = go.AddComponent<GestureController>();
            gc.gestureRegconition = recogniser;
            gc.gestureDefinitions = new[] { new GestureDefinition { name = "up", directionFlow = "6" } };
            gc.autoStart = true;
        });
        matched.Clear();
        Stroke(200, 700, 200, 400, 400, 400);
        Stroke(200, 700, 300, 580, 400, 700);
        Stroke(200, 700, 400, 700, 200, 400, 400, 400);
        Stroke(300, 500);
        Stroke(300, 300, 300, 600);
        Assert.Equal(new[] { "L", "V", "Z", "DOT", "up" }, matched);
    }

    [Fact]
    public void TheCameraRotatesWithOneFingerZoomsWithTwoPansWithThreeWithinItsLimits()
    {
        GameRun.Start();
        GameObject cam = GameObject.FindWithTag("MainCamera");
        TouchOrbit orbit = cam.GetComponent<TouchOrbit>();
        Touches.Tap("CamMode");
        Engine.Seconds(1);
        Assert.True(cam.GetComponent<TouchOrbitControl>().enabled);

        Drag(10, new[] { new Vector2(100, 100) }, new Vector2(20, 0));
        Drag(10, new[] { new Vector2(100, 600) }, new Vector2(0, -20));
        Engine.Seconds(1);
        Assert.Equal(100f, cam.transform.eulerAngles.y, 0.5f);
        Assert.Equal(orbit.yMaxLimit, cam.transform.eulerAngles.x, 0.5f);

        Drag(10, new[] { new Vector2(300, 480), new Vector2(340, 480) }, new Vector2(-20, 0), new Vector2(20, 0));
        Assert.Equal(orbit.minDistance, orbit.distance);

        // Three fingers right: the offset goes left by the way over the screen's diagonal, counted
        // from the second move, down to its limit.
        Vector2 step = new Vector2(25, 0);
        Drag(20, new[] { new Vector2(20, 300), new Vector2(60, 300), new Vector2(100, 300) }, step, step, step);
        Assert.Equal(-19 * 25 / Mathf.Sqrt(640 * 640 + 960 * 960), orbit.offset.x, 0.01f);
        Drag(20, new[] { new Vector2(20, 300), new Vector2(60, 300), new Vector2(100, 300) }, step, step, step);
        Assert.Equal(new Vector2(orbit.minOffset.x, 0), orbit.offset);
    }

    [Fact]
    public void LoadingFadesInStopsInputShowsTheLeftScenesTipLoadsAndFadesOut()
    {
        GameRun.Start();
        // The overlay as a scene would hold it, with tips and a skin, in place of the one made in code.
        UnityEngine.Object.Destroy(LoadScene.GetInstance().gameObject);
        GameObject go = new GameObject("LoadingScreen");
        go.active = false;
        LoadScene overlay = go.AddComponent<LoadScene>();
        overlay.loadingTips = new[] { new LoadScene.LoadingTip { tipText = "Pop every bubble", effectiveScenes = new[] { "minigame" } },
            new LoadScene.LoadingTip { tipText = "Cuby loves cookies", effectiveScenes = new[] { "MainScene" } } };
        overlay.guiSkin = new GUISkin();
        overlay.defaultLoadingScreen = (Texture)Resources.Load(LoadScene.DefaultLoadingScreenResourcePath);
        overlay.loadingIcon = (Texture)Resources.Load(LoadScene.DefaultLoadingIconResourcePath);
        go.active = true;
        List<string> events = new List<string>();
        LoadScene.TransitionStart += f => events.Add("start " + f + " " + Application.loadedLevelName);
        LoadScene.TransitionComplete += f => events.Add("complete " + f + " " + Application.loadedLevelName);

        Touches.Tap("BubbleGame");
        Assert.False(FingerManager._IsEnabled);
        Assert.Equal(new[] { "Cuby loves cookies", "Loading" }, GUI.Labels);
        Engine.Seconds(1);
        Assert.Equal("minigame", Application.loadedLevelName);
        Assert.Equal(new[] { "start True MainScene", "complete True MainScene", "start False minigame", "complete False minigame" }, events);
        Assert.True(FingerManager._IsEnabled);
    }

    [Fact]
    public void PiecesAreLaidOutForTheScreensAspectAndAndroidButtonsHideOrMove()
    {
        try
        {
            // Android, narrower than 2:3: x and scale shrink by (480/800)/(2/3).
            SetScreen(480, 800);
            GameRun.Start();
            Transform food = Touches.Find("FoodMode").transform;
            Assert.Equal(new Vector3(-2.34f, 0.9f, 0), new Vector3(food.localPosition.x, food.localScale.x, 0));
            AndroidButtonSetting hide = null, move = null;
            Load(() =>
            {
                hide = Obj("Native", null, 1, 1, 0).AddComponent<AndroidButtonSetting>();
                move = Obj("Rate", null, 1, 2, 0).AddComponent<AndroidButtonSetting>();
                move.androidButtonSwitchInfo.androidButtonDisplayMode = AndroidButtonDisplayMode.Move;
                move.androidButtonSwitchInfo.moveTargetPlace = Obj("AndroidPlace", null, -1, -2, 0);
            });
            Assert.False(hide.gameObject.active);
            Assert.Equal(new Vector3(-1, -2, 0), move.transform.localPosition);

            // Android landscape: the base 3:2 keeps y; a wider screen draws it in.
            foreach (int[] size in new[] { new[] { 960, 640, 3000 }, new[] { 800, 480, 2700 } })
            {
                SetScreen(size[0], size[1]);
                GUI3D piece = null;
                Load(() => piece = Obj("Piece", null, 1, 3, 0).AddComponent<GUI3D>());
                Assert.Equal(size[2] / 1000f, piece.transform.localPosition.y, 0.001f);
            }

            // iPad portrait 3:4: x and, where allowed, scale grow by (3/4)/(2/3).
            SetScreen(768, 1024);
            CurrentPlatformSetting.currentPlatform = Platform.IOS_Ipad;
            GUI3D[] p = new GUI3D[3];
            Load(() =>
            {
                for (int i = 0; i < 3; i++) p[i] = Obj("Piece" + i, null, 2, 4, 0).AddComponent<GUI3D>();
                p[1].canScale = false;
                p[2].canChangeResolution = false;
            });
            Assert.Equal(new[] { 2.25f, 2.25f, 2f }, Array.ConvertAll(p, g => g.transform.localPosition.x));
            Assert.Equal(new[] { 1.125f, 1f, 1f }, Array.ConvertAll(p, g => g.transform.localScale.y));
        }
        finally
        {
            SetScreen(0, 0);
        }
    }

    static void SetScreen(int width, int height)
    {
        Environment.SetEnvironmentVariable("UNITY_SCREEN_WIDTH", width > 0 ? width.ToString() : null);
        Environment.SetEnvironmentVariable("UNITY_SCREEN_HEIGHT", height > 0 ? height.ToString() : null);
    }

    [Fact]
    public void ButtonsPulseAndSendTheirPressesAndTheSliderFollowsTheFingerAndKeepsItsValue()
    {
        GameRun.Start();
        CountingButton pulse = null;
        GUI3DButton plain = null;
        PressLog log = null;
        Action build = () =>
        {
            SceneKit.Fingers("Fingers", UICamera("UICamera"), UILayer).checkFirstHitOnly = true;
            GameObject ui = new GameObject("UI");
            ui.layer = UILayer;
            pulse = Target<CountingButton>("Pulse", ui, -2, 3, 1);
            plain = Target<GUI3DButton>("Plain", ui, 2, 3, 1);
            log = new GameObject("ButtonDelegate").AddComponent<PressLog>();
            GUI3D_SliderButton slider = Target<GUI3D_SliderButton>("Track", ui, 0, -2, 5);
            slider.slider = Obj("Knob", slider.gameObject);
            slider.startPt = new Vector3(-2, 0, 0);
            slider.endPt = new Vector3(2, 0, 0);
            slider.maxValue = 10;
            slider.defaultValue = 5;
        };
        Load(build);
        GUI3DButton.buttonDelegate = log;

        Vector2 at = Touches.ScreenPoint("Pulse");
        Touches.Touch(TouchPhase.Began, at, Vector2.zero);
        Engine.Seconds(0.25f);
        Assert.True(pulse.transform.localScale.x > 1.05f, "scale " + pulse.transform.localScale.x);
        Touches.Touch(TouchPhase.Ended, at, Vector2.zero);
        Engine.Seconds(0.6f);
        Assert.Equal(1f, pulse.transform.localScale.x, 0.001f);
        Touches.Touch(TouchPhase.Began, at, Vector2.zero);
        Touches.Touch(TouchPhase.Ended, at + new Vector2(0, -100), Vector2.zero);
        Assert.Equal(new[] { "begin", "end", "begin", "cancel" }, pulse.actions);

        Touches.Tap("Plain");
        plain.isEnabled = false;
        Touches.Tap("Plain");
        Assert.Equal(new[] { "gui3DButtonPressBegin Plain", "gui3DButtonPressEnd Plain" }, log.got);

        // The knob starts at the kept value's place (5 of 0..10, the middle) and follows the finger.
        Transform knob = Touches.Find("Knob").transform;
        Assert.Equal(0f, knob.position.x, 0.001f);
        Camera cam = Touches.Find("UICamera").GetComponent<Camera>();
        Vector3 from = cam.WorldToScreenPoint(new Vector3(0, -2, 0)), to = cam.WorldToScreenPoint(new Vector3(1, -2, 0));
        Drag(5, new[] { new Vector2(from.x, from.y) }, new Vector2((to.x - from.x) / 5, 0));
        Assert.Equal(1f, knob.position.x, 0.01f);
        Assert.Equal(7.5f, PlayerPrefs.GetFloat("ACC_KEY"), 0.01f);
        Load(build);
        Assert.Equal(1f, Touches.Find("Knob").transform.position.x, 0.01f);
    }

    [Fact]
    public void ThePanelSwitchesTheOtherFingerManagersOffAndBackAndTheShadowFollowsThePet()
    {
        GameRun.Start("Android", false);
        GameController gc = GameRun.Find<GameController>();
        Assert.Equal(new[] { "AppPanelFingerManager" }, Array.ConvertAll((FingerManager[])UnityEngine.Object.FindObjectsOfType(typeof(FingerManager)), f => f.name));
        AppStatusPanelController.ClosePanel();
        Assert.True(gc.uiFingerManager.gameObject.active && gc.interactiveFingerManager.gameObject.active);

        Camera ui = Touches.Find("UICamera").GetComponent<Camera>();
        SceneUtils.EnableNonMainCameras(false);
        Assert.False(ui.enabled);
        Assert.True(Camera.main.enabled);
        SceneUtils.EnableNonMainCameras(true);
        Assert.True(ui.enabled);

        GameObject.FindWithTag("mainChar").transform.position = new Vector3(0.3f, 0, 0.2f);
        Engine.Frame();
        Vector3 shadow = Touches.Find("FakeShadow").transform.localPosition;
        Assert.Equal(new[] { 0.3f, -0.45f, 0.22f }, new[] { shadow.x, shadow.y, (float)Math.Round(shadow.z, 3) });
    }

    [Fact]
    public void DemoScriptsDoWhatTheirCodeSaysInTheFrameLoop()
    {
        GameRun.Start();
        EtceteraTwoBinding.scheduleLocalNotification(60, "left over", "Open");
        int started = 0;
        DemoAnimation.AnimationLoop_onAnimationStart += () => started++;
        Transform cube = null;
        Animation demo = null, slow = null, fade = null;
        Load(() =>
        {
            cube = new GameObject("Cube").AddComponent<CubeRotator>().transform;
            demo = Clips(new GameObject("Demo"), 1, "idle0", "idle1", "idle2");
            DemoAnimation da = demo.gameObject.AddComponent<DemoAnimation>();
            da.loopingAnimation = demo;
            da.numClips = 3;
            slow = Clips(new GameObject("Speed"), 1, "ball_play_right");
            slow.gameObject.AddComponent<TestAnimationSpeed>().charAnimation = slow;
            fade = Clips(new GameObject("CrossFade"), 1, "idle0", "ball_play_left");
            fade.gameObject.AddComponent<TestingAnimationCrossFade>().clip = fade;
            new GameObject("Etcetera").AddComponent<Etcetera2GUIManager>();
            new GameObject("MobileSetting").AddComponent<MobileSetting>();
        });
        Assert.Empty(EtceteraTwoBinding.Notifications);
        Assert.Equal(new[] { true, false, false, false }, new[] { iPhoneKeyboard.autorotateToPortrait, iPhoneKeyboard.autorotateToPortraitUpsideDown,
            iPhoneKeyboard.autorotateToLandscapeLeft, iPhoneKeyboard.autorotateToLandscapeRight });
        Assert.True(demo.IsPlaying("idle0") && fade.IsPlaying("idle0") && slow.IsPlaying("ball_play_right"));
        Assert.Equal(1, started);
        float angle = cube.eulerAngles.z;

        Engine.Seconds(1.1f);
        Assert.True(demo.IsPlaying("idle1") && fade.IsPlaying("ball_play_left") && slow.IsPlaying("ball_play_right"));
        Engine.Seconds(1f);
        Assert.True(demo.IsPlaying("idle2") && fade.IsPlaying("idle0"));
        Assert.Equal(angle + 15 * 2.1f, cube.eulerAngles.z, 0.5f);
        cube.gameObject.SendMessage("togglePauseRotation");
        Engine.Seconds(1.5f);
        Assert.Equal(angle + 15 * 2.1f, cube.eulerAngles.z, 0.5f);
        Assert.False(slow.isPlaying);

        Engine.ClickGUI("Schedule Local Notification");
        Engine.ClickGUI("Start TVOut Monitor");
        Engine.Frame();
        Assert.Equal(20, EtceteraTwoBinding.Notifications[0].secondsFromNow);
        Assert.Equal(new[] { "startListeningForExternalScreens 10" }, EtceteraTwoBinding.Calls);
    }
}

/// <summary>A piece derived from GUI3D_Button, as the game's buttons are, keeping the actions it got.</summary>
public class CountingButton : GUI3D_Button
{
    public List<string> actions = new List<string>();
    public override void TouchBeginAction() { actions.Add("begin"); }
    public override void TouchEndAction() { actions.Add("end"); }
    public override void TouchCancelAction() { actions.Add("cancel"); }
}

/// <summary>The object GUI3DButton.buttonDelegate names: keeps the press messages with the button's name.</summary>
public class PressLog : MonoBehaviour
{
    public List<string> got = new List<string>();
    void gui3DButtonPressBegin(GameObject b) { got.Add("gui3DButtonPressBegin " + b.name); }
    void gui3DButtonPressEnd(GameObject b) { got.Add("gui3DButtonPressEnd " + b.name); }
}
