// Stand-in for Unity's engine (UnityEngine): Resources. The art is not here: a path gives the asset a host or test
// put in EngineHost.Assets, else a blank asset of the asked type named after the path (a GameObject when no type
// is asked, the usual prefab case). A GameObject asset is a prefab outside the scene until instantiated; a
// component type gives that component on such a prefab. The same path and type give the same asset. An untyped load
// gives whatever asset the path holds (as Unity); a path put in EngineHost.Assets as null is missing (Load gives null).
// Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        internal static void Reset() { s_Loaded.Clear(); }

        public static Object Load(string path)
        {
            Object asset;
            if (EngineHost.Assets.TryGetValue(path, out asset))
                return asset;
            return Load(path, typeof(GameObject));
        }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (EngineHost.Assets.TryGetValue(path, out asset) && (ReferenceEquals(asset, null) || systemTypeInstance.IsInstanceOfType(asset)))
                return asset;
            string key = systemTypeInstance.FullName + ":" + path;
            if (s_Loaded.TryGetValue(key, out asset) && asset)
                return asset;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                GameObject prefab = new GameObject(name, typeof(Transform), false);
                asset = prefab;
                if (typeof(Component).IsAssignableFrom(systemTypeInstance))
                    asset = prefab.GetComponent(systemTypeInstance) ?? prefab.AddComponent(systemTypeInstance);
            }
            else
            {
                try
                {
                    asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
                }
                catch (Exception)
                {
                    return null;
                }
                asset.name = name;
            }
            s_Loaded[key] = asset;
            return asset;
        }
    }
}
