/*
 * Builds the main scene in code and registers it with Engine, along with the app-button prefab.
 * Build makes the cameras first and then the pet, whose clip names, props and touch regions come
 * from the animation XML. It then adds the background manager, shadow and gestures, next the
 * controller's interface followed by the controller scripts wired to it, and last the hidden
 * other-apps panel. Helpers return the objects they make so later steps can hand them to
 * components. Several fields are filled by finding children by the names the helpers gave them, so
 * renaming a button or page breaks those finds.
 */
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The main scene: the pet with its clips, props and touch regions, the cameras and finger managers,
/// the game controller with its 3D interface (button groups, dialogs, pop-up, bar), the background
/// spawn point, the gift and the other-apps panel.
/// </summary>
public static class MainSceneBuilder
{
    /// <summary>
    /// Build's app panel loads its button through AppButtonPath, which this registration ties to
    /// AppButton, so both registrations have to be in place before the scene is built.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("MainScene", Build);
        Engine.RegisterPrefab(AppButtonPath, AppButton);
    }

    static void Build()
    {
        Camera uiCam = UICamera("UICamera");
        GameObject camGo = new GameObject("Main Camera");
        // The MainCamera tag makes this the camera that Camera.main returns, which
        // Touches.ScreenPoint falls back to when no finger manager matches.
        camGo.tag = "MainCamera";
        Camera mainCam = camGo.AddComponent<Camera>();

        // The ball hangs under this object rather than under the pet, and it shares the pet's
        // layer, which is the layer the pet finger manager is given.
        GameObject extra = Obj("ExtraProps", null, 0, 0, 0.5f);
        extra.tag = "extraProps";
        extra.layer = CharLayer;
        GameObject pet = Pet(extra);
        // The orbit circles the pet's midpoint, starting 1.5 away and zooming between 1 and 3. The
        // vertical angle is kept between -20 and 60, full turns are allowed sideways, and panning
        // stays within ±0.5 on each axis.
        TouchOrbit orbit = camGo.AddComponent<TouchOrbit>();
        orbit.target = pet.transform.Find("CharMidPoint");
        orbit.distance = 1.5f;
        orbit.minDistance = 1f;
        orbit.maxDistance = 3f;
        orbit.rotateSpeed = 10f;
        orbit.zoomSpeed = 10f;
        orbit.xSensitivity = 0.5f;
        orbit.ySensitivity = 0.5f;
        orbit.xMinLimit = -360f;
        orbit.xMaxLimit = 360f;
        orbit.yMinLimit = -20f;
        orbit.yMaxLimit = 60f;
        orbit.zoomSensitivity = 2f;
        orbit.translateSensitivity = 1f;
        orbit.minOffset = new Vector2(-0.5f, -0.5f);
        orbit.maxOffset = new Vector2(0.5f, 0.5f);
        // No TouchOrbitControl is added in this method, so this relies on one already being on the
        // camera object; GetComponent gives null otherwise and this line throws. It starts
        // switched off.
        camGo.GetComponent<TouchOrbitControl>().enabled = false;

        // Every pet region under the finger gets the touch, so a stroke begun on the head also
        // moves over the FullScreen collider behind it, where the stroke is read.
        FingerManager petFingers = Fingers("InteractiveFingerManager", mainCam, CharLayer);
        FingerManager uiFingers = Fingers("UIFingerManager", uiCam, UILayer);
        // Unlike the pet manager, this one checks only the first hit, so one tap reaches one piece
        // even where bars, dialogs and the 20-unit screen detector overlap.
        uiFingers.checkFirstHitOnly = true;

        GameObject bgManager = Obj("BackgroundManager", null, 0, 0, 1f);
        bgManager.tag = "backgroundManager";
        // The spawn point is made as a child of the manager, so it moves with it.
        bgManager.AddComponent<BackgroundManager>().spwanTran = Obj("SpawnPoint", bgManager).transform;

        // The shadow sits at y -0.45, just below the feet regions at -0.35. The controller is
        // given CharMidPoint, so Pet must already have created it.
        GameObject shadow = Obj("FakeShadow", null, 0, -0.45f, 0);
        FakeShadow fs = new GameObject("FakeShadowController").AddComponent<FakeShadow>();
        fs.CharMidPointObj = pet.transform.Find("CharMidPoint").gameObject;
        fs.fakeShadow = shadow;

        GameObject gestures = new GameObject("Gestures");
        GestureController gc = gestures.AddComponent<GestureController>();
        gc.gestureRegconition = gestures.AddComponent<GestureRegconition>();
        // Resources.Load gives null for a missing asset, and the cast passes that null on to the
        // controller instead of failing here.
        gc.definitionFile = (TextAsset)Resources.Load("XML/gestureDefinition");
        gc.useDefinitionFile = true;
        gc.autoStart = true;

        new GameObject("AnimationAudioManager").AddComponent<AnimationAudioManager>();
        // Controller runs after Pet because it parents the gift and the music and lips effects to
        // the pet; AppPanel runs last and leaves its pieces switched off.
        Controller(pet, uiFingers, petFingers);
        AppPanel(uiCam);
    }

    static GameObject Pet(GameObject extra)
    {
        GameObject pet = Obj("Cuby", null, 0, 0, 0);
        pet.tag = "mainChar";
        pet.layer = CharLayer;
        // The orbit camera and the fake shadow both find this child by the name CharMidPoint.
        Obj("CharMidPoint", pet);
        // The same deserialized data drives two passes over primaryAnimationData: one for the
        // pet's clips, one for its bundled props.
        AnimationData data = XMLSerializer.DeserializeObjectFromText<AnimationData>(((TextAsset)Resources.Load("XML/animationData")).text);
        Animation anim = pet.AddComponent<Animation>();
        foreach (PrimaryAnimationData pad in data.primaryAnimationData)
        {
            // Clips whose names start with idle get 2f and all others get 1.5f; for example,
            // idle_sit gets 2f and eat gets 1.5f.
            anim.AddClip(pad.animationName, pad.animationName.StartsWith("idle") ? 2f : 1.5f);
        }
        // listen_loop has to be one of the data's animation names, since its state is looked up by
        // name here to set it looping.
        anim["listen_loop"].wrapMode = WrapMode.Loop;

        BundledAnimationsObject bundled = pet.AddComponent<BundledAnimationsObject>();
        List<Animation> props = new List<Animation>();
        foreach (PrimaryAnimationData pad in data.primaryAnimationData)
        {
            foreach (BundledAnimationDataInfo b in pad.bundledAnimationDataInfo)
            {
                // A prop is made once per name. If two animations bundle the same ObjectName, the
                // second finds the existing child and is skipped, so the prop carries only the
                // first entry's clip; each new prop starts inactive.
                if (pet.transform.Find(b.ObjectName) == null)
                {
                    GameObject prop = Obj(b.ObjectName, pet);
                    prop.AddComponent<Renderer>();
                    props.Add(Clips(prop, 1.5f, b.clip));
                    prop.active = false;
                }
            }
        }
        // The ball is appended after all bundled props, so it is always the last entry of
        // animationObj.
        props.Add(Ball(extra));
        bundled.animationObj = props.ToArray();

        // The animation controller reaches the props only through the source, and the source
        // reaches them through bundled.
        AnimationDataSource source = pet.AddComponent<AnimationDataSource>();
        source.bundledAnimationObject = bundled;
        pet.AddComponent<AnimationController>().animationDataSource = source;

        Clothes(pet);

        // Regions sit around the pet at the given x, y and size: the head on top, hands at ±0.28,
        // feet at ±0.12 and y -0.35, the tummy near the middle, and the two peekaboo trees out at
        // ±0.45.
        Region("Head", pet, InteractionMovement.Head, 0, 0.35f, 0.25f);
        Region("LeftHand", pet, InteractionMovement.LHand, -0.28f, 0.05f, 0.15f);
        Region("RightHand", pet, InteractionMovement.RHand, 0.28f, 0.05f, 0.15f);
        Region("LeftFoot", pet, InteractionMovement.LFoot, -0.12f, -0.35f, 0.12f);
        Region("RightFoot", pet, InteractionMovement.RFoot, 0.12f, -0.35f, 0.12f);
        Region("Tummy", pet, InteractionMovement.Body, 0, 0.02f, 0.25f);
        Region("PeekabooTree0", pet, InteractionMovement.PeekabooTree0, -0.45f, 0.2f, 0.2f);
        Region("PeekabooTree1", pet, InteractionMovement.PeekabooTree1, 0.45f, 0.2f, 0.2f);
        // FullScreen is a region of size 20 that is then set back to z 3, so it lies behind the
        // body regions and catches a stroke that leaves them.
        GameObject full = Region("FullScreen", pet, InteractionMovement.FullScreen, 0, 0, 20f);
        full.transform.localPosition = new Vector3(0, 0, 3f);
        return pet;
    }

    static GameObject Region(string name, GameObject pet, InteractionMovement im, float x, float y, float size)
    {
        // The detector's interactionMovement tells which part was touched; the object's name
        // serves only as a label and for finds.
        GameObject go = Target(name, pet, x, y, size);
        go.AddComponent<InteractiveDetector>().interactionMovement = im;
        return go;
    }

    /// <summary>The ball the pet plays with: an extra prop, hidden at each change of room and switched on by backgrounds that list it.</summary>
    static Animation Ball(GameObject extra)
    {
        // The ball is a 0.15 target named Env at 0.3, -0.3 under the extra props object, not under
        // the pet.
        GameObject ball = Target("Env", extra, 0.3f, -0.3f, 0.15f);
        Animation anim = Clips(ball, 1f, "ball_idle", "ball_start", "ball_playing", "ball_play_idle", "ball_end");
        PlayModeObjAnimationController pm = ball.AddComponent<PlayModeObjAnimationController>();
        pm.interactiveObj = anim;
        pm.idleAnimation = "ball_idle";
        pm.startAnimation = "ball_start";
        pm.playingAnimation = "ball_playing";
        pm.playIdleAnimation = "ball_play_idle";
        pm.endAnimation = "ball_end";
        // SharedObj.Env is the same value the background prefabs put in their shared props from
        // background 2 on, which ties this ball to those rooms.
        ball.AddComponent<ObjAnimationDetector>().sharedObj = SharedObj.Env;
        ball.AddComponent<ExtraProps>();
        return anim;
    }

    /// <summary>
    /// The game controller and its interface. The interface is built first, so its pieces start
    /// before the controller's scripts, whose Start reads them (the bar, the option buttons).
    /// </summary>
    static void Controller(GameObject pet, FingerManager uiFingers, FingerManager petFingers)
    {
        // The controller root is on the UI layer, the layer the UI finger manager reads.
        GameObject root = Obj("GameController", null, 0, 0, 0);
        root.tag = "gameController";
        root.layer = UILayer;

        GameObject buttons = Obj("ButtonPlace", root);
        GameObject bottom = Obj("BottomBar", buttons);
        Buttons(bottom, -4.3f, ButtonType.FoodMode, ButtonType.DrinkMode, ButtonType.SpecialMode, ButtonType.Shopping, ButtonType.BubbleGame, ButtonType.RecorderControl);
        GameObject top = Obj("TopBar", buttons);
        // None entries leave their slots empty, so on the top bar MoreGame sits at x -2.6 and
        // BuyRemoveAdBtn at 2.6 with nothing between them.
        Buttons(top, 4.4f, ButtonType.MoreGame, ButtonType.None, ButtonType.None, ButtonType.None, ButtonType.None, ButtonType.BuyRemoveAdBtn);
        GameObject home = Obj("HomeButton", buttons);
        Button(home, ButtonType.Home, -2.6f, 3.4f);
        GameObject cam = Obj("CamModeGroup", buttons);
        Button(cam, ButtonType.CamMode, 2.6f, 3.4f);
        // The help button goes in the camera group, so it slides away with the camera-mode button.
        GameObject help = Button(cam, ButtonType.HelpButton, 2.6f, 2.5f);
        // Target is relied on to give this button a BoxCollider. Widened to 20 by 20 and pushed
        // back to z 5, the collider covers the screen behind every other piece, and it starts
        // inactive.
        GameObject screenDetector = Button(root, ButtonType.ScreenDetector, 0, 0);
        screenDetector.GetComponent<BoxCollider>().size = new Vector3(20, 20, 0.1f);
        screenDetector.transform.localPosition = new Vector3(0, 0, 5);
        screenDetector.active = false;

        GameObject purchase = Dialog(root, "PurchaseFoodDialog");
        // slot++ places the six purchase buttons one unit apart from x -2.5, with FirstIcon at
        // -2.5 through Cancel at 2.5.
        int slot = 0;
        foreach (PurchaseBtnType t in new PurchaseBtnType[] { PurchaseBtnType.FirstIcon, PurchaseBtnType.SecondIcon, PurchaseBtnType.ThirdIcon, PurchaseBtnType.FourthIcon, PurchaseBtnType.FreeIcon, PurchaseBtnType.Cancel })
        {
            Target<PurchaseBtn>(t.ToString(), purchase, -2.5f + slot++, 0.5f, 0.8f).purchaseBtnType = t;
        }
        GameObject drink = Dialog(root, "DrinkDialog");
        Button(drink, ButtonType.Milk, -1, -3);
        Button(drink, ButtonType.Juice, 1, -3);
        TextMesh juiceOwned = Text("JuiceOwned", drink, 1, -3.6f);
        GameObject food = Dialog(root, "FoodDialog");
        Button(food, ButtonType.Cookie, -1.5f, -3);
        Button(food, ButtonType.IceCream, 0, -3);
        Button(food, ButtonType.Lolipop, 1.5f, -3);
        TextMesh iceCreamOwned = Text("IceCreamOwned", food, 0, -3.6f);
        TextMesh lollipopOwned = Text("LollipopOwned", food, 1.5f, -3.6f);
        GameObject items = ItemDialog(root);
        GameObject options = Dialog(root, "OptionsDialog");
        Option(options, OptionsType.Recorder, -1);
        Option(options, OptionsType.Notification, 1);
        Button(options, ButtonType.RecorderCancel, 0, -1.5f);
        GameObject popUp = PopUp(root);
        GameObject tutorIOS = Dialog(root, "TutorPageIOS");
        GameObject special = Dialog(root, "SpecialDialog");
        Button(special, ButtonType.Special1, -1, -3);
        Button(special, ButtonType.Special2, 1, -3);
        GameObject tutorAndroid = Dialog(root, "TutorPageAndroid");
        UIDialogManager udm = Obj("UIDialogManager", root).AddComponent<UIDialogManager>();
        // Button groups show at their place and slide away by these offsets: the bottom bar down
        // 3, the top bar up 3, home left 4 and the camera group right 4.
        udm.buttonInfo = new DialogInfo[] { Slide(bottom, 0, -3), Slide(top, 0, 3), Slide(home, -4, 0), Slide(cam, 4, 0) };
        // Every dialog hides 20 to the right, the offset Slide treats as starting hidden, so all
        // of them start off-screen.
        udm.dialogInfo = new DialogInfo[] { Slide(purchase, 20, 0), Slide(drink, 20, 0), Slide(food, 20, 0), Slide(items, 20, 0), Slide(options, 20, 0), Slide(popUp, 20, 0), Slide(tutorIOS, 20, 0), Slide(special, 20, 0), Slide(tutorAndroid, 20, 0) };
        // The happiness bar is made under the top bar, so it slides with it.
        GameObject bar = Bar(top);
        GameObject bubble = Obj("ThinkingBubble", root, 1.2f, 1.5f, 0);
        bubble.AddComponent<Renderer>();
        GameObject thinking = Obj("ThinkingIcon", bubble);
        thinking.AddComponent<Renderer>();
        // The gift is parented to the pet, 0.8 above it and 0.2 toward negative z.
        GiftAnimation gift = Obj("Gift", pet, 0, 0.8f, -0.2f).AddComponent<GiftAnimation>();
        gift.giftAnimationObj = Clips(gift.gameObject, 1f, "gift_fall_idle", "gift_fall", "gift_idle", "gift_open", "gift_open_idle", "gift_exit");
        // gift_idle and gift_open_idle are the only states set to loop here.
        gift.giftAnimationObj["gift_idle"].wrapMode = gift.giftAnimationObj["gift_open_idle"].wrapMode = WrapMode.Loop;
        gift.giftPe = Obj("GiftSparkle", gift.gameObject).AddComponent<ParticleEmitter>();

        GameController gc = root.AddComponent<GameController>();
        gc.interactiveFingerManager = petFingers;
        gc.uiFingerManager = uiFingers;
        // This find works because Button names each object after its ButtonType, so the top bar
        // holds a child named BuyRemoveAdBtn.
        gc.buyAdBtn = top.transform.Find("BuyRemoveAdBtn").gameObject;
        gc.displayBarObj = bar;
        gc.displayGameMode = Text("GameModeText", root, 0, 3.6f);
        // The screen blocker sits at z -1, past the dialogs' -0.5 toward negative z, and starts
        // inactive.
        gc.screenBlocker = Obj("ScreenBlocker", root, 0, 0, -1);
        gc.screenBlocker.active = false;
        gc.giftAnimation = gift;
        GamePlayButtonController gpbc = root.AddComponent<GamePlayButtonController>();
        gc.gamePlayButtonController = gpbc;
        gpbc.buttonPlace = buttons;
        gpbc.tutorButton = help;
        gpbc.screenDetector = screenDetector;
        gpbc.juiceOwned = juiceOwned;
        gpbc.iceCreamOwned = iceCreamOwned;
        gpbc.lollipopOwned = lollipopOwned;
        AnimationResolver ar = root.AddComponent<AnimationResolver>();
        ar.musicEff = Obj("MusicEff", pet);
        Obj("Notes", ar.musicEff).AddComponent<ParticleEmitter>();
        ar.lipsEff = Obj("LipsEff", pet);
        Obj("Lips", ar.lipsEff).AddComponent<ParticleEmitter>();
        ar.bubbleIcon = bubble;
        ar.thinkingDisplayIcon = thinking;
        // Index 0 is the food texture and index 1 the play texture.
        ar.thinkingIcon = new Texture[] { (Texture)Resources.Load("UI/thinking/food"), (Texture)Resources.Load("UI/thinking/play") };
        root.AddComponent<InteractiveController>().gamePlayButtonController = gpbc;
        ItemManager im = root.AddComponent<ItemManager>();
        // These finds rely on Page naming each button after its ItemPageType, so the enum names
        // and these strings have to match.
        im.clothesIcon = items.transform.Find("ClothesPage").gameObject;
        im.backgroundIcon = items.transform.Find("BackgroundPage").gameObject;
        im.previousPageIcon = items.transform.Find("PreviousPage").gameObject;
        im.nextPageIcon = items.transform.Find("NextPage").gameObject;
        OptionsController oc = root.AddComponent<OptionsController>();
        oc.BtnOn = (Texture)Resources.Load("UI/Generics/OptionOn");
        oc.BtnOff = (Texture)Resources.Load("UI/Generics/OptionOff");
        root.AddComponent<PurchaseManager>();
    }

    static GameObject Button(GameObject parent, ButtonType type, float x, float y)
    {
        // Each button is a 0.8 target named after its type, and that name is what later finds use.
        GamePlayButton b = Target<GamePlayButton>(type.ToString(), parent, x, y, 0.8f);
        b.buttonType = type;
        return b.gameObject;
    }

    static void Buttons(GameObject group, float y, params ButtonType[] types)
    {
        // Slot i lands at x = -2.6 + i × 1.04, so six slots give -2.6, -1.56, -0.52, 0.52, 1.56
        // and 2.6. A None slot is skipped but still keeps its place.
        for (int i = 0; i < types.Length; i++)
        {
            if (types[i] != ButtonType.None)
            {
                Button(group, types[i], -2.6f + i * 1.04f, y);
            }
        }
    }

    static GameObject Dialog(GameObject root, string name)
    {
        // Every dialog is made 20 to the right and 0.5 toward negative z, with a Renderer for its
        // backing.
        GameObject d = Obj(name, root, 20, 0, -0.5f);
        d.AddComponent<Renderer>();
        return d;
    }

    /// <summary>A group or dialog shown at its place and slid away by the given offset.</summary>
    static DialogInfo Slide(GameObject go, float dx, float dy)
    {
        DialogInfo di = new DialogInfo();
        di.dialogObj = go;
        // The display place keeps only the object's z and sets x and y to 0, replacing whatever x
        // and y the object was created with.
        di.displayPosition = new Vector3(0, 0, go.transform.localPosition.z);
        di.hidePosition = new Vector3(dx, dy, go.transform.localPosition.z);
        di.dialogMovementType = DialogMovementType.MoveTo;
        // Only an offset of exactly 20 starts a piece hidden. Dialogs (dx 20) start at their hide
        // place, while the bars and groups (dx 0, -4 or 4) start shown.
        go.transform.localPosition = dx == 20 ? di.hidePosition : di.displayPosition;
        return di;
    }

    static void Option(GameObject dialog, OptionsType type, float x)
    {
        // Each option is a 0.8 target named after its type, with a State text 0.5 below it.
        GameObject go = Target(type.ToString(), dialog, x, 0, 0.8f);
        go.AddComponent<OptionsBtn>().optionsType = type;
        Text("State", go, 0, -0.5f).gameObject.AddComponent<ShownText>();
    }

    static GameObject ItemDialog(GameObject root)
    {
        GameObject d = Dialog(root, "ItemDialog");
        d.tag = "itemDialog";
        DialogButtonCollector collector = d.AddComponent<DialogButtonCollector>();
        collector.itemIcon = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            // Six icons sit in three columns and two rows. Column i % 3 gives x -1.5, 0 or 1.5,
            // and row i / 3 gives y 1.5 or 0, so icon 4 sits at 0, 0.
            GameObject icon = Target("ItemIcon" + i, d, -1.5f + (i % 3) * 1.5f, 1.5f - (i / 3) * 1.5f, 1f);
            ItemIconInfo info = icon.AddComponent<ItemIconInfo>();
            // itemIndex is the slot number 0 to 5, the same as the icon's place in
            // collector.itemIcon.
            info.itemIndex = i;
            info.itemIconTexture = Obj("Picture", icon);
            info.itemIconTexture.AddComponent<Renderer>();
            info.lockIcon = Obj("Lock", icon);
            info.unlockLvText = Text("UnlockLv", icon, 0, -0.4f);
            icon.AddComponent<ItemIconBtn>();
            collector.itemIcon[i] = icon;
        }
        Page(d, ItemPageType.ClothesPage, -2, 3);
        Page(d, ItemPageType.BackgroundPage, 2, 3);
        Page(d, ItemPageType.PreviousPage, -2, -1.5f);
        Page(d, ItemPageType.NextPage, 2, -1.5f);
        Page(d, ItemPageType.Close, 0, -3);
        return d;
    }

    static void Page(GameObject dialog, ItemPageType type, float x, float y)
    {
        Target<ItemPageBtn>(type.ToString(), dialog, x, y, 0.8f).itemPageType = type;
    }

    static GameObject PopUp(GameObject root)
    {
        GameObject d = Dialog(root, "PopUpDialog");
        PopUpDialog p = d.AddComponent<PopUpDialog>();
        p.titleText = Text("Title", d, 0, 2);
        p.descriptionText = Text("Description", d, 0, 1.3f);
        p.titleText.gameObject.AddComponent<ShownText>();
        p.descriptionText.gameObject.AddComponent<ShownText>();
        p.noOfTapjoyGet = Text("TapjoyCount", d, 0.8f, 0.3f);
        p.displayIcon = Obj("Icon", d, 0, 0.3f, 0);
        p.displayIcon.AddComponent<Renderer>();
        // The icon background shares the icon's x and y and sits 0.1 further along z.
        p.squareIconBackground = Obj("IconBackground", d, 0, 0.3f, 0.1f);
        p.tapjoyGiftIcon = Obj("TapjoyGift", d, 0, 0.3f, 0);
        p.tapjoyGiftIcon.AddComponent<Renderer>();
        p.levelUpSp = Obj("LevelUpSparkle", d);
        // OK, of type ClickOK, is the only button the pop-up gets.
        Target<PopUpBtn>("OK", d, 0, -1.5f, 0.8f).popUpBtnType = PopUpBtnType.ClickOK;
        return d;
    }

    static GameObject Bar(GameObject top)
    {
        // The bar sits 3.7 up inside the top bar group.
        GameObject barGo = Obj("HappyBar", top, 0, 3.7f, 0);
        DisplayBar bar = barGo.AddComponent<DisplayBar>();
        bar.displayBarObj = Obj("Bar", barGo);
        bar.displayBarObj.AddComponent<Renderer>();
        bar.displayPercertageObj = Obj("Gain", barGo, 0, 0.4f, 0);
        Text("GainText", bar.displayPercertageObj, 0, 0);
        bar.starPercertage = new GameObject[3];
        // Three stars at x 0.9, 1.2 and 1.5, each with a Renderer for the emptyStar or fillStar
        // texture.
        for (int i = 0; i < 3; i++)
        {
            bar.starPercertage[i] = Obj("Star" + i, barGo, 0.9f + i * 0.3f, 0, 0);
            bar.starPercertage[i].AddComponent<Renderer>();
        }
        bar.emptyStar = (Texture)Resources.Load("UI/Generics/StarEmpty");
        bar.fillStar = (Texture)Resources.Load("UI/Generics/StarFill");
        bar.displayCurrentPercertageText = Text("Percentage", barGo, -0.5f, 0);
        // The Level and Max texts share the same spot at x -1.2.
        bar.displayHappyLvText = Text("Level", barGo, -1.2f, 0);
        bar.displayMaxText = Text("Max", barGo, -1.2f, 0);
        bar.fadeInTime = 0.5f;
        return barGo;
    }

    /// <summary>Touch layer of the other-apps panel: its own finger manager alone reads it while it is shown.</summary>
    const int AppPanelLayer = 11;
    const string AppButtonPath = "prefab/UI/appStatusButton";

    /// <summary>
    /// The other-apps panel: its own finger manager (a child, so it goes off with the panel), pages one
    /// panel width wide of three by four buttons from a prefab, and the close button. It opens at the
    /// start and from MoreGame; its pieces wait hidden under the controller until a show turns them on.
    /// </summary>
    static void AppPanel(Camera uiCam)
    {
        // The panel sits at z -2, further toward negative z than the blocker (-1) and the dialogs
        // (-0.5), on its own layer.
        GameObject go = Obj("AppStatusPanel", null, 0, 0, -2);
        go.layer = AppPanelLayer;
        AppStatusPanelController c = go.AddComponent<AppStatusPanelController>();
        AppStatusPanel panel = go.AddComponent<AppStatusPanel>();
        c.appStatusPanel = panel;
        c.fetchAppDataURL = "http://apps.example/apps.xml";
        // The look-up address ends ready for an app id to be appended.
        c.searchItunesDataURL = "http://apps.example/lookup?id=";
        c.defaultAppDataFilePath = "defaultAppData.xml";
        c.defaultThumbnail = (Texture2D)Resources.Load("UI/Generics/DefaultThumbnail");
        c.fingerManager = Fingers("AppPanelFingerManager", uiCam, AppPanelLayer);
        // Like the UI manager, this one checks only the first hit.
        c.fingerManager.checkFirstHitOnly = true;
        c.fingerManager.transform.parent = go.transform;
        DefaultAppDataGenerator gen = go.AddComponent<DefaultAppDataGenerator>();
        gen.defaultAppDataTemplate = (TextAsset)Resources.Load("XML/defaultAppData");
        c.defaultAppDataGenerator = gen;
        panel.panel = Obj("Panel", go, 0, 0, 0.5f).transform;
        // Three columns 2 apart from x -2 span -2 to 2 inside the panel's 6.6 width. Four rows 1.8
        // apart from y 2.4 reach -3.0 inside its height of 10.
        panel.panel.localScale = new Vector3(6.6f, 10f, 1f);
        panel.container_btns = Obj("Buttons", go).transform;
        panel.firstColX = -2f;
        panel.xOffset = 2f;
        panel.firstRowY = 2.4f;
        panel.yOffset = -1.8f;
        GameObject close = Target<AppsStatusPanelCloseButton>("ClosePanel", go, 2.6f, 4.2f, 0.6f).gameObject;
        // The button comes through AppButtonPath, which Register tied to AppButton.
        panel.p_panelButton = ((GameObject)Resources.Load(AppButtonPath)).transform;
        // Only these three pieces start off; the controller and panel scripts on the panel object
        // stay active.
        c.fingerManager.gameObject.active = false;
        panel.panel.gameObject.active = false;
        close.active = false;
    }

    /// <summary>An app's button: the thumbnail on the first material (the default one until a thumbnail is set), the free tag on the second, the name below.</summary>
    static GameObject AppButton()
    {
        GameObject button = Target("AppButton", null, 0, 0, 1f);
        // Only the panel's finger manager reads layer 11, so only it sees these buttons.
        button.layer = AppPanelLayer;
        button.renderer.materials = new Material[] { new Material(), new Material() };
        button.renderer.sharedMaterial.mainTexture = (Texture2D)Resources.Load("UI/Generics/DefaultThumbnail");
        AppStatusButton asb = button.AddComponent<AppStatusButton>();
        asb.t_defaultFreeTexture = (Texture)Resources.Load("UI/Generics/FreeTag");
        asb.tm_name = Text("Name", button, 0, -0.6f);
        return button;
    }
}
