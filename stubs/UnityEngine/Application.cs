// Stand-in for the Unity engine: Application, Screen, Time, Debug, SystemInfo and the iPhone settings.
// Settings come from environment variables: UNITY_PLATFORM, UNITY_DATA_PATH, UNITY_PERSISTENT_DATA_PATH,
// UNITY_SCREEN_WIDTH, UNITY_SCREEN_HEIGHT.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer, Android }
    public enum SystemLanguage { English }
    public enum DeviceOrientation { Portrait }
    public enum ScreenOrientation { Portrait }
    public enum iPhoneGeneration { Unknown, iPhone4 }

    public static class Application
    {
        /// <summary>UNITY_PLATFORM (Android or IPhonePlayer), Android by default.</summary>
        public static RuntimePlatform platform
        {
            get
            {
                RuntimePlatform p;
                string v = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
                return !string.IsNullOrEmpty(v) && Enum.TryParse(v, true, out p) ? p : RuntimePlatform.Android;
            }
        }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// UNITY_DATA_PATH, by default Data under the working folder; on IPhonePlayer by default the phone's
        /// layout under iPhone in the working folder: Cuby.app/Data, with the Documents folder beside Cuby.app (made when missing).
        /// </summary>
        public static string dataPath
        {
            get
            {
                if (platform != RuntimePlatform.IPhonePlayer) return Setting("UNITY_DATA_PATH", "Data");
                if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_DATA_PATH"))) Directory.CreateDirectory(Path.Combine("iPhone", "Documents"));
                return Setting("UNITY_DATA_PATH", Path.Combine("iPhone", "Cuby.app", "Data"));
            }
        }
        /// <summary>UNITY_PERSISTENT_DATA_PATH, by default PersistentData under the working folder; the folder is created.</summary>
        public static string persistentDataPath
        {
            get { string p = Setting("UNITY_PERSISTENT_DATA_PATH", "PersistentData"); Directory.CreateDirectory(p); return p; }
        }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string loadedLevelName { get; internal set; }

        /// <summary>Loads the scene at the end of this frame.</summary>
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        static string Setting(string variable, string folder)
        {
            string v = Environment.GetEnvironmentVariable(variable);
            return Path.GetFullPath(string.IsNullOrEmpty(v) ? Path.Combine(Directory.GetCurrentDirectory(), folder) : v).TrimEnd('/', '\\');
        }
    }

    public static class Screen
    {
        /// <summary>UNITY_SCREEN_WIDTH, 640 by default.</summary>
        public static int width { get { return Size("UNITY_SCREEN_WIDTH", 640); } }
        /// <summary>UNITY_SCREEN_HEIGHT, 960 by default.</summary>
        public static int height { get { return Size("UNITY_SCREEN_HEIGHT", 960); } }
        static int Size(string variable, int fallback)
        {
            int v;
            return int.TryParse(Environment.GetEnvironmentVariable(variable), out v) && v > 0 ? v : fallback;
        }
    }

    public static class Time
    {
        /// <summary>Scaled game time at the start of this frame.</summary>
        public static float time { get { return Engine.time; } }
        public static float deltaTime { get { return Engine.inFrame ? Engine.frameDelta : Engine.FrameTime * Engine.timeScale; } }
        /// <summary>Seconds per frame regardless of timeScale (used by the iTween stand-in).</summary>
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
        public static float realtimeSinceStartup { get { return Engine.realtime; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    /// <summary>One line per message on standard output; warnings and errors carry a prefix.</summary>
    public static class Debug
    {
        static readonly object gate = new object();
        static void Write(string prefix, object message)
        {
            lock (gate) Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()).Replace("\n", " | "));
        }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Error: ", exception); }
    }

    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return Application.platform == RuntimePlatform.IPhonePlayer ? "iPhone OS 6.1" : "Android OS 4.2.2 / API-17"; }
        }
    }

    public static class iPhoneSettings
    {
        /// <summary>A generated id kept in the file device_id under persistentDataPath.</summary>
        public static string uniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device_id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
        public static string model { get { return Application.platform == RuntimePlatform.IPhonePlayer ? "iPhone" : "Android Phone"; } }
        public static string systemName { get { return Application.platform == RuntimePlatform.IPhonePlayer ? "iPhone OS" : "Android OS"; } }
        public static iPhoneGeneration generation { get { return Application.platform == RuntimePlatform.IPhonePlayer ? iPhoneGeneration.iPhone4 : iPhoneGeneration.Unknown; } }
    }

    public static class iPhoneKeyboard
    {
        public static bool autorotateToPortrait = true;
        public static bool autorotateToPortraitUpsideDown = true;
        public static bool autorotateToLandscapeLeft = true;
        public static bool autorotateToLandscapeRight = true;
    }
}
