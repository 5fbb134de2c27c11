// Stand-in for Unity's engine (UnityEngine): the field copy behind Instantiate (not Unity API). Game scripts get
// their serialized fields copied as Unity's serializer would (public or [SerializeField], of a serializable type;
// arrays, lists and [Serializable] classes copied deeply), other fields keep their initial values. Scripts of the
// stand-ins (UI, plug-ins) get every field of a serializable type, whatever its access (their state is what Unity
// would serialize); the engine's own components and assets get all their fields. References to objects of the
// copied hierarchy are pointed into the copy. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Copier
    {
        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(ScriptableObject);
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map, bool serializedOnly)
        {
            for (Type t = from.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (serializedOnly && !IsSerialized(f, standIn))
                        continue;
                    f.SetValue(to, Copy(f.GetValue(from), map, serializedOnly, 0));
                }
            }
        }

        static bool IsSerialized(FieldInfo f, bool anyAccess)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false))
                return false;
            if (!anyAccess && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))))
                return false;
            Type t = f.FieldType;
            if (t.IsArray)
                t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                t = t.GetGenericArguments()[0];
            return IsSerializableType(t);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsInterface)
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly;
        }

        // serialized: Unity's serializer rules; otherwise (the engine's own objects) containers are copied and other
        // values shared.
        static object Copy(object value, Dictionary<object, object> map, bool serialized, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
                return value;
            Object o = value as Object;
            if (o != null)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            Type t = value.GetType();
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                Array copy = (Array)((Array)value).Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Copy(copy.GetValue(i), map, serialized, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    copy.Add(Copy(item, map, serialized, depth + 1));
                return copy;
            }
            if (!serialized)
                return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>) ? Activator.CreateInstance(t, value) : value;
            if (depth >= 7 || !IsSerializableType(t))
                return t.IsValueType ? value : null;
            if (t.IsValueType)
            {
                if (t.Assembly != typeof(Object).Assembly)
                    CopyFieldsDeep(value, value, map, depth + 1);
                return value;
            }
            object instance = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFieldsDeep(value, instance, map, depth + 1);
            return instance;
        }

        static void CopyFieldsDeep(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (IsSerialized(f, false))
                        f.SetValue(to, Copy(f.GetValue(from), map, true, depth));
        }
    }
}
