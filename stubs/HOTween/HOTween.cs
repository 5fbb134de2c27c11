// Stand-in for HOTween v1 (Demigiant, Holoville.HOTween): the static HOTween entry points (To, From, Kill, Play,
// Pause, IsTweening) and the hidden behaviour that moves the tweens every frame. Not HOTween's code.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// Tweens run on the frames of EngineHost: a hidden "HOTween" GameObject (kept with DontDestroyOnLoad, made
    /// again when it was destroyed) moves them in its Update (UpdateType.Update on Time.deltaTime,
    /// TimeScaleIndependentUpdate on Time.unscaledDeltaTime), LateUpdate and FixedUpdate. A tween starts moving
    /// on the frame after it is made. Tweens of a destroyed target are dropped; EngineHost.Reset drops them all.
    /// </summary>
    public static class HOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static HOTweenUpdater updater;

        static HOTween()
        {
            EngineHost.OnReset += Clear;
        }

        static void Clear()
        {
            foreach (Tweener t in tweens) t.core.killed = true;
            tweens.Clear();
            updater = null;
        }

        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            return Add(new Tweener(p_target, p_duration, p_parms ?? new TweenParms(), false));
        }

        public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
        {
            return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
        }

        /// <summary>The target jumps to the given values now and tweens back to its current ones.</summary>
        public static Tweener From(object p_target, float p_duration, TweenParms p_parms)
        {
            return Add(new Tweener(p_target, p_duration, p_parms ?? new TweenParms(), true));
        }

        /// <summary>Kills the tweens of a target, without callbacks; returns how many.</summary>
        public static int Kill(object p_target)
        {
            return KillWhere(t => ReferenceEquals(t.target, p_target));
        }

        /// <summary>Kills the tweens with this id ("" is every tween without an id); returns how many.</summary>
        public static int Kill(string p_id)
        {
            return KillWhere(t => t.id == p_id);
        }

        /// <summary>Resumes the paused tweens of a target; returns how many.</summary>
        public static int Play(object p_target)
        {
            int n = 0;
            foreach (Tweener t in tweens)
            {
                if (ReferenceEquals(t.target, p_target) && t.core.IsAlive && t.core.paused)
                {
                    t.core.paused = false;
                    n++;
                }
            }
            return n;
        }

        /// <summary>Pauses the tweens of a target; returns how many.</summary>
        public static int Pause(object p_target)
        {
            int n = 0;
            foreach (Tweener t in tweens)
            {
                if (ReferenceEquals(t.target, p_target) && t.core.IsAlive && !t.core.paused)
                {
                    t.core.paused = true;
                    n++;
                }
            }
            return n;
        }

        /// <summary>True while a tween of the target runs (its delay included), not paused nor complete.</summary>
        public static bool IsTweening(object p_target)
        {
            foreach (Tweener t in tweens)
            {
                if (ReferenceEquals(t.target, p_target) && t.core.IsAlive && !t.core.paused) return true;
            }
            return false;
        }

        static Tweener Add(Tweener t)
        {
            tweens.Add(t);
            if (updater == null)
            {
                GameObject go = new GameObject("HOTween");
                Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<HOTweenUpdater>();
            }
            return t;
        }

        static int KillWhere(System.Predicate<Tweener> match)
        {
            int n = 0;
            foreach (Tweener t in tweens)
            {
                if (t.core.IsAlive && match(t))
                {
                    t.core.killed = true;
                    n++;
                }
            }
            tweens.RemoveAll(t => t.core.killed);
            return n;
        }

        internal static void Step(UpdateType kind, float deltaTime)
        {
            if (tweens.Count == 0) return;
            Tweener[] now = tweens.ToArray();
            try
            {
                foreach (Tweener t in now)
                {
                    if (t.updateType == kind) t.core.Advance(deltaTime * t.timeScale);
                }
            }
            finally
            {
                tweens.RemoveAll(t => !t.core.IsAlive);
            }
        }
    }

    /// <summary>The hidden behaviour that moves the HOTween tweens.</summary>
    internal class HOTweenUpdater : MonoBehaviour
    {
        void Update()
        {
            HOTween.Step(UpdateType.Update, Time.deltaTime);
            HOTween.Step(UpdateType.TimeScaleIndependentUpdate, Time.unscaledDeltaTime);
        }

        void LateUpdate()
        {
            HOTween.Step(UpdateType.LateUpdate, Time.deltaTime);
        }

        void FixedUpdate()
        {
            HOTween.Step(UpdateType.FixedUpdate, Time.fixedDeltaTime);
        }
    }
}
