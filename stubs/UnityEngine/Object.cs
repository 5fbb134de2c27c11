// Stand-in for Unity's engine (UnityEngine): Object, the base of everything the engine owns, with Unity's null
// semantics (a destroyed object compares equal to null and is false as a bool). Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_Dying;

        public string name { get { return GetName(); } set { SetName(value); } }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        static bool CompareBaseObjects(Object a, Object b)
        {
            bool aNull = (object)a == null, bNull = (object)b == null;
            if (aNull && bNull)
                return true;
            if (bNull)
                return a.m_Destroyed;
            if (aNull)
                return b.m_Destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
        public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null)
                return false;
            return CompareBaseObjects(this, o);
        }

        /// <summary>
        /// The hash is the default reference hash, whereas Unity hashes an object by its instance
        /// ID.
        /// </summary>
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// The allowDestroyingAssets flag is ignored here. In Unity, destroying an asset with it
        /// false is refused with an error.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { Engine.KeepOnLoad(target); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            List<Object> found = Engine.FindObjects(type, true);
            return found.Count > 0 ? found[0] : null;
        }

        // The array is of the asked type, as in Unity, so callers may cast it (e.g. to AudioSource[]).
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = Engine.FindObjects(type, false);
            Object[] result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
            found.CopyTo(result);
            return result;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Instantiate(original, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }
    }
}
