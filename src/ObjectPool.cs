// The object pool that MapGenerator and ObjectDrawing import (missing from the sources, written for this build from its callers).
using System.Collections.Generic;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Pools instances per prefab. Spawn reuses a recycled (inactive) instance of the prefab or
    /// instantiates a new one; Recycle deactivates a spawned instance and keeps it for the next
    /// Spawn. An object that was not spawned from a pool is destroyed by Recycle.
    /// </summary>
    public static class ObjectPool
    {
        static Dictionary<Transform, List<Transform>> pools = new Dictionary<Transform, List<Transform>>();
        static Dictionary<Transform, Transform> spawned = new Dictionary<Transform, Transform>();

        public static void CreatePool(this Transform prefab)
        {
            if (prefab != null && !pools.ContainsKey(prefab))
                pools.Add(prefab, new List<Transform>());
        }

        public static Transform Spawn(this Transform prefab)
        {
            CreatePool(prefab);
            List<Transform> free = pools[prefab];
            Transform obj = null;
            // Recycled instances destroyed in the meantime (a scene load) are dropped.
            while (obj == null && free.Count > 0)
            {
                obj = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
            if (obj == null)
                obj = (Transform)Object.Instantiate(prefab);
            else
                obj.gameObject.SetActive(true);
            spawned[obj] = prefab;
            return obj;
        }

        public static void Recycle(this Transform obj)
        {
            Transform prefab;
            if (spawned.TryGetValue(obj, out prefab))
            {
                spawned.Remove(obj);
                obj.gameObject.SetActive(false);
                pools[prefab].Add(obj);
            }
            else
            {
                Object.Destroy(obj.gameObject);
            }
        }
    }
}
