using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the Player does, in a fresh save folder: the engine forgotten, the scenes
/// registered, Initialization loaded and run until the main scene stands.
/// </summary>
public static class GameRun
{
    public static string Start(string platform = "Android", bool closePanel = true)
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return Restart(dir, platform, closePanel);
    }

    /// <summary>Starts, changes the save file as a device might hold it, and starts again on it.</summary>
    public static string StartOn(Action<SaveData> edit = null, string platform = "Android")
    {
        string dir = Start(platform);
        if (edit != null)
        {
            SaveData save = Save(dir);
            edit(save);
            XMLSerializer.SerializeObject<SaveData>(save, Path.Combine(dir, "savedata.xml"));
            Restart(dir, platform);
        }
        return dir;
    }

    public static SaveData Save(string dir)
    {
        return XMLSerializer.DeserializeObject<SaveData>(Path.Combine(dir, "savedata.xml"));
    }

    /// <summary>
    /// Starts again on an existing save folder, as a second run of the game. The other-apps panel
    /// that opens at the start is closed as a player closes it, unless the test wants it.
    /// </summary>
    public static string Restart(string dir, string platform = "Android", bool closePanel = true)
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform);
        Engine.Reset();
        Native.ResetAll();
        ForgetStaticEvents();
        Scenes.RegisterAll();
        Engine.LoadScene("Initialization");
        Engine.Seconds(3f);
        foreach (AppsStatusPanelCloseButton close in UnityEngine.Object.FindObjectsOfType(typeof(AppsStatusPanelCloseButton)))
        {
            if (closePanel)
            {
                Touches.Tap(close.name);
            }
        }
        return dir;
    }

    /// <summary>
    /// A new process starts with no handlers on the scripts' static events; the objects of an
    /// earlier run in this one would otherwise still be called.
    /// </summary>
    static void ForgetStaticEvents()
    {
        foreach (Type t in typeof(GameController).Assembly.GetTypes())
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !t.IsGenericTypeDefinition)
                {
                    f.SetValue(null, null);
                }
            }
        }
    }

    /// <summary>Whether an active object of that name is in the scene.</summary>
    public static bool Active(string name)
    {
        return ((Transform[])UnityEngine.Object.FindObjectsOfType(typeof(Transform))).Any(t => t.gameObject.name == name);
    }

    public static T Find<T>() where T : Component
    {
        return (T)UnityEngine.Object.FindObjectsOfType(typeof(T))[0];
    }
}
