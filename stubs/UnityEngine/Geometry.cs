// Part of the engine stand-in (stubs/UnityEngine): stands in for the engine's geometry values
// UnityEngine.Rect, Bounds, Ray, LayerMask and Matrix4x4. Real values, written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>2D rectangle from its corner (x, y) and size.</summary>
    public struct Rect
    {
        float _x, _y, _width, _height;

        public Rect(float x, float y, float width, float height) { _x = x; _y = y; _width = width; _height = height; }

        public float width { get { return _width; } }
        public float height { get { return _height; } }

        public Vector2 center { get { return new Vector2(_x + _width * 0.5f, _y + _height * 0.5f); } }
        public Vector2 size { get { return new Vector2(_width, _height); } }

        /// <summary>Lower corner; setting it moves that corner and keeps the upper one.</summary>
        public Vector2 min
        {
            get { return new Vector2(_x, _y); }
            set
            {
                float xMax = _x + _width, yMax = _y + _height;
                _x = value.x; _y = value.y;
                _width = xMax - _x; _height = yMax - _y;
            }
        }

        /// <summary>Upper corner; setting it moves that corner and keeps the lower one.</summary>
        public Vector2 max
        {
            get { return new Vector2(_x + _width, _y + _height); }
            set { _width = value.x - _x; _height = value.y - _y; }
        }
    }

    /// <summary>Axis-aligned box from its center and size.</summary>
    public struct Bounds
    {
        Vector3 _center, _extents;

        public Bounds(Vector3 center, Vector3 size) { _center = center; _extents = size * 0.5f; }

        public Vector3 center { get { return _center; } }
        public Vector3 size { get { return _extents * 2f; } }
        public Vector3 extents { get { return _extents; } }
        public Vector3 min { get { return _center - _extents; } }
        public Vector3 max { get { return _center + _extents; } }

        /// <summary>True for a point inside or on the box.</summary>
        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y
                && point.z >= lo.z && point.z <= hi.z;
        }

        /// <summary>True when the boxes overlap or touch.</summary>
        public bool Intersects(Bounds other)
        {
            Vector3 a0 = min, a1 = max, b0 = other.min, b1 = other.max;
            return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
        }

        /// <summary>Grows the box to hold the other one too.</summary>
        public void Encapsulate(Bounds other)
        {
            Vector3 a0 = min, a1 = max, b0 = other.min, b1 = other.max;
            Vector3 lo = new Vector3(Math.Min(a0.x, b0.x), Math.Min(a0.y, b0.y), Math.Min(a0.z, b0.z));
            Vector3 hi = new Vector3(Math.Max(a1.x, b1.x), Math.Max(a1.y, b1.y), Math.Max(a1.z, b1.z));
            _center = (lo + hi) * 0.5f;
            _extents = (hi - lo) * 0.5f;
        }

        internal Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return new Vector3(Mathf.Clamp(point.x, lo.x, hi.x), Mathf.Clamp(point.y, lo.y, hi.y), Mathf.Clamp(point.z, lo.z, hi.z));
        }
    }

    /// <summary>A half line from origin along direction. The game only hands it to the physics queries,
    /// which hit nothing, so the stand-in keeps neither.</summary>
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { }
    }

    /// <summary>A set of layers as a bit mask (bit n = layer n).</summary>
    public struct LayerMask
    {
        int _mask;

        // The stand-in knows no project layer names but the engine's first one.
        static readonly Dictionary<string, int> Layers = new Dictionary<string, int> { { "Default", 0 } };

        public int value { get { return _mask; } }

        public static implicit operator int(LayerMask mask) { return mask._mask; }
        public static implicit operator LayerMask(int mask) { LayerMask m = new LayerMask(); m._mask = mask; return m; }

        /// <summary>The mask of the named layers; a name the stand-in does not know adds nothing.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames == null) return 0;
            foreach (string name in layerNames)
            {
                int layer;
                if (name != null && Layers.TryGetValue(name, out layer)) mask |= 1 << layer;
            }
            return mask;
        }
    }

    /// <summary>An affine transform (rotation, scale, translation) as a 4x4 matrix with bottom row 0 0 0 1.</summary>
    public struct Matrix4x4
    {
        internal float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23;

        public static Matrix4x4 identity
        {
            get { Matrix4x4 m = new Matrix4x4(); m.m00 = 1f; m.m11 = 1f; m.m22 = 1f; return m; }
        }

        /// <summary>Scales, then rotates, then moves.</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 cx = q * new Vector3(s.x, 0f, 0f), cy = q * new Vector3(0f, s.y, 0f), cz = q * new Vector3(0f, 0f, s.z);
            Matrix4x4 m = new Matrix4x4();
            m.m00 = cx.x; m.m01 = cy.x; m.m02 = cz.x; m.m03 = pos.x;
            m.m10 = cx.y; m.m11 = cy.y; m.m12 = cz.y; m.m13 = pos.y;
            m.m20 = cx.z; m.m21 = cy.z; m.m22 = cz.z; m.m23 = pos.z;
            return m;
        }
    }
}
