// Stand-in for the Unity engine: cameras, rays, box colliders, ray casts and rigidbodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 _origin, _direction;
        public Ray(Vector3 origin, Vector3 direction) { _origin = origin; _direction = direction.normalized; }
        internal Vector3 origin { get { return _origin; } }
        internal Vector3 direction { get { return _direction; } }
        internal Vector3 GetPoint(float distance) { return _origin + _direction * distance; }
    }

    public struct RaycastHit
    {
        internal Collider _collider;
        internal Vector3 _point;
        internal float _distance;
        public Collider collider { get { return _collider; } }
        public Vector3 point { get { return _point; } }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    /// <summary>The world box around a collider; only its center is kept.</summary>
    public struct Bounds
    {
        public Vector3 center;
    }

    public class Collider : Component
    {
        /// <summary>
        /// The world box around the collider. A box collider is centred on its object's origin, and a box's
        /// corners map symmetrically about it, so the center is the object's world position.
        /// </summary>
        public Bounds bounds { get { return new Bounds { center = transform.position }; } }
        /// <summary>Distance along the ray to where it enters the collider, if it does.</summary>
        internal virtual bool Intersect(Ray ray, out float distance) { distance = 0; return false; }
    }

    /// <summary>A box of that size centred on the object's origin, placed by its world position, rotation and scale.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal override bool Intersect(Ray ray, out float distance)
        {
            // In local space the ray stays a straight line with the same parameter, so t is the world distance.
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 max = size / 2, min = -max;
            double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                double oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                double lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(di) < 1e-12) { if (oi < lo || oi > hi) return false; continue; }
                double t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { double s = t1; t1 = t2; t2 = s; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            // A ray starting inside the box does not hit it, as in Unity.
            if (tmin < 0) return false;
            distance = (float)tmin;
            return true;
        }
    }

    public static class Physics
    {
        /// <summary>Nearest hit against colliders of live, active objects on the layers in the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            RaycastHit[] all = RaycastAll(ray, distance, layerMask);
            hitInfo = new RaycastHit();
            if (all.Length == 0) return false;
            hitInfo = all[0];
            return true;
        }

        /// <summary>Every hit, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject g in Engine.live.ToArray())
            {
                if (g.destroyed || !g.active || (layerMask & (1 << g.layer)) == 0) continue;
                foreach (Component c in g.components)
                {
                    Collider col = c as Collider;
                    float d;
                    if (col == null || col.destroyed || !col.Intersect(ray, out d) || d > distance) continue;
                    hits.Add(new RaycastHit { _collider = col, _point = ray.GetPoint(d), _distance = d });
                }
            }
            hits.Sort((a, b) => a._distance.CompareTo(b._distance));
            return hits.ToArray();
        }
    }

    /// <summary>A camera looking along its transform's forward axis over the whole screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }
        // Half the view's height at distance 1 for a perspective camera.
        float HalfHeight { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

        /// <summary>The enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.live)
                {
                    if (g.destroyed || !g.active || g.tag != "MainCamera") continue;
                    Camera c = g.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2 - 1, ny = position.y / Screen.height * 2 - 1;
            Quaternion r = transform.rotation;
            Vector3 p = transform.position;
            if (orthographic)
                return new Ray(p + r * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane), r * Vector3.forward);
            float h = HalfHeight;
            Vector3 dir = r * new Vector3(nx * h * aspect, ny * h, 1);
            return new Ray(p + dir * nearClipPlane, dir);
        }

        /// <summary>Screen pixels (x, y) and the distance in front of the camera (z).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float sx, sy;
            if (orthographic) { sx = v.x / (orthographicSize * aspect); sy = v.y / orthographicSize; }
            else
            {
                float h = HalfHeight;
                sx = v.x / (v.z * h * aspect); sy = v.y / (v.z * h);
            }
            return new Vector3((sx + 1) / 2 * Screen.width, (sy + 1) / 2 * Screen.height, v.z);
        }
    }

    public class Rigidbody : Component
    {
        public bool freezeRotation;
    }
}
