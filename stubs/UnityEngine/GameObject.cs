// Stand-in for the Unity engine: GameObject, with Unity 3's per-object `active`.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool isPrefab, keepOnLoad;
        bool _active = true;
        Transform _transform;

        /// <summary>
        /// Any string can be stored here, whereas Unity throws when the tag being assigned is not
        /// defined in its tag manager.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            _transform = new Transform();
            Engine.Attach(this, _transform);
        }

        public Transform transform { get { return _transform; } }

        /// <summary>Unity 3: this object only; an inactive object gets no messages or updates.</summary>
        public bool active
        {
            get { return _active; }
            set
            {
                if (_active == value) return;
                _active = value;
                if (value) Engine.Activated(this); else Engine.Deactivated(this);
            }
        }
        internal void SetActiveQuiet(bool value) { _active = value; }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform t in _transform.children.ToArray()) t.gameObject.SetActiveRecursively(state);
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        internal Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : null;
        }
        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> found = new List<T>();
            foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive)) found.Add((T)c);
            return found.ToArray();
        }
        internal Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        /// <summary>Depth first, this object first, in an array of that type; objects that are not active are skipped unless asked for.</summary>
        internal Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return (Component[])Typed(type, found);
        }
        static void Collect(GameObject g, Type type, bool includeInactive, List<Component> found)
        {
            if (g.active || includeInactive)
                foreach (Component c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            foreach (Transform t in g._transform.children) Collect(t.gameObject, type, includeInactive, found);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>Adds the component (and those it requires); Awake runs at once unless a scene or prefab is being built.</summary>
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return _transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.required) == null) AddComponent(r.required);
            Component c = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, c);
            return c;
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            foreach (GameObject g in Engine.live) if (!g.destroyed && g.active && g.tag == tag) return g;
            return null;
        }

        public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
