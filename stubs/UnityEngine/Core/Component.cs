// Stand-in for the Unity engine API (not the engine): Component, Behaviour (enabled).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        /// <summary>
        /// Returns the owner even after this component is destroyed; Unity throws a
        /// MissingReferenceException when gameObject is read from a destroyed component.
        /// </summary>
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        internal override string GetName() { return m_GameObject.m_Name; }
        internal override void SetName(string value) { m_GameObject.m_Name = value; }

        // Scripts bring their Awake/OnEnable/OnDisable up to date with the object's state (MonoBehaviour).
        internal virtual void RefreshState() { }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(false); }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject != null && !m_Destroyed) RefreshState();
            }
        }
    }
}
