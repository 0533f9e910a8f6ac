// Stand-in for the Unity engine: Transform, a hierarchy of local translation, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = new Vector3(1, 1, 1);
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();

        /// <summary>Setting it keeps the world position, rotation and scale, as Unity does.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                SetParentLocal(value);
                position = p;
                rotation = r;
                ls = value == null ? s : Div(s, value.lossyScale);
            }
        }
        internal void SetParentLocal(Transform p)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
        }

        internal Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount { get { return children.Count; } }
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, whereas
        /// Unity throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>The child of that name, or the descendant along a path such as "a/b".</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }

        public Vector3 position
        {
            get { return _parent == null ? lp : _parent.TransformPoint(lp); }
            set { lp = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? lr : _parent.rotation * lr; }
            set { lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        internal Vector3 lossyScale { get { return _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls); } }

        /// <summary>Local point to world point, through every parent's scale, rotation and position.</summary>
        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = lr * Vector3.Scale(ls, p) + lp;
            return _parent == null ? q : _parent.TransformPoint(q);
        }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = _parent == null ? p : _parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(lr) * (q - lp), ls);
        }

        /// <summary>Rotates about the axis in local space.</summary>
        public void Rotate(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle, axis); }
        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(float x, float y, float z) { position = position + rotation * new Vector3(x, y, z); }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }
}
