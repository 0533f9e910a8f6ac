// Stand-in for the Unity engine: Resources (files under Resources/, registered prefabs, blank art) and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        internal TextAsset(string name, byte[] bytes) { this.name = name; _bytes = bytes; }
        /// <summary>The file as UTF-8 text, without a byte-order mark.</summary>
        public string text { get { return Decode(_bytes); } }

        /// <summary>UTF-8 text without a leading byte-order mark (also WWW.text).</summary>
        internal static string Decode(byte[] bytes) { return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); }
    }

    public static class Resources
    {
        static Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>
        /// A file Resources/&lt;path&gt;.* beside the program gives a TextAsset; else a registered prefab;
        /// else null under "prefab/"; else a blank AudioClip under "Audio/"; else a blank 64x64 Texture2D.
        /// </summary>
        public static Object Load(string path)
        {
            Object o;
            if (cache.TryGetValue(path, out o)) return o;
            string file = FindFile(path);
            if (file != null) o = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
            else
            {
                o = Engine.Prefab(path);
                if (o != null) return o;
                // Unity's Resources.Load gives null for any path with nothing behind it; this stub
                // gives null only under "prefab/" and blank art for every other path.
                if (path.StartsWith("prefab/")) return null;
                if (path.StartsWith("Audio/")) o = new AudioClip { name = path };
                else o = new Texture2D(64, 64) { name = path };
            }
            cache[path] = o;
            return o;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string stem = Path.GetFileName(full);
            foreach (string f in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(f) == stem) return f;
            return null;
        }

        internal static void Forget() { cache.Clear(); }
    }

    /// <summary>Kept in the file PlayerPrefs.txt under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Uri.UnescapeDataString(p[1]), value = Uri.UnescapeDataString(p[2]);
                        if (p[0] == "int") prefs[key] = int.Parse(value, CultureInfo.InvariantCulture);
                        else if (p[0] == "float") prefs[key] = float.Parse(value, CultureInfo.InvariantCulture);
                        else prefs[key] = value;
                    }
                return prefs;
            }
        }

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            Save();
        }

        static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Prefs)
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        // A key holding another type reads as the default, as in Unity.
        public static int GetInt(string key, int defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static string GetString(string key, string defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

        internal static void Forget() { prefs = null; }
    }
}
