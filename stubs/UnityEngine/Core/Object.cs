// Stand-in for the Unity engine API (not the engine): Object, the base of everything in a scene (name, null after Destroy, Destroy, Instantiate).
using System;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextInstanceID;

        [NonSerialized] internal string m_Name = "";
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] int m_InstanceID;

        public Object() { m_InstanceID = ++s_NextInstanceID; }

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        public override int GetHashCode() { return m_InstanceID; }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return this == o;
        }

        public override string ToString() { return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        // As in Unity, a destroyed object compares equal to null and converts to false.
        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        // Destroyed after t seconds, at the end of that frame (OnDisable, OnDestroy); a GameObject takes its children along.
        public static void Destroy(Object obj, float t = 0f) { Host.ScheduleDestroy(obj, t); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, true, false, default(Vector3), default(Quaternion));
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false, false, default(Vector3), default(Quaternion));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, true, position, rotation);
        }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceID = ++s_NextInstanceID;
            copy.m_Destroyed = false;
            return copy;
        }
    }
}
