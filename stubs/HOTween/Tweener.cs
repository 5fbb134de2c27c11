// Stand-in for HOTween v1 (Demigiant, Holoville.HOTween): Tweener, one running tween that writes fields and
// properties of its target found by name. Not HOTween's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using TweenStandIns;

namespace Holoville.HOTween
{
    /// <summary>
    /// One tween made by HOTween.To or HOTween.From. Each Prop names a public field or property of the target
    /// (float, int, Vector2, Vector3 or Color); a name the target lacks is warned about and skipped, as HOTween
    /// does. A To tween reads its start values when its delay is over; a From tween jumps to the given value at
    /// once and goes back to the value the member had.
    /// </summary>
    public class Tweener
    {
        /// <summary>"" unless TweenParms.Id set it (HOTween.Kill("") kills every tween without an id).</summary>
        public string id = "";

        internal readonly TweenCore core = new TweenCore();
        internal readonly object target;
        internal readonly UpdateType updateType;
        internal readonly float timeScale;

        readonly bool isFrom;
        readonly bool pixelPerfect;
        readonly List<Member> members = new List<Member>();
        readonly Core.TweenDelegate.TweenCallback onComplete;
        readonly Core.TweenDelegate.TweenCallbackWParms onCompleteWParms;
        readonly object[] onCompleteParms;
        readonly Core.TweenDelegate.TweenCallback onStepComplete;

        class Member
        {
            public FieldInfo field;
            public PropertyInfo property;
            public Type type;
            public object value;
            public bool relative;
            public object start;
            public object end;
        }

        internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
        {
            this.target = target;
            this.isFrom = isFrom;
            id = parms.id ?? "";
            core.duration = duration;
            core.delay = parms.delay;
            core.loops = parms.loops == 0 ? 1 : parms.loops;
            core.yoyo = parms.loopType == LoopType.Yoyo;
            core.ease = EaseMath.Parse(parms.easeType.ToString());
            core.startup = Startup;
            core.apply = Apply;
            core.stepCompleted = StepCompleted;
            core.completed = Completed;
            core.targetGone = TargetGone;
            updateType = parms.updateType;
            timeScale = parms.timeScale;
            pixelPerfect = parms.pixelPerfect;
            onComplete = parms.onComplete;
            onCompleteWParms = parms.onCompleteWParms;
            onCompleteParms = parms.onCompleteParms;
            onStepComplete = parms.onStepComplete;

            foreach (TweenParms.PropSpec p in parms.props)
            {
                Member m = Find(target, p.name);
                if (m == null)
                {
                    UnityEngine.Debug.LogWarning("HOTween : No valid property/field named \"" + p.name + "\" on " + Describe(target));
                    continue;
                }
                m.value = TweenValues.Convert(p.value, m.type);
                m.relative = p.relative;
                members.Add(m);
            }

            if (isFrom)
            {
                // From: jump to the given value now and tween back to the current one.
                foreach (Member m in members)
                {
                    object current = Get(m);
                    m.start = m.relative ? TweenValues.Add(current, m.value) : m.value;
                    m.end = current;
                    Set(m, m.start);
                }
            }
        }

        static Member Find(object target, string name)
        {
            if (target == null || string.IsNullOrEmpty(name)) return null;
            Type t = target.GetType();
            PropertyInfo pi = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (pi != null && pi.CanRead && pi.CanWrite && pi.GetIndexParameters().Length == 0 && TweenValues.IsSupported(pi.PropertyType))
                return new Member { property = pi, type = pi.PropertyType };
            FieldInfo fi = t.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (fi != null && !fi.IsInitOnly && TweenValues.IsSupported(fi.FieldType))
                return new Member { field = fi, type = fi.FieldType };
            return null;
        }

        static string Describe(object target)
        {
            if (target == null) return "null";
            UnityEngine.Object o = target as UnityEngine.Object;
            return (o != null ? o.name + " " : "") + "(" + target.GetType().Name + ")";
        }

        object Get(Member m)
        {
            return m.property != null ? m.property.GetValue(target, null) : m.field.GetValue(target);
        }

        void Set(Member m, object value)
        {
            if (m.property != null) m.property.SetValue(target, value, null);
            else m.field.SetValue(target, value);
        }

        void Startup()
        {
            if (isFrom) return;
            foreach (Member m in members)
            {
                m.start = Get(m);
                m.end = m.relative ? TweenValues.Add(m.start, m.value) : m.value;
            }
        }

        void Apply(float eased)
        {
            foreach (Member m in members) Set(m, TweenValues.Lerp(m.start, m.end, eased, pixelPerfect));
        }

        bool TargetGone()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        void StepCompleted()
        {
            if (onStepComplete != null) onStepComplete();
        }

        void Completed()
        {
            if (onComplete != null) onComplete();
            if (onCompleteWParms != null) onCompleteWParms(new TweenEvent(onCompleteParms ?? new object[0]));
        }
    }
}
