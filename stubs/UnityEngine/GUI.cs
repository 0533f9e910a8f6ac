// Stand-in for the Unity engine: immediate-mode GUI that draws nothing; Button answers the clicks the loop was given,
// Label keeps the texts it was given.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public string name = "";
    }

    public class GUISkin : Object
    {
        public GUIStyle[] customStyles = new GUIStyle[0];

        /// <summary>The custom style of that name, or a plain new style.</summary>
        public GUIStyle GetStyle(string styleName)
        {
            foreach (GUIStyle s in customStyles) if (s != null && s.name == styleName) return s;
            return new GUIStyle { name = styleName };
        }
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static GUISkin skin;

        /// <summary>True once after Engine.ClickGUI(text).</summary>
        public static bool Button(Rect position, string text) { return Engine.guiClicks.Remove(text); }
        public static void Label(Rect position, Texture image) { }
        /// <summary>The texts GUI.Label was given in the last frame that drew any.</summary>
        public static readonly List<string> Labels = new List<string>();
        static int labelFrame = -1;
        /// <summary>The frame Labels were drawn in.</summary>
        public static int LabelFrame { get { return labelFrame; } }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            if (labelFrame != Time.frameCount) { Labels.Clear(); labelFrame = Time.frameCount; }
            Labels.Add(text);
        }
        public static void DrawTexture(Rect position, Texture image) { }
    }
}
