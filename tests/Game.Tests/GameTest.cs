using System;
using System.Reflection;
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
        protected GameTest()
        {
            EngineHost.Reset();
            foreach (Type type in typeof(BaseScene).Assembly.GetTypes())
            {
                if (type.TypeInitializer != null && !type.ContainsGenericParameters)
                {
                    type.TypeInitializer.Invoke(null, null);
                }
            }
        }

        /// <summary>A new active object carrying one script, as a scene would hold it.</summary>
        protected static T Place<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }
    }
}
