// Stand-in for Unity's engine (UnityEngine): the engine's inner work (not Unity API), part 1: the scene's objects,
// the script life cycle, messages by name, finding and destroying. EngineLoop.cs holds the frame, coroutines,
// Invoke and level loads; EngineInstantiate.cs the copying. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        internal static GameObject s_Constructing;

        internal static void Clear()
        {
            for (int round = 0; round < 3 && s_Objects.Count > 0; round++)
                foreach (GameObject go in s_Objects.ToArray())
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                        DestroyNow(go);
            foreach (GameObject go in s_Objects)
            {
                foreach (Component c in go.m_Components)
                    c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Scripts.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_PendingLevel = null;
            s_PendingOperation = null;
        }

        // ---------- messages by name ----------

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // A method of the script's class or of its bases, public or not, with no parameter or one that takes arg.
        static MethodInfo FindMethod(Type type, string name, bool hasArg, object arg)
        {
            MethodInfo noParameter = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && noParameter == null)
                        noParameter = m;
                    else if (ps.Length == 1 && hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                        return m;
                }
            }
            return noParameter;
        }

        // Unity's own messages: the argument types are fixed, so the lookup is cached.
        static MethodInfo Message(Type type, string name, object arg)
        {
            Dictionary<string, MethodInfo> table;
            if (!s_Messages.TryGetValue(type, out table))
                s_Messages[type] = table = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (!table.TryGetValue(name, out m))
                table[name] = m = FindMethod(type, name, arg != null, arg);
            return m;
        }

        static object Call(Object target, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal static object Send(MonoBehaviour script, string message, object arg = null)
        {
            MethodInfo m = Message(script.GetType(), message, arg);
            return m == null ? null : Call(script, m, arg);
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            if (go.activeInHierarchy)
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour script = c as MonoBehaviour;
                    if (script == null || script.m_Destroyed)
                        continue;
                    MethodInfo m = FindMethod(script.GetType(), name, hasValue, value);
                    if (m == null)
                        continue;
                    received = true;
                    Call(script, m, value);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // Sends a message to every live script (pause, quit, level loaded).
        internal static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour script in s_Scripts.ToArray())
                if (!script.m_Destroyed && IsLive(script.m_GameObject))
                    Send(script, message, arg);
        }

        // ---------- objects and the script life cycle ----------

        internal static bool IsLive(GameObject go)
        {
            return go != null && go.m_InScene && go.activeInHierarchy;
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            GameObject outer = s_Constructing;
            s_Constructing = go;
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                c.m_GameObject = go;
                return c;
            }
            finally
            {
                s_Constructing = outer;
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + (type == null ? "null" : type.Name) + " is not a component class");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
                return ReplaceTransform(go, type);
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (required.m_Type != null && go.GetComponent(required.m_Type) == null)
                    AddComponent(go, required.m_Type);
            Component c;
            try
            {
                c = CreateComponent(go, type);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
            go.m_Components.Add(c);
            MonoBehaviour script = c as MonoBehaviour;
            if (script != null && go.m_InScene)
            {
                s_Scripts.Add(script);
                Refresh(script);
            }
            return c;
        }

        // AddComponent<RectTransform>() on an object with a plain Transform: the new one takes its place.
        static Component ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.m_Transform;
            if (old.GetType() != typeof(Transform) || type == typeof(Transform))
            {
                Debug.LogError("Can't add component '" + type.Name + "' to " + go.name + " because it already has a Transform.");
                return null;
            }
            Transform t = (Transform)CreateComponent(go, type);
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
            t.m_Children.AddRange(old.m_Children);
            foreach (Transform child in t.m_Children)
                child.m_Parent = t;
            old.m_Children.Clear();
            go.m_Transform = t;
            go.m_Components[0] = t;
            old.m_Destroyed = true;
            return t;
        }

        // Brings a script's state in line with its object: Awake the first time the object is live, then
        // OnEnable/OnDisable as it becomes live and enabled or stops being so. Coroutines stop with the object.
        internal static void Refresh(MonoBehaviour script)
        {
            if (script.m_Destroyed || script.m_Dying)
                return;
            bool live = IsLive(script.m_GameObject);
            if (live && !script.m_Awoken)
            {
                script.m_Awoken = true;
                Send(script, "Awake");
                if (script.m_Destroyed || script.m_Dying)
                    return;
                live = IsLive(script.m_GameObject);
            }
            bool want = live && script.m_Enabled;
            if (want && !script.m_EnableSent)
            {
                script.m_EnableSent = true;
                Send(script, "OnEnable");
            }
            else if (!want && script.m_EnableSent)
            {
                script.m_EnableSent = false;
                Send(script, "OnDisable");
            }
            if (!IsLive(script.m_GameObject))
                StopCoroutines(script);
        }

        static void CollectTree(Transform t, List<GameObject> list)
        {
            list.Add(t.m_GameObject);
            foreach (Transform child in t.m_Children)
                CollectTree(child, list);
        }

        // Runs a change of activity or parent, then lets every script below the object catch up.
        internal static void ChangeHierarchy(GameObject go, Action change)
        {
            change();
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go.m_Transform, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour script = c as MonoBehaviour;
                    if (script != null)
                        Refresh(script);
                }
        }

        internal static GameObject FindGameObject(string path)
        {
            bool fromRoot = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in s_Objects)
            {
                if (go.m_Destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
                    continue;
                Transform t = go.m_Transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.m_Parent;
                    match = t != null && t.name == parts[i];
                }
                if (match && (!fromRoot || t.m_Parent == null))
                    return go;
            }
            return null;
        }

        internal static List<Object> FindObjects(Type type, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in s_Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.m_Components)
                    if (type.IsInstanceOfType(c))
                        found.Add(c);
                if (firstOnly && found.Count > 0)
                    break;
            }
            return found;
        }

        static readonly Dictionary<string, Type> s_TypesByName = new Dictionary<string, Type>();

        internal static Type FindComponentType(string name)
        {
            Type found;
            if (s_TypesByName.TryGetValue(name, out found))
                return found;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                    if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
                    {
                        found = t;
                        break;
                    }
                if (found != null)
                    break;
            }
            if (found != null)
                s_TypesByName[name] = found;
            return found;
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component c = target as Component;
            if (go == null && c != null)
                go = c.m_GameObject;
            if (go != null)
                go.m_KeepOnLoad = true;
        }

        // ---------- destroying ----------

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj == null)
                return;
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.s_Time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null || obj.m_Dying)
                return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go.m_Transform, tree);
                foreach (GameObject g in tree)
                    g.m_Dying = true;
                foreach (GameObject g in tree)
                    foreach (Component part in g.m_Components)
                        part.m_Dying = true;
                foreach (GameObject g in tree)
                    foreach (Component part in g.m_Components)
                        Disable(part as MonoBehaviour);
                foreach (GameObject g in tree)
                    foreach (Component part in g.m_Components)
                        Forget(part as MonoBehaviour);
                Transform t = go.m_Transform;
                if (t.m_Parent != null)
                    t.m_Parent.m_Children.Remove(t);
                foreach (GameObject g in tree)
                {
                    foreach (Component part in g.m_Components)
                        part.m_Destroyed = true;
                    g.m_Destroyed = true;
                    s_Objects.Remove(g);
                }
            }
            else if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
                    return;
                }
                c.m_Dying = true;
                Disable(c as MonoBehaviour);
                Forget(c as MonoBehaviour);
                if (c.m_GameObject != null)
                    c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else
            {
                obj.m_Dying = true;
                obj.m_Destroyed = true;
            }
        }

        static void Disable(MonoBehaviour script)
        {
            if (script == null)
                return;
            StopCoroutines(script);
            if (script.m_EnableSent)
            {
                script.m_EnableSent = false;
                Send(script, "OnDisable");
            }
        }

        static void Forget(MonoBehaviour script)
        {
            if (script == null)
                return;
            if (script.m_Awoken)
                Send(script, "OnDestroy");
            StopCoroutines(script);
            foreach (Invocation inv in s_Invokes)
                if (inv.owner == (object)script)
                    inv.done = true;
            s_Scripts.Remove(script);
        }
    }
}
