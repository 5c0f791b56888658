// Stand-in for the Unity engine API (not the engine): Transform (hierarchy, local and world position/rotation/scale), Space.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Self is defined here; Unity also has World, which is 0, and any other value makes
    /// Rotate take its world-space branch.
    /// </summary>
    public enum Space
    {
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        // Degrees, each 0..360, as Unity reports them.
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        /// <summary>
        /// Multiplies the local scales up the parent chain component by component and ignores
        /// rotation. It matches Unity only where rotation and non-uniform scale don't mix. With a
        /// rotated parent whose scale is not uniform, Unity's lossyScale gives a different value.
        /// </summary>
        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        // worldPositionStays keeps the world position, rotation and scale; otherwise the local values are kept.
        public void SetParent(Transform parent, bool worldPositionStays) { SetParentInternal(parent, worldPositionStays, true); }

        internal void SetParentInternal(Transform parent, bool worldPositionStays, bool refresh)
        {
            if (ReferenceEquals(parent, m_Parent)) return;
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            AttachTo(parent);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                if (parent != null)
                {
                    Vector3 ps = parent.lossyScale;
                    m_LocalScale = new Vector3(ps.x != 0f ? s.x / ps.x : m_LocalScale.x, ps.y != 0f ? s.y / ps.y : m_LocalScale.y,
                        ps.z != 0f ? s.z / ps.z : m_LocalScale.z);
                }
                else m_LocalScale = s;
            }
            if (refresh && wasActive != gameObject.activeInHierarchy) Host.RefreshTree(gameObject);
        }

        // Moves this transform to the end of parent's children, nothing else.
        internal void AttachTo(Transform parent)
        {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = parent;
            if (parent != null) parent.m_Children.Add(this);
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        // Walks the children by index, as Unity's enumerator does.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++) yield return m_Children[i];
        }

        // A direct child by name, or a path of names separated by '/'.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.m_Children)
                    if (child.name == part) { next = child; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Scale(m_LocalScale, position);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            Vector3 s = m_LocalScale;
            return new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);
        }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            Vector3 worldAxis = relativeTo == Space.Self ? TransformDirection(axis) : axis;
            rotation = Quaternion.AngleAxis(angle, worldAxis) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
