using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of every test: a fresh engine (no objects, empty PlayerPrefs, time 0) and the game's static
    /// fields back at their initial values, as at the start of a new run of the game.
    /// </summary>
    public abstract class GameTest
    {
        private static List<KeyValuePair<FieldInfo, object>> initialStatics;

        protected GameTest()
        {
            // The game writes and reads its timestamps in the device's culture; the tests use one fixed culture.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            EngineHost.Reset();
            if (initialStatics == null)
            {
                initialStatics = new List<KeyValuePair<FieldInfo, object>>();
                foreach (Type type in typeof(BaseScene).Assembly.GetTypes())
                {
                    if (type.ContainsGenericParameters)
                    {
                        continue;
                    }
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsLiteral && !field.IsInitOnly)
                        {
                            initialStatics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
                        }
                    }
                }
            }
            foreach (KeyValuePair<FieldInfo, object> initial in initialStatics)
            {
                initial.Key.SetValue(null, Copy(initial.Value));
            }
        }

        /// <summary>A copy of a collection, so that a test's changes don't reach the kept initial value.</summary>
        private static object Copy(object value)
        {
            if (value is Array array)
            {
                return array.Clone();
            }
            if (value is Hashtable table)
            {
                return table.Clone();
            }
            if (value is ICollection && value.GetType().IsGenericType)
            {
                return Activator.CreateInstance(value.GetType(), value);
            }
            return value;
        }

        /// <summary>The first scene's PSDKSetup object with its ad components, as the scene holds it (kept across loads).</summary>
        protected static PSDKSetup Psdk()
        {
            GameObject psdk = new GameObject("PSDKSetup");
            PSDKSetup setup = psdk.AddComponent<PSDKSetup>();
            setup.PSDKGameLevelData = psdk.AddComponent<PSDKGameLevelData>();
            setup.PSDKBanners = psdk.AddComponent<PSDKBanners>();
            setup.RewardedAds = psdk.AddComponent<PSDKRewardedAds>();
            setup.PSDKAdmob = psdk.AddComponent<PSDKAdMob>();
            setup.PSDKMoreApps = psdk.AddComponent<PSDKMoreApps>();
            return setup;
        }

        /// <summary>Creates (or finds) the objects along a '/' path under parent; the last one is returned.</summary>
        protected static Transform Make(Transform parent, string path)
        {
            foreach (string name in path.Split('/'))
            {
                Transform child = parent != null ? parent.Find(name) : null;
                if (child == null)
                {
                    child = new GameObject(name).transform;
                    child.parent = parent;
                }
                parent = child;
            }
            return parent;
        }

        /// <summary>A script on the object at a path under parent.</summary>
        protected static T Ui<T>(Transform parent, string path) where T : Component
        {
            return Make(parent, path).gameObject.AddComponent<T>();
        }

        /// <summary>A new active object carrying one script, as a scene would hold it.</summary>
        protected static T Place<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }
    }
}
