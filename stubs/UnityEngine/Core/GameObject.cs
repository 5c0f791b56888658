// Stand-in for the Unity engine API (not the engine): GameObject (components, activation, component lookups).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] Transform m_Transform;
        [NonSerialized] int m_Layer;

        public GameObject(string name)
        {
            m_Name = name;
            Host.Register(this);
            m_Transform = (Transform)AddComponentRaw(typeof(Transform));
        }

        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// The setter stores any int; Unity logs an error instead when the layer is outside 0 to
        /// 31.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = m_Transform.m_Parent;
                return m_ActiveSelf && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        // OnEnable/OnDisable (and Awake on the first activation) run for the whole subtree whose state changes.
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy) Host.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            }
            Component c = AddComponentRaw(componentType);
            if (c is MonoBehaviour) Cloner.FillSerializedDefaults(c, 0);
            if (activeInHierarchy) c.RefreshState();
            return c;
        }

        // Creates and attaches a component without waking it.
        internal Component AddComponentRaw(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) Host.s_Behaviours.Add(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
                if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        // Depth first: this object, then each child's subtree in order; inactive objects only with includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in m_Transform.m_Children)
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components)
                if (c is T) list.Add((T)(object)c);
            foreach (Transform child in go.m_Transform.m_Children)
                CollectInChildren(child.gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        // Calls methodName (any access, base classes too; no parameter, or one that takes arg) on every enabled script here.
        internal void SendMessageInternal(string methodName, object arg)
        {
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed && mb.enabled) Messages.Send(mb, methodName, arg);
            }
        }
    }
}
