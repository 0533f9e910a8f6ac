// Stand-in for the Unity engine: touch input, with the first touch acting as the mouse, and the back key.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static Touch[] touches { get { return (Touch[])Engine.touches.Clone(); } }
        public static int touchCount { get { return Engine.touches.Length; } }
        public static Vector3 mousePosition { get { return Engine.mousePosition; } }
        /// <summary>
        /// Only button 0 ever reports a press or release in this stub, while Unity also reports
        /// buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.mouseUp; }
        public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Escape && Engine.escapeUp; }
    }
}
