/*
 * Checks the tools and small components in the "Tools" scene, and some in the main scene. These
 * are the table-to-XML converter, gesture matching, the orbit camera, scene transitions,
 * screen-aspect layout, 3D buttons and slider, finger-manager switching and the demo scripts.
 * Input is fed by building Touch arrays, one frame per call, through Put, Drag and Stroke, so
 * timing is counted in frames. Screen size comes from environment variables set by SetScreen,
 * which must be cleared afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The tools and small components: the table converter, gestures, the orbit camera, the scene
/// transition, the 3D interface pieces and the demo scripts, each in a scene that holds it.
/// </summary>
public class ToolsTests
{
    /// <summary>After a start, loads the tools scene and runs its first frame.</summary>
    static void LoadTools()
    {
        // LoadTools expects a game already started; it loads the scene and runs one frame so the
        // scene's start code has run.
        Engine.LoadScene("Tools");
        Engine.Frame();
    }

    /// <summary>Fingers put down at the points, moved by their steps once a frame, then lifted.</summary>
    static void Drag(int frames, Vector2[] at, params Vector2[] steps)
    {
        // The positions in at are updated in place, so the caller's array ends at the last point.
        // steps must hold one entry per finger.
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
        // Each finger's id is its index. Every touch carries the frame time and a tap count of 1.
        for (int k = 0; k < at.Length; k++) t[k] = new Touch { fingerId = k, phase = phase, position = at[k], deltaPosition = delta[k], deltaTime = Engine.FrameTime, tapCount = 1 };
        Engine.SetTouches(t);
        Engine.Frame();
    }

    /// <summary>One finger along the corners (screen points), about 20 pixels a frame.</summary>
    static void Stroke(params float[] corners)
    {
        // corners holds x, y pairs; the first pair is where the finger goes down.
        Vector2 p = new Vector2(corners[0], corners[1]);
        Put(TouchPhase.Began, new[] { p }, new Vector2[1]);
        for (int i = 2; i < corners.Length; i += 2)
        {
            Vector2 d = new Vector2(corners[i], corners[i + 1]) - p;
            // A leg is split into moves of at least 20 pixels: 200,700 to 200,400 is 300 long and
            // gives 15 moves; 300,300 to 280,300 gives one move of 20.
            int n = (int)Math.Max(1, Math.Sqrt(d.x * d.x + d.y * d.y) / 20);
            // Adding d/n n times lands exactly on the corner, so the next leg starts there.
            for (int k = 0; k < n; k++) Put(TouchPhase.Moved, new[] { p += d / n }, new[] { d / n });
        }
        Put(TouchPhase.Ended, new[] { p }, new Vector2[1]);
    }

    [Fact]
    public void TablesBecomeXmlThatLoadsBackIntoTheirType()
    {
        GameRun.Start();
        Engine.LoadScene("Tools");
        // The tool turns the gift tables (entries by row; values by column, a __SEPARATOR__ between
        // the entries' blocks) into XML that reads back as the shipped gift data does.
        string written = SystemUtils.DocumentDirectory() + GameRun.Find<GXML_SceneScript>().outputFileNamePrefix + "0.xml";
        File.Delete(written);
        Engine.Frame();

        // Each entry becomes "level:count:type+index ..." so the comparison checks the content and
        // ignores XML formatting.
        Func<Gift, string[]> entries = gift => Array.ConvertAll(gift.giftInfo,
            g => g.levelReq + ":" + g.noOfGift + ":" + string.Join(" ", Array.ConvertAll(g.giftInfoValue, v => v.type + v.index)));
        Assert.Equal(entries(XMLSerializer.DeserializeObjectFromText<Gift>(((TextAsset)Resources.Load("XML/gift_iphone")).text)),
            entries(XMLSerializer.DeserializeObject<Gift>(written)));

        // The same tables with Windows line endings and a line end after the last row.
        string tables = Path.Combine(AppContext.BaseDirectory, "Resources", "Tables");
        try
        {
            // The names "" and "_giftInfoValue" give the two table files; CRLF copies are written
            // next to them and removed in finally.
            foreach (string name in new[] { "", "_giftInfoValue" })
                File.WriteAllText(Path.Combine(tables, "giftcrlf" + name + ".txt"), File.ReadAllText(Path.Combine(tables, "gift" + name + ".txt")).Replace("\n", "\r\n") + "\r\n");
            File.Delete(written);
            Engine.LoadScene("Tools");
            // The input is set before the first frame, when the conversion runs.
            GameRun.Find<GXML_SceneScript>().inputFileNames = new[] { "Tables/giftcrlf" };
            Engine.Frame();
            Assert.Equal(entries(XMLSerializer.DeserializeObjectFromText<Gift>(((TextAsset)Resources.Load("XML/gift_iphone")).text)),
                entries(XMLSerializer.DeserializeObject<Gift>(written)));
        }
        finally
        {
            File.Delete(Path.Combine(tables, "giftcrlf.txt"));
            File.Delete(Path.Combine(tables, "giftcrlf_giftInfoValue.txt"));
        }
    }

    [Fact]
    public void SwipesMatchTheDefinitionFileAndStrokesTheLetterSet()
    {
        GameRun.Start();
        List<string> matched = new List<string>();
        GestureRegconition.GestureMatch += g => matched.Add(g.gesture.desc);
        // Swipes on Cuby to the right and the left match ballright and ballleft.
        Touches.Swipe("Cuby", 100, 100);
        Touches.Swipe("Cuby", -100, 100);
        Assert.Equal(new[] { "ballright", "ballleft" }, matched);

        LoadTools();
        matched.Clear();
        // In order: an L (down, then right), a V, a Z, a touch with no move (DOT), a straight
        // stroke up, and a 20-pixel move left (BACKSPACE).
        Stroke(200, 700, 200, 400, 400, 400);
        Stroke(200, 700, 300, 580, 400, 700);
        Stroke(200, 700, 400, 700, 200, 400, 400, 400);
        Stroke(300, 500);
        Stroke(300, 300, 300, 600);
        Stroke(300, 300, 280, 300);
        Assert.Equal(new[] { "L", "V", "Z", "DOT", "up", "BACKSPACE" }, matched);
    }

    [Fact]
    public void OnlyCamModeRotatesTheCameraWithOneFingerZoomsWithTwoPansWithThreeWithinItsLimitsAndHomeResetsIt()
    {
        GameRun.Start();
        GameObject cam = GameObject.FindWithTag("MainCamera");
        TouchOrbit orbit = cam.GetComponent<TouchOrbit>();
        // Outside camera mode a drag leaves the camera where it is.
        Drag(10, new[] { new Vector2(100, 100) }, new Vector2(20, 0));
        // Outside camera mode a drag leaves the yaw at 0.
        Assert.Equal(0f, cam.transform.eulerAngles.y, 0.5f);
        Touches.Tap("CamMode");
        Engine.Seconds(1);
        Assert.True(cam.GetComponent<TouchOrbitControl>().enabled);
        Assert.Equal(1.3f, orbit.distance);

        Drag(10, new[] { new Vector2(100, 100) }, new Vector2(20, 0));
        Drag(10, new[] { new Vector2(100, 600) }, new Vector2(0, -20));
        Engine.Seconds(1);
        // A 200-pixel drag turns the yaw by 100 degrees. The vertical drag of 200 pixels down is
        // held at yMaxLimit.
        Assert.Equal(100f, cam.transform.eulerAngles.y, 0.5f);
        Assert.Equal(orbit.yMaxLimit, cam.transform.eulerAngles.x, 0.5f);

        // Two fingers 40 apart move 20 toward each other each frame, and the zoom stops at
        // minDistance.
        Drag(20, new[] { new Vector2(300, 480), new Vector2(340, 480) }, new Vector2(-20, 0), new Vector2(20, 0));
        Assert.Equal(orbit.minDistance, orbit.distance);

        // Three fingers right: the offset goes left by the way over the screen's diagonal, counted
        // from the second move, down to its limit.
        Vector2 step = new Vector2(25, 0);
        Drag(20, new[] { new Vector2(20, 300), new Vector2(60, 300), new Vector2(100, 300) }, step, step, step);
        // The first move is not counted, so 19 moves of 25 give 475 pixels. The 640x960 diagonal
        // is about 1153.8, so the offset is about -0.412.
        Assert.Equal(-19 * 25 / Mathf.Sqrt(640 * 640 + 960 * 960), orbit.offset.x, 0.01f);
        Drag(20, new[] { new Vector2(20, 300), new Vector2(60, 300), new Vector2(100, 300) }, step, step, step);
        // A second drag of the same size reaches minOffset.x, and y stays 0.
        Assert.Equal(new Vector2(orbit.minOffset.x, 0), orbit.offset);

        Touches.Tap("Home");
        Engine.Seconds(2);
        Assert.Equal(0f, cam.transform.eulerAngles.y, 0.5f);
    }

    [Fact]
    public void LoadingFadesInStopsInputShowsTheLeftScenesTipLoadsAndFadesOut()
    {
        GameRun.Start();
        LoadScene.LoadingTip[] tips = LoadScene.GetInstance().loadingTips;
        List<string> events = new List<string>();
        LoadScene.TransitionStart += f => events.Add("start " + f + " " + Application.loadedLevelName);
        LoadScene.TransitionComplete += f => events.Add("complete " + f + " " + Application.loadedLevelName);

        Touches.Tap("BubbleGame");
        // The tap disables input at once, and the first frame draws a tip with the "Loading"
        // label.
        Assert.False(FingerManager._IsEnabled);
        // Drawn in the last frame: one of the tips for the scene being left, or for every scene.
        Assert.Equal(Time.frameCount - 1, GUI.LabelFrame);
        Assert.Contains(GUI.Labels[0], Array.ConvertAll(Array.FindAll(tips, t => t.effectiveScenes.Length == 0 || Array.IndexOf(t.effectiveScenes, "MainScene") >= 0), t => t.tipText));
        Assert.Equal("Loading", GUI.Labels[1]);
        Engine.Seconds(1);
        Assert.Equal("minigame", Application.loadedLevelName);
        // The fade-in runs (true) in the scene being left, and the fade-out runs (false) in the
        // loaded one.
        Assert.Equal(new[] { "start True MainScene", "complete True MainScene", "start False minigame", "complete False minigame" }, events);
        Assert.True(FingerManager._IsEnabled);

        // A timed plain fade-in after that load only fades in.
        events.Clear();
        // A plain timed fade-in raises only the true events.
        LoadScene.FadeInTransition(0.2f);
        Engine.Seconds(1);
        Assert.Equal(new[] { "start True minigame", "complete True minigame" }, events);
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
            Engine.LoadScene("Tools");
            GameObject hide = Touches.Find("Native");
            Engine.Frame();
            Assert.False(hide.active);
            Assert.Equal(new Vector3(-1, -2, 0), Touches.Find("Rate").transform.localPosition);
            Assert.Equal(1.8f, Touches.Find("DelegateButton").transform.localPosition.x, 0.001f);

            // Android landscape wider than 3:2 draws y in.
            SetScreen(800, 480);
            LoadTools();
            Assert.Equal(2.7f, Touches.Find("Piece").transform.localPosition.y, 0.001f);

            // iPad portrait 3:4: x and, where allowed, scale grow by (3/4)/(2/3).
            SetScreen(768, 1024);
            CurrentPlatformSetting.currentPlatform = Platform.IOS_Ipad;
            LoadTools();
            Transform[] p = Array.ConvertAll(new[] { "Piece", "PieceFixedScale", "PieceFixedPlace" }, n => Touches.Find(n).transform);
            Assert.Equal(new[] { 2.25f, 2.25f, 2f }, Array.ConvertAll(p, g => g.localPosition.x));
            Assert.Equal(new[] { 1.125f, 1f, 1f }, Array.ConvertAll(p, g => g.localScale.y));
        }
        finally
        {
            // Clearing the variables gives later tests the default screen again.
            SetScreen(0, 0);
        }
    }

    static void SetScreen(int width, int height)
    {
        // A size of zero or less removes the variable instead of setting it.
        Environment.SetEnvironmentVariable("UNITY_SCREEN_WIDTH", width > 0 ? width.ToString() : null);
        Environment.SetEnvironmentVariable("UNITY_SCREEN_HEIGHT", height > 0 ? height.ToString() : null);
    }

    [Fact]
    public void ButtonsPulseAndSendTheirPressesAndTheSliderFollowsTheFingerAndKeepsItsValue()
    {
        GameRun.Start();
        LoadTools();

        Transform pulse = Touches.Find("PulseButton").transform;
        Vector2 at = Touches.ScreenPoint("PulseButton");
        Touches.Touch(TouchPhase.Began, at, Vector2.zero);
        Engine.Seconds(0.25f);
        // While held, the button pulses above 1.05, and it returns to 1 within 0.6 s of the
        // release.
        Assert.True(pulse.localScale.x > 1.05f, "scale " + pulse.localScale.x);
        Touches.Touch(TouchPhase.Ended, at, Vector2.zero);
        Engine.Seconds(0.6f);
        Assert.Equal(1f, pulse.localScale.x, 0.001f);
        // A finger lifted off the button cancels the press, which stops the pulse too.
        Touches.Touch(TouchPhase.Began, at, Vector2.zero);
        Engine.Seconds(0.25f);
        Touches.Touch(TouchPhase.Ended, at + new Vector2(0, -100), Vector2.zero);
        Engine.Seconds(0.6f);
        Assert.Equal(1f, pulse.localScale.x, 0.001f);

        // The scene's delegate writes the presses to the log; a disabled button sends none.
        StringWriter log = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(log);
        try
        {
            Touches.Tap("DelegateButton");
            Touches.Find("DelegateButton").GetComponent<GUI3DButton>().isEnabled = false;
            Touches.Tap("DelegateButton");
        }
        finally
        {
            Console.SetOut(stdout);
        }
        // Only one pressed and released pair appears, so the tap on the disabled button sent
        // nothing.
        Assert.Equal(new[] { "button pressed: DelegateButton", "button released: DelegateButton" },
            Array.FindAll(log.ToString().Split(Environment.NewLine), l => l.StartsWith("button")));
        // A manager made without a camera touches through the main one.
        Engine.RegisterPrefab(FingerManager.DefaultResourcesPath, () => SceneKit.Fingers("fingerManager", null, 0).gameObject);
        Assert.Same(Camera.main, FingerManager.CreateInstance().cam);

        // The knob starts at the kept value's place (5 of 0..10, the middle) and follows the finger.
        Transform knob = Touches.Find("Knob").transform;
        Assert.Equal(0f, knob.position.x, 0.001f);
        Camera cam = Camera.main;
        Vector3 from = cam.WorldToScreenPoint(new Vector3(0, -2, 0)), to = cam.WorldToScreenPoint(new Vector3(1, -2, 0));
        Drag(5, new[] { new Vector2(from.x, from.y) }, new Vector2((to.x - from.x) / 5, 0));
        Assert.Equal(1f, knob.position.x, 0.01f);
        // The knob's x maps to the slider value: 5 sits at 0 and 7.5 at 1, so 2.5 per world unit.
        // The value is kept in PlayerPrefs and restored after a reload.
        Assert.Equal(7.5f, PlayerPrefs.GetFloat("ACC_KEY"), 0.01f);
        LoadTools();
        Assert.Equal(1f, Touches.Find("Knob").transform.position.x, 0.01f);
    }

    [Fact]
    public void ThePanelSwitchesTheOtherFingerManagersOffAndBackAndTheShadowFollowsThePet()
    {
        GameRun.Start("Android", false);
        GameController gc = GameRun.Find<GameController>();
        // While the panel is up, its finger manager is the only one; closing the panel turns the
        // UI and interactive managers back on.
        Assert.Equal(new[] { "AppPanelFingerManager" }, Array.ConvertAll((FingerManager[])UnityEngine.Object.FindObjectsOfType(typeof(FingerManager)), f => f.name));
        AppStatusPanelController.ClosePanel();
        Assert.True(gc.uiFingerManager.gameObject.active && gc.interactiveFingerManager.gameObject.active);

        Camera ui = Touches.Find("UICamera").GetComponent<Camera>();
        // Only the non-main cameras are switched; the main camera stays on.
        SceneUtils.EnableNonMainCameras(false);
        Assert.False(ui.enabled);
        Assert.True(Camera.main.enabled);
        SceneUtils.EnableNonMainCameras(true);
        Assert.True(ui.enabled);

        GameObject.FindWithTag("mainChar").transform.position = new Vector3(0.3f, 0, 0.2f);
        Engine.Frame();
        Vector3 shadow = Touches.Find("FakeShadow").transform.localPosition;
        // After one frame the shadow follows the pet at 0.3, 0.2, and z is rounded to 3 places for
        // the comparison.
        Assert.Equal(new[] { 0.3f, -0.45f, 0.22f }, new[] { shadow.x, shadow.y, (float)Math.Round(shadow.z, 3) });
    }

    [Fact]
    public void DemoScriptsDoWhatTheirCodeSaysInTheFrameLoop()
    {
        GameRun.Start();
        // A notification scheduled before the tools scene loads is gone after the load.
        EtceteraTwoBinding.scheduleLocalNotification(60, "left over", "Open");
        int started = 0;
        DemoAnimation.AnimationLoop_onAnimationStart += () => started++;
        LoadTools();
        Transform cube = Touches.Find("Cube").transform;
        Animation demo = Touches.Find("Demo").GetComponent<Animation>(), slow = Touches.Find("Speed").GetComponent<Animation>(), fade = Touches.Find("CrossFade").GetComponent<Animation>();
        Assert.Empty(EtceteraTwoBinding.Notifications);
        // The demo allows autorotation to upright portrait only.
        Assert.Equal(new[] { true, false, false, false }, new[] { iPhoneKeyboard.autorotateToPortrait, iPhoneKeyboard.autorotateToPortraitUpsideDown,
            iPhoneKeyboard.autorotateToLandscapeLeft, iPhoneKeyboard.autorotateToLandscapeRight });
        Assert.True(demo.IsPlaying("idle0") && fade.IsPlaying("idle0") && slow.IsPlaying("ball_play_right"));
        // The start event fires once when the looping demo begins.
        Assert.Equal(1, started);
        float angle = cube.eulerAngles.z;

        Engine.Seconds(1.1f);
        Assert.True(demo.IsPlaying("idle1") && fade.IsPlaying("ball_play_left") && slow.IsPlaying("ball_play_right"));
        Engine.Seconds(1f);
        Assert.True(demo.IsPlaying("idle2") && fade.IsPlaying("idle0"));
        // The cube turns 15 degrees a second: after 2.1 s it has turned 31.5, and it stays there
        // while the rotation is paused.
        Assert.Equal(angle + 15 * 2.1f, cube.eulerAngles.z, 0.5f);
        cube.gameObject.SendMessage("togglePauseRotation");
        Engine.Seconds(1.5f);
        Assert.Equal(angle + 15 * 2.1f, cube.eulerAngles.z, 0.5f);
        Assert.False(slow.isPlaying);

        // Without looping, the marker clip's end stops the queue and is reported once.
        int completed = 0;
        DemoAnimation.AnimationLoop_onAllAnimationsComplete += () => completed++;
        demo.GetComponent<DemoAnimation>().loop = false;
        // Looping is turned off, so the end of the added thinking clip ends the queue and reports
        // completion once.
        demo.AddClip("thinking", 1f);
        demo.Play("thinking");
        Engine.Seconds(2f);
        Assert.Equal(1, completed);

        Engine.ClickGUI("Schedule Local Notification");
        Engine.ClickGUI("Start TVOut Monitor");
        Engine.Frame();
        // The GUI button schedules its notification 20 seconds ahead, and the TV-out button starts
        // listening with 10.
        Assert.Equal(20, EtceteraTwoBinding.Notifications[0].secondsFromNow);
        Assert.Equal(new[] { "startListeningForExternalScreens 10" }, EtceteraTwoBinding.Calls);
    }
}
