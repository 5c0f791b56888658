// Stand-in for the Unity engine API (not the engine): the copying behind Object.Instantiate and the serialized defaults of AddComponent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_StructHasRefs = new Dictionary<Type, bool>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool setPose, Vector3 position, Quaternion rotation)
        {
            GameObject srcRoot = original as GameObject;
            if (srcRoot == null && original is Component) srcRoot = ((Component)original).gameObject;
            if (srcRoot == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Object, Object>>();
            GameObject root = BuildTree(srcRoot, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
            root.m_Name = srcRoot.m_Name + "(Clone)";

            Transform t = root.transform, st = srcRoot.transform;
            if (setPose)
            {
                t.AttachTo(parent);
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent != null && !worldPositionStays)
            {
                t.AttachTo(parent); // the copied local values now count from the new parent
            }
            else
            {
                t.position = st.position;
                t.rotation = st.rotation;
                if (parent != null) t.SetParentInternal(parent, true, false);
            }
            if (root.activeInHierarchy) Host.RefreshTree(root);
            return map[original];
        }

        static GameObject BuildTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Object, Object>> pairs)
        {
            var go = new GameObject(src.m_Name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            map[src] = go;
            foreach (Component c in src.m_Components)
            {
                Component d = c is Transform ? go.transform : go.AddComponentRaw(c.GetType());
                map[c] = d;
                pairs.Add(new KeyValuePair<Object, Object>(c, d));
            }
            foreach (Transform child in src.transform.m_Children)
                BuildTree(child.gameObject, map, pairs).transform.AttachTo(go.transform);
            return go;
        }

        static bool IsEngineType(Type t)
        {
            string ns = t.Namespace;
            return ns != null && (ns == "UnityEngine" || ns.StartsWith("UnityEngine.", StringComparison.Ordinal));
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        // The field types Unity serializes in a script.
        static bool IsSerializableType(Type t, bool inCollection)
        {
            // IsPrimitive here also admits IntPtr and UIntPtr, which Unity does not serialize.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return !inCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), true);
            if (IsList(t)) return !inCollection && IsSerializableType(t.GetGenericArguments()[0], true);
            if (t.IsInterface || t.IsAbstract || t.IsPointer || t.ContainsGenericParameters) return false;
            if (IsEngineType(t)) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            if (t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsPlainSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && !t.IsArray && !IsList(t) && IsSerializableType(t, false);
        }

        // Fields copied by Instantiate: every non-[NonSerialized] field of engine types; Unity's serialized fields of scripts.
        static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsInitOnly
                        || !IsSerializableType(f.FieldType, false))) continue;
                    list.Add(f);
                }
            }
            result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in FieldsOf(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null stays null in this stub. Unity's serialized copy of a script gives an empty
            // string, array or list, or a new [Serializable] class instance, for such fields.
            if (value == null) return null;
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate || depth >= MaxDepth) return value;
            Array array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1) return array.Clone();
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (t.IsValueType)
            {
                if (!StructHasRefs(t)) return value;
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            if (IsPlainSerializableClass(t))
            {
                object copy = Create(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        static bool StructHasRefs(Type t)
        {
            bool result;
            if (s_StructHasRefs.TryGetValue(t, out result)) return result;
            s_StructHasRefs[t] = false;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum) continue;
                if (!ft.IsValueType || StructHasRefs(ft)) { result = true; break; }
            }
            s_StructHasRefs[t] = result;
            return result;
        }

        static object Create(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // A script loaded from a scene never has null strings, arrays, lists or [Serializable] class fields: AddComponent gives the same.
        internal static void FillSerializedDefaults(object obj, int depth)
        {
            foreach (FieldInfo f in FieldsOf(obj.GetType()))
            {
                if (IsEngineType(f.DeclaringType) || f.GetValue(obj) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(obj, "");
                else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(obj, Activator.CreateInstance(t));
                else if (depth < MaxDepth && IsPlainSerializableClass(t))
                {
                    object value = Create(t);
                    FillSerializedDefaults(value, depth + 1);
                    f.SetValue(obj, value);
                }
            }
        }
    }
}
