// Stand-in for the Unity engine API (not the engine): the attributes the scripts use (HideInInspector, SerializeField, RequireComponent).
using System;

namespace UnityEngine
{
    public class HideInInspector : Attribute { }

    public sealed class SerializeField : Attribute { }

    // AddComponent adds the required components first when the object lacks them.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
