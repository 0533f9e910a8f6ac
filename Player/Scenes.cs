/*
 * Builds the start scene in code and registers it beside the other scene builders, so Program can
 * load "Initialization" by the name given here. RegisterAll has to run before the first load,
 * since each scene and prefab is reached only through the name it was registered under. The start
 * scene holds the platform setting, the store and ad services that Initialization reads through
 * its fields, the audio clip lists, the single "Main" text table and the loading overlay.
 */
using UnityEngine;

/// <summary>
/// The scenes Unity would load, as code: each creates the objects the scripts expect, with their
/// tags, components, children, colliders and clips, and sets the inspector fields they read.
/// </summary>
public static class Scenes
{
    public static void RegisterAll()
    {
        Engine.RegisterScene("Initialization", Initialization);
        MainSceneBuilder.Register();
        MainScenePrefabs.Register();
        MiniGameScene.Register();
        ToolsScene.Register();
    }

    /// <summary>The start scene: platform settings, services, and the managers kept for the game.</summary>
    static void Initialization()
    {
        GameObject init = new GameObject("Initialization");
        CurrentPlatformSetting cps = init.AddComponent<CurrentPlatformSetting>();
        // The iPhone player maps to IOS_Iphone, and every other platform value falls to Android.
        cps.platform = Application.platform == RuntimePlatform.IPhonePlayer ? Platform.IOS_Iphone : Platform.Android;
        // Each of the two platforms the line above can pick has a matching entry here.
        cps.switchPlatform = new SwitchPlatform[] { PlatformEntry(Platform.IOS_Iphone, "ios"), PlatformEntry(Platform.Android, "android") };

        GameObject tapjoy = new GameObject("TapjoyManager");
        GameObject storeKit = new GameObject("StoreKitManager");
        // The Tapjoy and StoreKit managers sit on their own objects, and Initialization is given
        // references to them instead of finding them itself.
        Initialization i = init.AddComponent<Initialization>();
        i.tapjoyManager = tapjoy.AddComponent<TapjoyManager>();
        i.storeKitManager = storeKit.AddComponent<StoreKitManager>();
        storeKit.AddComponent<StoreKitController>();

        new GameObject("RatingAgent").AddComponent<RatingAgent>();
        new GameObject("AdController").AddComponent<AdController>();
        new GameObject("CallHome").AddComponent<CallHome>()._bundle_ID = "com.example.cuby";
        new GameObject("ComponentController").AddComponent<ComponentController>();

        GameObject audio = new GameObject("AudioController");
        AudioController ac = audio.AddComponent<AudioController>();
        ac.BGMs = AudioClips("Audio/BGM/bgm", 1);
        ac.SFXs = AudioClips("Audio/SFX/sfx", 6);

        TextDictionary td = new GameObject("TextDictionary").AddComponent<TextDictionary>();
        TextTable main = new TextTable();
        main.ID = "Main";
        main.texMapFile = (TextAsset)Resources.Load("XML/textMain");
        td.textTables = new TextTable[] { main };

        // The loading overlay, kept across loads by its own Awake. A tip is picked from the scene
        // being left, so the mini game's own tip is listed under MainScene, where it is entered from.
        GameObject loading = new GameObject("LoadingScreen");
        LoadScene overlay = loading.AddComponent<LoadScene>();
        overlay.guiSkin = new GUISkin();
        // Each custom style takes its name from the overlay's own guiStyle field, so the skin's
        // styles and the overlay's names always agree.
        overlay.guiSkin.customStyles = System.Array.ConvertAll(new string[] { overlay.guiStyle_loading, overlay.guiStyle_loading_big, overlay.guiStyle_tips, overlay.guiStyle_tips_big }, n => new GUIStyle { name = n });
        overlay.defaultLoadingScreen = (Texture)Resources.Load(LoadScene.DefaultLoadingScreenResourcePath);
        overlay.loadingIcon = (Texture)Resources.Load(LoadScene.DefaultLoadingIconResourcePath);
        // The first tip names no scenes, so params gives it an empty effectiveScenes array rather
        // than null.
        overlay.loadingTips = new LoadScene.LoadingTip[] { Tip("Feed Cuby to keep it happy"), Tip("Pop the bubbles in time to earn stars", "MainScene") };
        // Logs the overlay's labels as they are drawn, so a run shows the tips it displayed.
        loading.AddComponent<ShownLabels>();
    }

    static LoadScene.LoadingTip Tip(string text, params string[] scenes)
    {
        LoadScene.LoadingTip tip = new LoadScene.LoadingTip();
        tip.tipText = text;
        tip.effectiveScenes = scenes;
        return tip;
    }

    static SwitchPlatform PlatformEntry(Platform platform, string name)
    {
        SwitchPlatform sp = new SwitchPlatform();
        sp.platform = platform;
        sp.itunesID = "100000001";
        sp.productKey = name + "-billing-key";
        sp.productsIds = new string[] { "food.pack.small", "food.pack.medium", "food.pack.large", "food.unlimited", "ads.remove" };
        sp.tapjoyID = name + "-tapjoy-app";
        sp.tapjoySKey = name + "-tapjoy-secret";
        sp.tapjoyPlayPerAction = new string[] { "ppa-special80", "ppa-special90", "ppa-levelup", "ppa-stage1", "ppa-stage2", "ppa-stage3" };
        return sp;
    }

    /// <summary>
    /// Loads numbered clips from path plus index, for example "Audio/SFX/sfx" with a count of 6
    /// loads sfx0 through sfx5.
    /// </summary>
    static AudioClip[] AudioClips(string path, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
        {
            clips[i] = (AudioClip)Resources.Load(path + i);
        }
        return clips;
    }
}
