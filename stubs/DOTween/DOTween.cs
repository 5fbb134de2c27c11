// Stand-in for DOTween (Demigiant, DG.Tweening): DOTween.To, the Tweener with its settings (SetEase, SetDelay,
// OnComplete, fullPosition, Duration), the Ease and PathType enums, TweenCallback, DOSetter (DG.Tweening.Core) and
// the hidden behaviour that moves the tweens every frame. Not DOTween's code.
using System;
using System.Collections.Generic;
using TweenStandIns;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Ease curves. A tween without SetEase uses OutQuad, as DOTween does by default.</summary>
    public enum Ease
    {
        Linear,
        InSine,
        InOutSine,
        OutQuad,
    }

    /// <summary>How a path runs through its waypoints: straight lines or a Catmull-Rom curve.</summary>
    public enum PathType
    {
        Linear,
        CatmullRom,
    }

    /// <summary>
    /// One tween. It starts moving on the frame after it is made (Time.deltaTime, so Time.timeScale applies),
    /// reads its start value when its delay is over, and at the end writes the end value, calls OnComplete
    /// and is dropped. A tween whose target was destroyed is dropped without callbacks.
    /// </summary>
    public class Tweener
    {
        internal readonly TweenCore core = new TweenCore();
        internal object target;
        internal bool autoKill = true;
        TweenCallback onComplete;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            core.duration = duration;
            core.ease = EaseMath.Parse("OutQuad");
            core.startup = startup;
            core.apply = apply;
            core.completed = Completed;
            core.targetGone = TargetGone;
        }

        public Tweener SetEase(Ease ease)
        {
            core.ease = EaseMath.Parse(ease.ToString());
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            core.delay = delay;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>Seconds played over all loops (delay not included); setting it moves the tween there
        /// without callbacks, playing or paused as it was.</summary>
        public float fullPosition
        {
            get { return core.FullPosition; }
            set { core.Goto(value, false); }
        }

        /// <summary>Seconds of one loop, or of all loops (infinity when they never end).</summary>
        public float Duration(bool includeLoops = true)
        {
            return includeLoops ? core.FullDuration : core.duration;
        }

        void Completed()
        {
            if (onComplete != null) onComplete();
        }

        bool TargetGone()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static DOTweenUpdater updater;

        static DOTween()
        {
            EngineHost.OnReset += Clear;
        }

        static void Clear()
        {
            foreach (Tweener t in tweens) t.core.killed = true;
            tweens.Clear();
            updater = null;
        }

        /// <summary>Tweens a value from startValue to endValue and gives each step to the setter.</summary>
        public static Tweener To(Core.DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Add(new Tweener(null, duration, null, f => setter(TweenValues.L(startValue, endValue, f))));
        }

        internal static Tweener Add(Tweener t)
        {
            tweens.Add(t);
            if (updater == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenUpdater>();
            }
            return t;
        }

        internal static void Step(float deltaTime)
        {
            if (tweens.Count == 0) return;
            Tweener[] now = tweens.ToArray();
            try
            {
                foreach (Tweener t in now) t.core.Advance(deltaTime);
            }
            finally
            {
                tweens.RemoveAll(t => t.core.killed || (t.core.complete && t.autoKill));
            }
        }
    }

    /// <summary>The hidden behaviour that moves the DOTween tweens.</summary>
    internal class DOTweenUpdater : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate void DOSetter<T>(T pNewValue);
}
