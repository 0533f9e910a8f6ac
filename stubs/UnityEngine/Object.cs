// Stand-in for the Unity engine: Object, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return _name; }
        internal virtual void SetName(string value) { _name = value; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Destroys the object at the end of the frame (a GameObject with its children).</summary>
        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.toDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        /// <summary>Keeps the object's root across Application.LoadLevel.</summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject g = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
            if (!IsNull(g)) g.transform.root.gameObject.keepOnLoad = true;
        }

        /// <summary>Components (or GameObjects) of that type on live, active objects, in an array of that type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject g in Engine.live.ToArray())
            {
                if (g.destroyed || !g.active) continue;
                if (type.IsInstanceOfType(g)) found.Add(g);
                foreach (Component c in g.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return (Object[])Typed(type, found);
        }

        /// <summary>The items in an array whose element type is the given type, as Unity returns them.</summary>
        internal static Array Typed<T>(Type type, List<T> items)
        {
            Array typed = Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++) typed.SetValue(items[i], i);
            return typed;
        }

        /// <summary>A live copy; a component's copy is taken with its GameObject and the copied component is returned.</summary>
        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("Instantiate: the original is null.");
            if (original is GameObject) return Engine.CloneTree((GameObject)original);
            if (original is Component)
            {
                Component c = (Component)original;
                GameObject copy = Engine.CloneTree(c.gameObject);
                int i = c.gameObject.components.IndexOf(c);
                return copy.components[i];
            }
            return (Object)original.MemberwiseClone();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;
        internal int startFrame;
        internal readonly int order = ++added;
        static int added;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        internal override string GetName() { return go.name; }
        internal override void SetName(string value) { go.name = value; }

        public Renderer renderer { get { return go.renderer; } }
        public Animation animation { get { return go.animation; } }
        public Rigidbody rigidbody { get { return go.rigidbody; } }
        public ParticleEmitter particleEmitter { get { return go.particleEmitter; } }

        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type type) { return go.GetComponentsInChildren(type); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }

        internal virtual void OnCloned() { }
        internal virtual void OnAwake() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        /// <summary>
        /// Setting the flag only stores it in this stub, whereas Unity also calls OnEnable or
        /// OnDisable on a MonoBehaviour when the value changes.
        /// </summary>
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null, false); }
        public Coroutine StartCoroutine(string methodName, object value) { return StartCoroutine(methodName, value, true); }

        Coroutine StartCoroutine(string methodName, object value, bool hasArg)
        {
            bool found;
            object r = Engine.Call(this, methodName, value, hasArg, out found);
            if (!found) { Debug.LogError("StartCoroutine: " + GetType().Name + " has no method " + methodName + "."); return null; }
            return r is IEnumerator ? Engine.StartCoroutine(this, (IEnumerator)r, methodName) : null;
        }

        /// <summary>Stops the coroutines of this behaviour started by that method name.</summary>
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => c.owner == this && c.methodName == methodName); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, due = Time.time + time, rate = repeatRate }); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.name == methodName); }
    }

    /// <summary>A running coroutine; a coroutine yielding it waits until it is done.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal object wait;
        internal int resumeFrame;
        internal float resumeTime;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
