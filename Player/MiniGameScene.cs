using UnityEngine;
using static SceneKit;

/// <summary>
/// The bubble mini game scene: the stage list, the blower with its clips, the twelve bubble slots,
/// the countdown, the options and tutorial pages, the gift banner and the pop-up, each with the
/// inspector fields its scripts read; and the prefabs the scripts instantiate (bubble, tap icon,
/// rating texts). The controller is made last, so the scripts it calls in its Start have started.
/// </summary>
public static class MiniGameScene
{
    /// <summary>The pop-up's layer: its buttons have their own finger manager, which stays on while a pause turns the game view's off.</summary>
    const int PopUpLayer = 10;

    const string BubblePath = "prefab/minigame/bubble";
    const string ClickDisplayPath = "prefab/minigame/clickDisplay";
    const string RatingPath = "prefab/minigame/rating_";

    /// <summary>Seconds of a bubble clip: the 105 frames at 30 per second BubbleAnimationController counts on.</summary>
    const float BubbleClipLength = 3.5f;

    public static void Register()
    {
        Engine.RegisterScene("minigame", Build);
        Engine.RegisterPrefab(BubblePath, Bubble);
        Engine.RegisterPrefab(ClickDisplayPath, ClickDisplay);
        foreach (string rating in new string[] { "Perfect", "Good", "OK", "Miss" })
        {
            string text = rating;
            Engine.RegisterPrefab(RatingPath + text, () => Rating(text));
        }
    }

    static void Build()
    {
        Camera uiCam = UICamera("UICamera");
        GameObject camGo = Obj("Main Camera", null, 0, 0, -10);
        camGo.tag = "MainCamera";
        camGo.AddComponent<Camera>();
        FingerManager gameView = Fingers("GameViewFingerManager", uiCam, UILayer);
        Fingers("PopUpFingerManager", uiCam, PopUpLayer);

        GameObject[] slots = new GameObject[12];
        GameObject grid = Obj("BubbleGrid", null);
        grid.layer = UILayer;
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = Obj("Slot" + i, grid, -2.2f + (i % 3) * 2.2f, 3f - (i / 3) * 1.8f, 0);
        }

        MiniGameAnimationController mgac = Blower();

        GameObject menu = Obj("StageMenu", null);
        menu.layer = UILayer;
        MiniGameStageButtonStarChecking[] stageBtn = new MiniGameStageButtonStarChecking[3];
        for (int i = 0; i < stageBtn.Length; i++)
        {
            stageBtn[i] = StageButton(menu, i);
        }
        Button("HelpBtn", menu, MiniGameBtnType.HelpBtn, -2.2f, -3.8f, 1f);
        Button("BackMainScene", menu, MiniGameBtnType.BackMainScene, 2.2f, -3.8f, 1f);

        GameObject optionsBtn = Button("Options", null, MiniGameBtnType.Options, 2.6f, 4.4f, 0.8f).gameObject;
        GameObject tutorPage = Obj("TutorPage", null);
        tutorPage.layer = UILayer;
        Button("TutorClose", tutorPage, MiniGameBtnType.TutorClose, 2.6f, 4.4f, 0.8f);
        tutorPage.SetActiveRecursively(false);

        GameObject giftPage = Obj("BonusGiftPage", null, 3f, 4.2f, 0);
        giftPage.layer = UILayer;
        Renderer giftIcon = Obj("BonusGiftIcon", giftPage).AddComponent<Renderer>();

        MiniGamePopUp popUp = PopUp(gameView);

        GameObject gc = new GameObject("MiniGameController");
        gc.tag = "gameController";
        MiniGameController mgc = gc.AddComponent<MiniGameController>();
        mgc.mgAnimationController = mgac;
        mgc.miniGamePopUp = popUp;
        mgc.screenDetectorBtn = slots;
        mgc.clickDisplay = (GameObject)Resources.Load(ClickDisplayPath);
        mgc.stageBtn = stageBtn;
        mgc.bonusGiftIcon = giftIcon;
        mgc.stageMenu = menu;
        mgc.optionsBtn = optionsBtn;
        mgc.bonusGiftPage = giftPage;
        mgc.tutorPage = tutorPage;
        popUp._mgController = mgc;
    }

    /// <summary>The pet blowing bubbles, tagged mainChar: its clips, its clothes, the wand and the 3-2-1 digits.</summary>
    static MiniGameAnimationController Blower()
    {
        GameObject pet = Obj("Cuby", null, 0, -4f, 0);
        pet.tag = "mainChar";
        pet.layer = CharLayer;
        BlowerClips(pet);
        Clothes(pet);

        MiniGameAnimationController mgac = pet.AddComponent<MiniGameAnimationController>();
        mgac.bubbleBlower = BlowerClips(Obj("BubbleWand", pet, 0.3f, 0.4f, 0));
        GameObject countDown = Obj("CountDown", null, 0, 0.3f, 0);
        countDown.layer = UILayer;
        mgac.countDownThree = Obj("CountDown3", countDown);
        mgac.countDownTwo = Obj("CountDown2", countDown);
        mgac.countDownOne = Obj("CountDown1", countDown);
        countDown.SetActiveRecursively(false);
        mgac.bubbleObj = (GameObject)Resources.Load(BubblePath);
        mgac.bubbleColor = new Material[] { Mat("bubble_pink"), Mat("bubble_blue"), Mat("bubble_yellow") };
        return mgac;
    }

    static Material Mat(string name)
    {
        Material m = new Material();
        m.name = name;
        return m;
    }

    static Animation BlowerClips(GameObject go)
    {
        Animation anim = Clips(go, 1f, "blow_a", "blow_loop", "idle0");
        anim.AddClip("blow_b", 2f);
        anim.AddClip("blow_idle", 2f);
        anim.AddClip("blow_happy", 1.5f);
        anim["blow_loop"].wrapMode = WrapMode.Loop;
        return anim;
    }

    static MiniGameBtnDetector Button(string name, GameObject parent, MiniGameBtnType type, float x, float y, float size)
    {
        MiniGameBtnDetector btn = Target<MiniGameBtnDetector>(name, parent, x, y, size);
        btn.gameObject.layer = UILayer;
        btn.miniGameBtnType = type;
        return btn;
    }

    /// <summary>Stage1..3: the button, its three stars, its level text, tips and lock.</summary>
    static MiniGameStageButtonStarChecking StageButton(GameObject menu, int stage)
    {
        GameObject go = Button("Stage" + (stage + 1), menu, (MiniGameBtnType)stage, 0, 2.4f - stage * 2f, 1.6f).gameObject;
        MiniGameStageButtonStarChecking check = go.AddComponent<MiniGameStageButtonStarChecking>();
        check.stageLv = stage;
        check.star = Stars(go, -0.6f);
        check.emptyStar = (Texture)Resources.Load("UI/minigame/star_empty");
        check.fillStar = (Texture)Resources.Load("UI/minigame/star_fill");
        GameObject lv = Obj("LvText", go, 0, 0.3f, 0);
        lv.AddComponent<TextMesh>().text = "Lv " + (stage + 1);
        check.lvText = lv.AddComponent<Renderer>();
        DynamicText level = Text("LevelName", go, 0, 0.6f).gameObject.AddComponent<DynamicText>();
        level.textTableID = "Main";
        level.textID = new string[] { "18_easy", "19_normal", "20_hard" }[stage];
        level.gameObject.AddComponent<ShownText>();
        check.textMaterialWhite = Mat("text_white");
        check.textMaterialDark = Mat("text_dark");
        check.unlockedTips = Obj("UnlockedTips", go);
        check.lockedTips = Obj("LockedTips", go);
        check.lockIcon = Obj("Lock", go, 0.6f, 0.5f, 0);
        check.lockIcon.AddComponent<Renderer>();
        return check;
    }

    static GameObject[] Stars(GameObject parent, float y)
    {
        GameObject[] stars = new GameObject[3];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = Obj("Star" + i, parent, (i - 1) * 0.5f, y, 0);
            stars[i].AddComponent<Renderer>();
        }
        return stars;
    }

    /// <summary>The pop-up, tagged popUp: its dialog with the boxes in MiniGamePopUpState order and its buttons.</summary>
    static MiniGamePopUp PopUp(FingerManager gameView)
    {
        GameObject root = Obj("PopUp", null, 0, 0, -1f);
        root.tag = "popUp";
        root.layer = PopUpLayer;
        MiniGamePopUp popUp = root.AddComponent<MiniGamePopUp>();
        popUp.gameViewFingerManager = gameView;
        popUp.emptyStar = (Texture)Resources.Load("UI/minigame/star_empty");
        popUp.fillStar = (Texture)Resources.Load("UI/minigame/star_fill");

        GameObject dialog = Obj("PopUpDialog", root);
        dialog.AddComponent<Renderer>();
        popUp.popUpDialog = dialog;
        popUp.titleText = Text("Title", dialog, 0, 3f);
        popUp.titleText.gameObject.AddComponent<ShownText>();

        GameObject intro = Obj("BonusIntroBox", dialog);
        popUp.noOfBubbleNeedForGift = Text("NoOfBubbleNeedForGift", intro, 0.5f, 0.5f);
        popUp.giftIntroIcon = Obj("GiftIntroIcon", intro, -0.5f, 0.5f, 0).AddComponent<Renderer>();

        GameObject bonusFinish = Obj("BonusFinishBox", dialog);
        popUp.noOfUserGot = Text("NoOfUserGot", bonusFinish, 0.5f, 0.5f);
        popUp.giftIcon = Obj("GiftIcon", bonusFinish, -0.5f, 0.5f, 0).AddComponent<Renderer>();

        GameObject finish = Obj("GameFinishBox", dialog);
        popUp.star = Stars(finish, 1.5f);
        popUp.resultOfGameStage = Text("Result", finish, 0, 0.5f);
        popUp.addHappiness = Text("AddHappiness", finish, 0.3f, -0.5f);
        popUp.happinessIcon = Obj("HappinessIcon", finish, -0.5f, -0.5f, 0);
        popUp.happinessIcon.AddComponent<Renderer>();

        GameObject pause = Obj("GamePauseBox", dialog);
        PopUpButton("Resume", pause, MiniGamePopUpButton.Resume, 1.2f);
        PopUpButton("Retry", pause, MiniGamePopUpButton.Retry, -0.3f);
        PopUpButton("BackToStageList", pause, MiniGamePopUpButton.BackToStageList, -1.8f);

        popUp.miniGamePopUpBox = new GameObject[] { intro, bonusFinish, finish, pause };
        popUp.okBtn = PopUpButton("OK", dialog, MiniGamePopUpButton.OK, -3f);
        return popUp;
    }

    static GameObject PopUpButton(string name, GameObject parent, MiniGamePopUpButton type, float y)
    {
        MiniGamePopUpBtn btn = Target<MiniGamePopUpBtn>(name, parent, 0, y, 1.2f);
        btn.mgPopUpBtn = type;
        return btn.gameObject;
    }

    /// <summary>A bubble: clips "pos_stage" for the twelve slots and three stages, and the ball the tap icon sits on.</summary>
    static GameObject Bubble()
    {
        GameObject go = Obj("Bubble", null, 0, -3.5f, 0);
        Animation anim = go.AddComponent<Animation>();
        for (int pos = 0; pos < 12; pos++)
        {
            for (int stage = 1; stage <= 3; stage++)
            {
                anim.AddClip(pos + "_" + stage, BubbleClipLength);
            }
        }
        GameObject ball = Obj("BubbleBall", go);
        ball.AddComponent<Renderer>();
        BubbleAnimationController bac = go.AddComponent<BubbleAnimationController>();
        bac.clickDisplay = (GameObject)Resources.Load(ClickDisplayPath);
        bac.parentBubble = ball;
        go.AddComponent<BubbleClipPath>().bubble = ball.transform;
        return go;
    }

    /// <summary>The tap icon over a bubble, touched on the game view's layer, with its rating texts.</summary>
    static GameObject ClickDisplay()
    {
        GameObject go = Target("ClickDisplay", null, 0, 0, 0.8f);
        go.layer = UILayer;
        ClickDisplayIcon cdi = go.AddComponent<ClickDisplayIcon>();
        cdi.perfectText = (GameObject)Resources.Load(RatingPath + "Perfect");
        cdi.goodText = (GameObject)Resources.Load(RatingPath + "Good");
        cdi.okText = (GameObject)Resources.Load(RatingPath + "OK");
        cdi.missText = (GameObject)Resources.Load(RatingPath + "Miss");
        return go;
    }

    static GameObject Rating(string text)
    {
        TextMesh tm = Text(text, null, 0, 0);
        tm.text = text;
        tm.gameObject.layer = UILayer;
        tm.gameObject.AddComponent<BubbleRatingDisplay>();
        tm.gameObject.AddComponent<ShownText>();
        return tm.gameObject;
    }
}

/// <summary>
/// Stands for the bubble clips' curves, which the engine stand-in does not play: the clip
/// "pos_stage" carries the bubble to slot pos, the controller's screenDetectorBtn[pos].
/// </summary>
public class BubbleClipPath : MonoBehaviour
{
    public Transform bubble;

    void Start()
    {
        GameObject[] slots = GameObject.FindWithTag("gameController").GetComponent<MiniGameController>().screenDetectorBtn;
        for (int pos = 0; pos < slots.Length; pos++)
        {
            for (int stage = 1; stage <= 3; stage++)
            {
                if (animation.IsPlaying(pos + "_" + stage))
                {
                    bubble.position = slots[pos].transform.position;
                }
            }
        }
    }
}

/// <summary>What the screen shows of a text (a tap's rating, a title), written to the log each time it changes.</summary>
public class ShownText : MonoBehaviour
{
    string shown;

    void LateUpdate()
    {
        string text = GetComponent<TextMesh>().text;
        if (!string.IsNullOrEmpty(text) && text != shown) Debug.Log("shown: " + text);
        shown = text;
    }
}

/// <summary>What the screen shows of the GUI labels (the loading overlay's tip and text), written to the log as each appears or changes.</summary>
public class ShownLabels : MonoBehaviour
{
    string[] shown = new string[0];

    void LateUpdate()
    {
        // The labels the last frame drew; none when it drew none.
        string[] labels = GUI.LabelFrame == Time.frameCount - 1 ? GUI.Labels.ToArray() : new string[0];
        foreach (string text in labels)
        {
            if (!string.IsNullOrEmpty(text) && System.Array.IndexOf(shown, text) < 0) Debug.Log("shown: " + text);
        }
        shown = labels;
    }
}
