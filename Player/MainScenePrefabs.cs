/*
 * Registers one prefab factory per background listed in the background XML. Each factory builds a
 * room on the character layer with a floor, the tappable objects chosen by the parity of its index
 * and, from index 2 on, the shared ball prop.
 */
using UnityEngine;
using static SceneKit;

/// <summary>
/// The background prefabs, registered under their Resources paths: a floor, the tappable ladybug,
/// box and car with their clips, and the shared props (the ball) some backgrounds switch on.
/// </summary>
public static class MainScenePrefabs
{
    public static void Register()
    {
        // Both XML files are read once, and every factory shares the same env data.
        BackgroundInfo info = XMLSerializer.DeserializeObjectFromText<BackgroundInfo>(((TextAsset)Resources.Load("XML/backgroundInfo_iphone")).text);
        EnvAnimationData env = XMLSerializer.DeserializeObjectFromText<EnvAnimationData>(((TextAsset)Resources.Load("XML/envAnimation")).text);
        foreach (BackgroundInfoValue b in info.backgroundInfoValue)
        {
            // The index is copied to a local so each lambda builds its own background.
            int index = b.backgroundindex;
            Engine.RegisterPrefab("prefab/background/background_" + index, () => Background(index, env));
        }
    }

    /// <summary>Even backgrounds hold the ladybug and the car, odd ones the box; from 2 on the ball is shared.</summary>
    static GameObject Background(int index, EnvAnimationData env)
    {
        GameObject bg = new GameObject("background_" + index);
        bg.layer = CharLayer;
        Obj("Floor", bg, 0, -0.5f, 0.5f).AddComponent<Renderer>();
        // For example, index 4 gives the ladybug and the car, and index 3 gives only the box.
        string[] names = index % 2 == 0 ? new string[] { "ladybug", "car" } : new string[] { "box" };
        EnvAnimationController eac = bg.AddComponent<EnvAnimationController>();
        EnvInteractiveController eic = bg.AddComponent<EnvInteractiveController>();
        eac.envObject = new EnvObjAnimation[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // Each name needs an entry whose envObjName matches it exactly; otherwise data is null
            // when its counts are read.
            EnvAnimationDataInfo data = System.Array.Find(env.envAnimationDataInfo, e => e.envObjName == names[i]);
            GameObject obj = Target(names[i], bg, i == 0 ? -0.4f : 0.4f, -0.3f, 0.15f);
            EnvInteractiveDetector detector = obj.AddComponent<EnvInteractiveDetector>();
            // Enum.Parse is case-sensitive here, so EnvDetectorType needs members spelled ladybug,
            // car and box.
            detector.envDetectorType = (EnvDetectorType)System.Enum.Parse(typeof(EnvDetectorType), names[i]);
            detector.envInteractiveController = eic;
            Animation anim = Clips(Obj("Model", obj), 1f);
            // Clip names count from 0, so two idle and one play animation give idle0, idle1 and
            // play0.
            for (int n = 0; n < data.noOfIdleAnimation; n++)
            {
                anim.AddClip("idle" + n, 2f);
            }
            for (int n = 0; n < data.noOfPlayAnimation; n++)
            {
                anim.AddClip("play" + n, 1.5f);
            }
            EnvObjAnimation eoa = new EnvObjAnimation();
            eoa.envObj = obj;
            eoa.bundleEff = new GameObject[] { Obj("Sparkle", obj) };
            eoa.bundleEff[0].AddComponent<ParticleEmitter>();
            eac.envObject[i] = eoa;
        }
        // The Env value matches the pet's ball detector, and backgrounds 0 and 1 get no shared
        // props.
        if (index >= 2)
        {
            BgAndCharSharedProps ball = new BgAndCharSharedProps();
            ball.sharedObj = SharedObj.Env;
            bg.AddComponent<BackgroundPropsController>().sharedProps = new BgAndCharSharedProps[] { ball };
        }
        return bg;
    }
}
