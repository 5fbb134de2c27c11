// Stand-in helper shared by the tween plug-in stand-ins (HOTween, DOTween, SWS, LeanTween, iTween): the clock of one
// tween (delay, duration, loops, yoyo), the standard ease curves, and value arithmetic for the Unity value types.
// Not any plug-in's code and not a plug-in API: internal to the stand-ins.
using System;
using UnityEngine;

namespace TweenStandIns
{
    /// <summary>
    /// Standard ease curves, chosen by the ease's name as the plug-ins spell it ("EaseOutQuad", "OutQuad",
    /// "easeOutQuad", "linear"): In/Out/InOut of Sine, Quad, Cubic, Quart, Quint, Expo, Circ, Back, Elastic,
    /// Bounce. A name not understood is linear.
    /// </summary>
    internal static class EaseMath
    {
        internal enum Curve { Linear, Sine, Quad, Cubic, Quart, Quint, Expo, Circ, Back, Elastic, Bounce }
        internal enum Kind { In, Out, InOut }

        internal struct Ease
        {
            public Curve curve;
            public Kind kind;
        }

        internal static Ease Parse(string name)
        {
            Ease e = new Ease();
            string s = (name ?? "").ToLowerInvariant();
            if (s.StartsWith("ease")) s = s.Substring(4);
            if (s.StartsWith("inout")) { e.kind = Kind.InOut; s = s.Substring(5); }
            else if (s.StartsWith("in")) { e.kind = Kind.In; s = s.Substring(2); }
            else if (s.StartsWith("out")) { e.kind = Kind.Out; s = s.Substring(3); }
            switch (s)
            {
                case "sine": e.curve = Curve.Sine; break;
                case "quad": e.curve = Curve.Quad; break;
                case "cubic": e.curve = Curve.Cubic; break;
                case "quart": e.curve = Curve.Quart; break;
                case "quint": e.curve = Curve.Quint; break;
                case "expo": e.curve = Curve.Expo; break;
                case "circ": e.curve = Curve.Circ; break;
                case "back": e.curve = Curve.Back; break;
                case "elastic": e.curve = Curve.Elastic; break;
                case "bounce": e.curve = Curve.Bounce; break;
                default: e.curve = Curve.Linear; break;
            }
            return e;
        }

        /// <summary>Eased value of t (0..1); Back and Elastic go beyond 0..1 on the way.</summary>
        internal static float Evaluate(Ease e, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            if (e.curve == Curve.Linear) return t;
            switch (e.kind)
            {
                case Kind.In: return In(e.curve, t);
                case Kind.Out: return 1f - In(e.curve, 1f - t);
                default:
                    return t < 0.5f ? In(e.curve, 2f * t) * 0.5f : 1f - In(e.curve, 2f - 2f * t) * 0.5f;
            }
        }

        // The "in" form of each curve; Out and InOut are made from it by symmetry.
        static float In(Curve c, float t)
        {
            switch (c)
            {
                case Curve.Sine: return 1f - (float)Math.Cos(t * Math.PI / 2.0);
                case Curve.Quad: return t * t;
                case Curve.Cubic: return t * t * t;
                case Curve.Quart: return t * t * t * t;
                case Curve.Quint: return t * t * t * t * t;
                case Curve.Expo: return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * t - 10.0);
                case Curve.Circ: return 1f - (float)Math.Sqrt(Math.Max(0.0, 1.0 - t * t));
                case Curve.Back:
                {
                    const float s = 1.70158f;
                    return t * t * ((s + 1f) * t - s);
                }
                case Curve.Elastic:
                {
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    const double p = 0.3;
                    return (float)(-Math.Pow(2.0, 10.0 * (t - 1.0)) * Math.Sin((t - 1.0 - p / 4.0) * (2.0 * Math.PI) / p));
                }
                case Curve.Bounce: return 1f - BounceOut(1f - t);
                default: return t;
            }
        }

        static float BounceOut(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }

    /// <summary>Arithmetic on the tweenable values (float, int, Vector2, Vector3, Color) held as objects.</summary>
    internal static class TweenValues
    {
        internal static bool IsSupported(Type t)
        {
            return t == typeof(float) || t == typeof(int) || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color);
        }

        /// <summary>The value converted to the member's type (an int literal for a float, a Vector2 for a Vector3...).</summary>
        internal static object Convert(object value, Type to)
        {
            if (value == null) throw new ArgumentException("A tween end value is null");
            Type from = value.GetType();
            if (from == to) return value;
            if (to == typeof(float)) return System.Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
            if (to == typeof(int)) return (int)Math.Round(System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
            if (to == typeof(Vector3) && from == typeof(Vector2)) return (Vector3)(Vector2)value;
            if (to == typeof(Vector2) && from == typeof(Vector3)) return (Vector2)(Vector3)value;
            throw new ArgumentException("A " + from.Name + " value cannot tween a " + to.Name);
        }

        internal static object Add(object a, object b)
        {
            if (a is float) return (float)a + (float)b;
            if (a is int) return (int)a + (int)b;
            if (a is Vector2) return (Vector2)a + (Vector2)b;
            if (a is Vector3) return (Vector3)a + (Vector3)b;
            Color x = (Color)a, y = (Color)b;
            return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
        }

        /// <summary>a + (b - a) * t, not clamped (Back and Elastic overshoot); ints round, and so do vectors when pixelPerfect.</summary>
        internal static object Lerp(object a, object b, float t, bool pixelPerfect)
        {
            if (a is float) return L((float)a, (float)b, t);
            if (a is int) return (int)Math.Round(L((int)a, (int)b, t));
            if (a is Vector2)
            {
                Vector2 x = (Vector2)a, y = (Vector2)b;
                Vector2 v = new Vector2(L(x.x, y.x, t), L(x.y, y.y, t));
                if (pixelPerfect) v = new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y));
                return v;
            }
            if (a is Vector3)
            {
                Vector3 x = (Vector3)a, y = (Vector3)b;
                Vector3 v = new Vector3(L(x.x, y.x, t), L(x.y, y.y, t), L(x.z, y.z, t));
                if (pixelPerfect) v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
                return v;
            }
            Color c = (Color)a, d = (Color)b;
            return new Color(L(c.r, d.r, t), L(c.g, d.g, t), L(c.b, d.b, t), L(c.a, d.a, t));
        }

        internal static float L(float a, float b, float t) { return a + (b - a) * t; }

        internal static Vector3 L(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(L(a.x, b.x, t), L(a.y, b.y, t), L(a.z, b.z, t));
        }
    }

    /// <summary>
    /// The clock of one tween, owned by the plug-in's tween object, which fills the hooks. Advance(dt) first
    /// waits out the delay, then starts the tween (Startup: the start values are read then), then moves its
    /// position; each loop runs `duration` seconds, Yoyo loops run backwards every second time (the ease
    /// mirrored), loops -1 never end. At the end the final value is applied, the tween is marked complete and
    /// then the step/complete callbacks run. A tween whose target was destroyed is killed without callbacks.
    /// </summary>
    internal sealed class TweenCore
    {
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal bool yoyo;
        internal EaseMath.Ease ease;
        internal bool paused;
        internal bool killed;
        internal bool complete;
        internal bool started;

        /// <summary>Reads the start values; called once, when the delay is over.</summary>
        internal Action startup;
        /// <summary>Writes the value for the eased factor (0 start .. 1 end).</summary>
        internal Action<float> apply;
        internal Action stepCompleted;
        internal Action completed;
        /// <summary>True when the target was destroyed.</summary>
        internal Func<bool> targetGone;

        float delayDone;
        int loopIndex;
        float loopPosition;

        /// <summary>Seconds of all loops (infinity for endless loops), delay not included.</summary>
        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * Math.Max(1, loops); }
        }

        /// <summary>Seconds played over all loops, delay not included.</summary>
        internal float FullPosition
        {
            get { return loopIndex * duration + loopPosition; }
        }

        /// <summary>Running or waiting to run: not killed, not complete.</summary>
        internal bool IsAlive
        {
            get { return !killed && !complete; }
        }

        internal void Advance(float dt)
        {
            if (killed || complete || paused) return;
            if (targetGone != null && targetGone()) { killed = true; return; }
            if (delayDone < delay)
            {
                delayDone += dt;
                if (delayDone < delay) return;
                dt = delayDone - delay;
                delayDone = delay;
            }
            if (!started) Start();
            Goto(FullPosition + dt, true);
        }

        void Start()
        {
            started = true;
            delayDone = delay;
            if (startup != null) startup();
        }

        /// <summary>Puts the tween at a position (seconds over all loops). Without callbacks it neither
        /// fires events nor kills: used when a caller sets the position by hand.</summary>
        internal void Goto(float fullPosition, bool callbacks)
        {
            if (killed) return;
            if (!started) Start();
            if (fullPosition < 0f) fullPosition = 0f;
            int oldLoop = loopIndex;
            bool reachedEnd = duration <= 0f || fullPosition >= FullDuration;
            int stepsDone;
            if (reachedEnd)
            {
                int last = loops < 0 ? 0 : Math.Max(1, loops) - 1;
                stepsDone = last - oldLoop + 1;
                loopIndex = last;
                loopPosition = duration;
            }
            else
            {
                int newLoop = (int)Math.Floor(fullPosition / duration);
                stepsDone = newLoop - oldLoop;
                loopIndex = newLoop;
                loopPosition = fullPosition - newLoop * duration;
            }
            float t = duration > 0f ? loopPosition / duration : 1f;
            if (t > 1f) t = 1f;
            if (yoyo && (loopIndex & 1) == 1) t = 1f - t;
            if (apply != null) apply(EaseMath.Evaluate(ease, t));
            complete = reachedEnd;
            if (!callbacks) return;
            for (int i = 0; i < stepsDone && !killed; i++)
            {
                if (stepCompleted != null) stepCompleted();
            }
            if (reachedEnd && !killed && completed != null) completed();
        }
    }
}
