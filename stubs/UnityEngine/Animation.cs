// Stand-in for the Unity engine: legacy Animation with named clips of a given length, advanced by the frame clock.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Default plays a clip once; Loop repeats it until stopped.</summary>
    public enum WrapMode { Default, Loop }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public float length { get; internal set; }
        public float speed = 1f;
        public float time;
        public bool enabled;
        public WrapMode wrapMode;
    }

    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();
        List<string> queue = new List<string>();

        /// <summary>Gives the object a clip of that length in seconds (the scene code's way of giving it its clips).</summary>
        public AnimationState AddClip(string name, float length)
        {
            AnimationState s = this[name];
            if (s == null) { s = new AnimationState { name = name }; states.Add(s); }
            s.length = length;
            return s;
        }

        public AnimationState this[string name]
        {
            get { foreach (AnimationState s in states) if (s.name == name) return s; return null; }
        }

        /// <summary>Its clips' states, as foreach over an Animation gives them.</summary>
        public System.Collections.IEnumerator GetEnumerator() { return states.GetEnumerator(); }

        public bool isPlaying { get { foreach (AnimationState s in states) if (s.enabled) return true; return false; } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

        /// <summary>Stops the other clips and plays this one; a clip already playing goes on.</summary>
        public bool Play(string name)
        {
            AnimationState s = Find(name);
            if (s == null) return false;
            queue.Clear();
            foreach (AnimationState o in states) if (o != s) Halt(o);
            if (!s.enabled) { s.enabled = true; s.time = 0; }
            return true;
        }

        /// <summary>As Play: the new clip counts as playing at once.</summary>
        public void CrossFade(string name) { Play(name); }

        /// <summary>Plays the clip once every other clip has stopped (at once if none plays).</summary>
        public void CrossFadeQueued(string name) { PlayQueued(name); }
        public void CrossFadeQueued(string name, float fadeLength) { PlayQueued(name); }
        public void PlayQueued(string name)
        {
            if (Find(name) == null) return;
            queue.Add(name);
            StartQueued();
        }

        public void Stop() { queue.Clear(); foreach (AnimationState s in states) Halt(s); }
        public void Stop(string name)
        {
            queue.RemoveAll(q => q == name);
            AnimationState s = this[name];
            if (s != null) Halt(s);
        }
        public void Rewind() { foreach (AnimationState s in states) s.time = 0; }

        AnimationState Find(string name)
        {
            AnimationState s = this[name];
            if (s == null) Debug.LogWarning("Animation: no clip named " + name + " on " + gameObject.name + ".");
            return s;
        }

        static void Halt(AnimationState s) { s.enabled = false; s.time = 0; }

        void StartQueued()
        {
            if (queue.Count == 0 || isPlaying) return;
            AnimationState s = this[queue[0]];
            queue.RemoveAt(0);
            s.enabled = true;
            s.time = 0;
        }

        internal void Advance(float dt)
        {
            foreach (AnimationState s in states)
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                if (s.wrapMode != WrapMode.Loop && (s.time >= s.length || s.time < 0)) Halt(s);
            }
            StartQueued();
        }

        // A copy gets its own states.
        internal override void OnCloned()
        {
            List<AnimationState> copy = new List<AnimationState>();
            foreach (AnimationState s in states)
                copy.Add(new AnimationState { name = s.name, length = s.length, speed = s.speed, time = s.time, enabled = s.enabled, wrapMode = s.wrapMode });
            states = copy;
            queue = new List<string>(queue);
        }
    }
}
