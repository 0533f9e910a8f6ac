using UnityEngine;

/// <summary>
/// Small builders for the scene code: objects under a parent, touch targets with a box collider on
/// a layer, clips on an Animation, text meshes.
/// </summary>
public static class SceneKit
{
    public const int UILayer = 8;
    public const int CharLayer = 9;

    public static GameObject Obj(string name, GameObject parent, float x, float y, float z)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
            go.layer = parent.layer;
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static GameObject Obj(string name, GameObject parent)
    {
        return Obj(name, parent, 0, 0, 0);
    }

    /// <summary>A touch target: renderer and box collider of the given size on the parent's layer.</summary>
    public static GameObject Target(string name, GameObject parent, float x, float y, float size)
    {
        GameObject go = Obj(name, parent, x, y, 0);
        go.AddComponent<Renderer>();
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(size, size, 0.1f);
        return go;
    }

    public static T Target<T>(string name, GameObject parent, float x, float y, float size) where T : Component
    {
        return Target(name, parent, x, y, size).AddComponent<T>();
    }

    public static Animation Clips(GameObject go, float length, params string[] names)
    {
        Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
        foreach (string n in names)
        {
            anim.AddClip(n, length);
        }
        return anim;
    }

    public static TextMesh Text(string name, GameObject parent, float x, float y)
    {
        return Obj(name, parent, x, y, 0).AddComponent<TextMesh>();
    }

    /// <summary>The pet's clothes: a body with two materials and the hair, each with its renderer.</summary>
    public static void Clothes(GameObject pet)
    {
        CharClothes clothes = pet.AddComponent<CharClothes>();
        clothes.charBodyTexture = Obj("Body", pet);
        clothes.charBodyTexture.AddComponent<Renderer>().materials = new Material[] { new Material(), new Material() };
        clothes.charHairTexture = Obj("Hair", pet);
        clothes.charHairTexture.AddComponent<Renderer>();
    }

    /// <summary>A FingerManager raycasting one layer through the given camera.</summary>
    public static FingerManager Fingers(string name, Camera cam, int layer)
    {
        FingerManager fm = new GameObject(name).AddComponent<FingerManager>();
        fm.onlyAllowOneManager = false;
        fm.cam = cam;
        fm.touchLayer = 1 << layer;
        return fm;
    }

    /// <summary>The orthographic camera the 3D interface is drawn and touched through.</summary>
    public static Camera UICamera(string name)
    {
        GameObject go = Obj(name, null, 0, 0, -10);
        Camera cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 5;
        return cam;
    }
}
