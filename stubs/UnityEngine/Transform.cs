// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Transform: the parent and
// children of a GameObject and its position, rotation and scale, local and through the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _localPosition = Vector3.zero;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        internal Transform() { }

        // Over a copy, so that reparenting while enumerating is safe.
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = Normalized(value); } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        public Vector3 position
        {
            get { return (object)parent_ == null ? _localPosition : parent_.TransformPoint(_localPosition); }
            set { _localPosition = (object)parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parent_ == null ? _localRotation : parent_.rotation * _localRotation; }
            set { _localRotation = Normalized((object)parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * Normalized(value)); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value, Vector3.up); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        /// <summary>
        /// Only a getter here, unlike Unity, whose Transform.right can also be set.
        /// </summary>
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 lossyScale
        {
            get { return (object)parent_ == null ? _localScale : Vector3.Scale(parent_.lossyScale, _localScale); }
        }

        /// <summary>
        /// Built from the world position, rotation and lossy scale, so a rotated child under a
        /// non-uniformly scaled parent gets no shear here, unlike Unity, whose matrix composes the
        /// parents' full matrices.
        /// </summary>
        public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

        public Transform parent
        {
            get { return parent_; }
            set
            {
                Transform p = value == null ? null : value;
                if (ReferenceEquals(p, parent_)) return;
                for (Transform t = p; (object)t != null; t = t.parent_)
                    if (ReferenceEquals(t, this)) { Debug.LogError("Cannot make " + name + " a child of itself or of its own child"); return; }
                bool wasActive = gameObject.activeInHierarchy;
                Vector3 worldPosition = position, worldScale = lossyScale;
                Quaternion worldRotation = rotation;
                Link(p);
                position = worldPosition;
                rotation = worldRotation;
                _localScale = (object)p == null ? worldScale : Divide(worldScale, p.lossyScale);
                if (wasActive != gameObject.activeInHierarchy) EngineLoop.HierarchyChanged(gameObject, !wasActive);
            }
        }

        // Moves this transform under p (null: the root) keeping its local values.
        internal void Link(Transform p)
        {
            if ((object)parent_ != null) parent_.children.Remove(this);
            parent_ = p;
            if ((object)p != null) p.children.Add(this);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.parent_ != null) t = t.parent_;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, unlike Unity,
        /// which throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        // A direct child by name, or a path "a/b" of children; inactive ones too.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                if ((object)next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
            return (object)parent_ == null ? p : parent_.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = (object)parent_ == null ? point : parent_.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(_localRotation) * (p - _localPosition), _localScale);
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }

        void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction.magnitude > 1e-6f) rotation = Quaternion.LookRotation(direction, worldUp);
        }

        public void Rotate(Vector3 eulerAngles) { localRotation = _localRotation * Quaternion.Euler(eulerAngles); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
        public void Rotate(Vector3 axis, float angle) { localRotation = _localRotation * Quaternion.AngleAxis(angle, axis); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }

        // Unity treats a zero quaternion (as in new Quaternion(0, 0, 0, 0)) as no rotation.
        static Quaternion Normalized(Quaternion q)
        {
            float length = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            if (length < 1e-6f) return Quaternion.identity;
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }
    }
}
