// Stand-in for the Unity engine: the player loop that Unity runs, driven by the start program and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs what Unity's player would: scenes built by code, prefabs, the frame loop, input and time.
    /// </summary>
    public static class Engine
    {
        /// <summary>Game seconds per frame.</summary>
        public static float FrameTime = 1f / 30f;

        internal sealed class Invocation { public MonoBehaviour owner; public string name; public float due, rate; }

        internal static List<GameObject> live = new List<GameObject>();
        internal static List<Component> pendingAwake = new List<Component>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<string> sceneOrder = new List<string>();
        static Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static Dictionary<(Type, string), List<MethodInfo>> methodCache = new Dictionary<(Type, string), List<MethodInfo>>();
        static int buildDepth, prefabDepth, holdAwake;
        internal static string pendingLevel;
        internal static bool inFrame;

        // time
        internal static int frameCount;
        internal static float time, realtime, frameDelta, timeScale = 1f;

        // input
        internal static Touch[] touches = new Touch[0];
        static Touch[] nextTouches;
        internal static bool mouseDown, mouseUp, escapeUp;
        static bool nextEscape;
        internal static Vector3 mousePosition;
        internal static List<string> guiClicks = new List<string>();
        static List<string> nextClicks = new List<string>();

        /// <summary>Registers scene code: it creates the objects, adds components and sets their inspector fields.</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
            scenes[name] = build;
        }

        /// <summary>Resources.Load(path) returns this tree, built once on first use and never live itself.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabBuilders[path] = build;
            prefabs.Remove(path);
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        /// <summary>Runs frames until that much unscaled game time has passed.</summary>
        public static void Seconds(float s)
        {
            float end = realtime + s;
            while (realtime < end - 1e-4f) Frame();
        }

        /// <summary>Input.touches for the next frame only.</summary>
        public static void SetTouches(params Touch[] touches) { nextTouches = touches; }
        /// <summary>Input.GetKeyUp(KeyCode.Escape) is true during the next frame.</summary>
        public static void PressEscape() { nextEscape = true; }
        /// <summary>In the next OnGUI, GUI.Button with this text returns true once.</summary>
        public static void ClickGUI(string text) { nextClicks.Add(text); }

        public static void Quit() { SendAll("OnApplicationQuit", null, false); }
        public static void Pause(bool paused) { SendAll("OnApplicationPause", paused, true); }

        /// <summary>Forgets every object, scene, prefab, coroutine, invoke, time, input and the prefs and resources caches.</summary>
        public static void Reset()
        {
            foreach (GameObject g in live) MarkDestroyed(g);
            foreach (GameObject g in prefabs.Values) if (!ReferenceEquals(g, null)) MarkDestroyed(g);
            live.Clear(); pendingAwake.Clear(); toDestroy.Clear(); coroutines.Clear(); invokes.Clear();
            scenes.Clear(); sceneOrder.Clear(); prefabBuilders.Clear(); prefabs.Clear();
            buildDepth = prefabDepth = holdAwake = 0;
            pendingLevel = null; inFrame = false;
            frameCount = 0; time = realtime = frameDelta = 0; timeScale = 1f; FrameTime = 1f / 30f;
            touches = new Touch[0]; nextTouches = null;
            mouseDown = mouseUp = escapeUp = nextEscape = false;
            mousePosition = Vector3.zero;
            guiClicks.Clear(); nextClicks.Clear();
            Application.loadedLevelName = null;
            GUI.color = Color.white; GUI.skin = null;
            iPhoneKeyboard.autorotateToPortrait = iPhoneKeyboard.autorotateToPortraitUpsideDown = true;
            iPhoneKeyboard.autorotateToLandscapeLeft = iPhoneKeyboard.autorotateToLandscapeRight = true;
            PlayerPrefs.Forget();
            Resources.Forget();
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            foreach (Transform t in g.transform.children) MarkDestroyed(t.gameObject);
        }

        /// <summary>One frame, in Unity's order.</summary>
        public static void Frame()
        {
            inFrame = true;
            // Every frame adds exactly FrameTime times timeScale to game time and FrameTime to
            // real time, so a run repeats the same way each time; Unity measures how long each
            // frame really took, so its deltaTime varies from frame to frame.
            frameDelta = FrameTime * timeScale;
            touches = nextTouches ?? new Touch[0];
            nextTouches = null;
            escapeUp = nextEscape; nextEscape = false;
            guiClicks = nextClicks; nextClicks = new List<string>();
            mouseDown = mouseUp = false;
            if (touches.Length > 0)
            {
                Touch t = touches[0];
                mousePosition = new Vector3(t.position.x, t.position.y, 0);
                mouseDown = t.phase == TouchPhase.Began;
                mouseUp = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
            }

            // Scripts start in the order they were added, so a scene decides which Start runs first.
            List<MonoBehaviour> starting = Behaviours();
            // Unity makes no such promise: unless a script execution order is set, the order in
            // which different scripts get Start is not defined.
            starting.Sort((a, b) => a.order.CompareTo(b.order));
            foreach (MonoBehaviour mb in starting)
            {
                if (mb.started || !mb.awoken || mb.startFrame > frameCount || !Runs(mb)) continue;
                mb.started = true;
                bool found;
                object r = Call(mb, "Start", null, false, out found);
                if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, "Start");
            }

            // This loop sends no FixedUpdate and runs no physics step, while Unity calls
            // FixedUpdate on its own fixed time step before Update.
            Each("Update");
            RunInvokes();
            RunCoroutines();
            foreach (GameObject g in live.ToArray())
                if (!g.destroyed && g.active)
                    foreach (Component c in g.components.ToArray())
                        if (c is Animation && ((Animation)c).enabled && !c.destroyed) ((Animation)c).Advance(frameDelta);
            Each("LateUpdate");
            foreach (GameObject g in live.ToArray())
            {
                Camera cam = g.GetComponent<Camera>();
                if (cam == null || !cam.enabled || !g.active) continue;
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour && ((MonoBehaviour)c).started && Runs((MonoBehaviour)c)) Message((MonoBehaviour)c, "OnPreRender");
            }
            // OnGUI runs once per frame here, and clicks queued by ClickGUI last only for that one
            // call. Unity calls OnGUI at least twice per frame, for the layout and repaint events,
            // and again for each input event.
            Each("OnGUI");
            guiClicks.Clear();

            while (toDestroy.Count > 0)
            {
                Object[] list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
            time += frameDelta;
            realtime += FrameTime;
            frameCount++;
            inFrame = false;
        }

        static bool Runs(Behaviour b) { return !b.destroyed && b.enabled && !b.go.destroyed && b.go.active; }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject g in live.ToArray())
                foreach (Component c in g.components)
                    if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            return list;
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && Runs(mb)) Message(mb, message);
        }

        static void Message(MonoBehaviour mb, string message)
        {
            bool found;
            Call(mb, message, null, false, out found);
        }

        // ---- objects ----

        internal static void Register(GameObject g)
        {
            if (prefabDepth > 0) g.isPrefab = true; else live.Add(g);
        }

        internal static void Attach(GameObject g, Component c)
        {
            if (c is MonoBehaviour) InitSerialized(c, 0);
            c.go = g;
            g.components.Add(c);
            if (g.isPrefab) return;
            if (buildDepth > 0 || holdAwake > 0) pendingAwake.Add(c);
            else if (g.active) Awake(c);
        }

        // Unity's serializer leaves no public field of a serializable kind null: a string is "", an
        // array or List empty, a [Serializable] class a new instance (7 levels deep at most).
        static void InitSerialized(object o, int depth)
        {
            if (depth > 7) return;
            // Only public fields are filled here, so a private field marked SerializeField stays
            // null, while Unity's serializer fills such fields as well.
            for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(o) != null) continue;
                    Type ft = f.FieldType;
                    object v = null;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1 && !IsCollection(ft.GetElementType())) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (IsList(ft) && !IsCollection(ft.GetGenericArguments()[0])) v = Activator.CreateInstance(ft);
                    else if (IsSerializableClass(ft)) { v = Activator.CreateInstance(ft, true); InitSerialized(v, depth + 1); }
                    if (v != null) f.SetValue(o, v);
                }
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static bool IsCollection(Type t) { return t.IsArray || IsList(t); }
        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && IsUserSerializable(t)
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        // Marked [Serializable] and declared outside the runtime library and this stand-in.
        static bool IsUserSerializable(Type t)
        {
            return (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Engine).Assembly;
        }

        static void Awake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            c.startFrame = inFrame ? frameCount + 1 : frameCount;
            if (c is MonoBehaviour) Message((MonoBehaviour)c, "Awake");
            else c.OnAwake();
        }

        static void AwakePending()
        {
            while (pendingAwake.Count > 0)
            {
                Component[] list = pendingAwake.ToArray();
                pendingAwake.Clear();
                foreach (Component c in list)
                    if (!c.go.destroyed && c.go.active) Awake(c);
            }
        }

        internal static void Activated(GameObject g)
        {
            if (g.isPrefab || g.destroyed || buildDepth > 0 || holdAwake > 0) return;
            foreach (Component c in g.components.ToArray()) Awake(c);
        }

        internal static void Deactivated(GameObject g)
        {
            StopCoroutines(c => c.owner.go == g);
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if ((o as GameObject ?? (o is Component ? ((Component)o).go : null))?.isPrefab == true)
            {
                Debug.LogError("Destroy: " + o.name + " is a prefab; it is not destroyed.");
                return;
            }
            if (o is Transform) { Debug.LogError("Destroy: a Transform goes only with its object (" + o.name + ")."); return; }
            if (o is GameObject)
            {
                GameObject g = (GameObject)o;
                foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
                g.transform.SetParentLocal(null);
                foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                g.destroyed = true;
                live.Remove(g);
            }
            else if (o is Component) DestroyComponent((Component)o);
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour && c.awoken && !c.destroyed) Message((MonoBehaviour)c, "OnDestroy");
            c.destroyed = true;
            if (!(c is Transform)) c.go.components.Remove(c);
            StopCoroutines(k => k.owner == c);
            invokes.RemoveAll(i => i.owner == c);
        }

        // ---- Instantiate ----

        internal static GameObject CloneTree(GameObject src)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component[]> pairs = new List<Component[]>();
            GameObject root;
            holdAwake++;
            try
            {
                root = CopyObject(src, null, map, pairs);
                root.transform.lp = src.transform.position;
                root.transform.lr = src.transform.rotation;
                root.name = src.name + "(Clone)";
                foreach (Component[] p in pairs) CopyFields(p[0], p[1], map);
                foreach (Component[] p in pairs) p[1].OnCloned();
            }
            finally { holdAwake--; }
            if (buildDepth == 0 && holdAwake == 0) AwakePending();
            return root;
        }

        static GameObject CopyObject(GameObject src, Transform parent, Dictionary<object, object> map, List<Component[]> pairs)
        {
            GameObject g = new GameObject(src.name);
            g.tag = src.tag;
            g.layer = src.layer;
            g.SetActiveQuiet(src.active);
            Transform st = src.transform, t = g.transform;
            t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
            t.SetParentLocal(parent);
            map[src] = g;
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = n;
                Attach(g, n);
                pairs.Add(new Component[] { c, n });
            }
            foreach (Transform child in st.children) CopyObject(child.gameObject, t, map, pairs);
            return g;
        }

        static readonly object Skip = new object();
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Copies every field, public or private, declared by the component's class and its bases below
        // Component, Behaviour and MonoBehaviour, then a Behaviour's `enabled`. Each value: strings and structs
        // as they are; an object of the copied tree (GameObject or component) becomes its copy, any other Object
        // stays shared; arrays, List<T> and [Serializable] classes declared outside .NET and this stand-in are
        // copied once each, their elements and fields (private ones too) likewise. Delegates and every other
        // reference (dictionaries, plain classes) are not copied: a field of the component keeps the copy's own
        // initial value, an element or a field inside a copied array, list or class stays shared with the original.
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            // Unity's Instantiate copies only serialized data, so in Unity a private field without
            // SerializeField, or a field of a type it cannot serialize, starts at its default in
            // the clone; this stub copies those fields too.
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    object v = CloneValue(f.GetValue(src), map);
                    if (v != Skip) f.SetValue(dst, v);
                }
            if (src is Behaviour) ((Behaviour)dst).enabled = ((Behaviour)src).enabled;
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            object done;
            if (map.TryGetValue(v, out done)) return done;
            if (v is Object) return v;
            if (v is Delegate) return Skip;
            Type t = v.GetType();
            if (v is Array)
            {
                Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CloneValue(a.GetValue(i), map);
                    n.SetValue(e == Skip ? a.GetValue(i) : e, i);
                }
                return n;
            }
            if (IsList(t))
            {
                IList n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (object o in (IList)v)
                {
                    object e = CloneValue(o, map);
                    n.Add(e == Skip ? o : e);
                }
                return n;
            }
            if (IsUserSerializable(t))
            {
                object n = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                map[v] = n;
                for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                    foreach (FieldInfo f in k.GetFields(Fields))
                    {
                        object e = CloneValue(f.GetValue(v), map);
                        if (e != Skip) f.SetValue(n, e);
                    }
                return n;
            }
            return Skip;
        }

        // ---- messages ----

        static List<MethodInfo> Methods(Type type, string name)
        {
            List<MethodInfo> list;
            if (methodCache.TryGetValue((type, name), out list)) return list;
            list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
            methodCache[(type, name)] = list;
            return list;
        }

        /// <summary>Calls the named method (public or private, own or inherited) with the argument, or without when it takes none.</summary>
        internal static object Call(MonoBehaviour mb, string name, object arg, bool hasArg, out bool found)
        {
            List<MethodInfo> ms = Methods(mb.GetType(), name);
            found = ms.Count > 0;
            if (!found) return null;
            MethodInfo m = null;
            object[] args = null;
            if (hasArg)
            {
                m = ms.Find(x => x.GetParameters().Length == 1 && Accepts(x.GetParameters()[0].ParameterType, arg));
                if (m != null) args = new object[] { arg };
            }
            if (m == null) m = ms.Find(x => x.GetParameters().Length == 0);
            if (m == null)
            {
                Debug.LogError(mb.GetType().Name + "." + name + " does not take that argument.");
                return null;
            }
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        static bool Accepts(Type p, object arg)
        {
            return arg == null ? !p.IsValueType || Nullable.GetUnderlyingType(p) != null : p.IsInstanceOfType(arg);
        }

        /// <summary>SendMessage: to every MonoBehaviour of an active object.</summary>
        internal static void Send(GameObject g, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            bool any = false;
            if (!Object.IsNull(g) && g.active)
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed) continue;
                    bool found;
                    Call((MonoBehaviour)c, name, arg, hasArg, out found);
                    any |= found;
                }
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage: nothing on " + g.name + " receives " + name + ".");
        }

        static void SendAll(string name, object arg, bool hasArg)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.awoken || mb.destroyed || !mb.go.active) continue;
                bool found;
                Call(mb, name, arg, hasArg, out found);
            }
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) throw new ArgumentNullException("routine");
            if (!mb.go.active || mb.go.destroyed)
            {
                Debug.LogError("StartCoroutine: " + mb.name + " is inactive; the coroutine does not start.");
                return null;
            }
            Coroutine c = new Coroutine { owner = mb, routine = routine, methodName = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (which(c)) StopCoroutine(c);
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || c.done) { StopCoroutine(c); return; }
            object y = c.routine.Current;
            if (y is IEnumerator) y = StartCoroutine(c.owner, (IEnumerator)y, null);
            // Any other yielded value, such as null or WaitForEndOfFrame, waits one frame here,
            // whereas in Unity WaitForEndOfFrame resumes at the end of the same frame, after
            // rendering.
            if (!(y is WaitForSeconds || y is WWW || y is Coroutine)) y = null;
            c.wait = y;
            if (y is WaitForSeconds) c.resumeTime = time + ((WaitForSeconds)y).seconds;
            c.resumeFrame = inFrame ? frameCount + 1 : frameCount;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || c.owner.go.destroyed || !c.owner.go.active) { StopCoroutine(c); continue; }
                object w = c.wait;
                bool ready;
                if (w is WaitForSeconds) ready = time >= c.resumeTime - 1e-4f;
                else if (w is WWW) { ((WWW)w).WaitDone(); ready = true; }
                else if (w is Coroutine) ready = ((Coroutine)w).done;
                else ready = frameCount >= c.resumeFrame;
                if (ready) Step(c);
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (time < i.due - 1e-4f) continue;
                i.due += i.rate;
                bool found;
                Call(i.owner, i.name, null, false, out found);
                if (!found) Debug.LogError("Invoke: " + i.owner.GetType().Name + " has no method " + i.name + ".");
            }
        }

        // ---- scenes and prefabs ----

        /// <summary>Loads a scene at once, as Application.LoadLevel does at the end of a frame.</summary>
        public static void LoadScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("LoadLevel: no scene named " + name + " is registered.");
                return;
            }
            foreach (GameObject g in live.ToArray())
                if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
            buildDepth++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { buildDepth--; }
            AwakePending();
            // The level index passed to OnLevelWasLoaded is the order in which scenes were passed
            // to RegisterScene, not the scene's place in the build settings as in Unity; a scene
            // registered a second time keeps its first place.
            int level = sceneOrder.IndexOf(name);
            Application.loadedLevelName = name;
            SendAll("OnLevelWasLoaded", level, true);
        }

        internal static GameObject Prefab(string path)
        {
            GameObject g;
            if (prefabs.TryGetValue(path, out g)) return g;
            Func<GameObject> build;
            if (!prefabBuilders.TryGetValue(path, out build)) return null;
            prefabDepth++;
            try { g = build(); }
            finally { prefabDepth--; }
            prefabs[path] = g;
            return g;
        }
    }
}
