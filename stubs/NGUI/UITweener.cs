// Stand-in for NGUI (Tasharen Entertainment): UITweener, the base of TweenScale, TweenPosition, TweenRotation
// and TweenColor, with its Method and Style enums. Not NGUI's code.
//
// How it runs (frame by frame, in its own Update):
// - An enabled tweener starts on its first Update after being added, enabled or Reset(); it waits `delay`
//   seconds, then moves its factor from 0 to 1 over `duration` seconds (or back from 1 to 0 after Play(false))
//   and writes Lerp(from, to, curve(factor)) to its target every frame.
// - Style.Once: at the end the final value is written and the tweener disables itself (enabled == false).
//   Style.Loop starts over from the other end; Style.PingPong turns around at each end. Both run until disabled.
// - Time: unscaled frame time when ignoreTimeScale is true (the default, so menus tween while timeScale is 0),
//   else Time.deltaTime.
// - Several tweeners on one object are separate components: GetComponents<T>() returns them in the order they
//   were added, and each runs only while it is enabled.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    /// <summary>Curve applied to the factor.</summary>
    public Method method = Method.Linear;
    /// <summary>What happens at the end.</summary>
    public Style style = Style.Once;
    /// <summary>Seconds to wait after starting before moving.</summary>
    public float delay = 0f;
    /// <summary>Seconds from one end to the other.</summary>
    public float duration = 1f;
    /// <summary>Count unscaled time (true by default).</summary>
    public bool ignoreTimeScale = true;

    // Runtime state: not copied by Instantiate (a copy starts from the beginning).
    [System.NonSerialized] bool mStarted;
    [System.NonSerialized] float mStartTime;
    [System.NonSerialized] float mFactor;
    [System.NonSerialized] float mDirection = 1f;

    /// <summary>Position along the tween, 0 (from) .. 1 (to), before the curve.</summary>
    public float tweenFactor { get { return mFactor; } }

    /// <summary>Direction: forward (true) or back (false).</summary>
    public bool isForward { get { return mDirection > 0f; } }

    /// <summary>
    /// Starts over: the factor goes back to the start end (0 forward, 1 after Play(false)), that value is
    /// written to the target now, and the delay counts again from the next Update.
    /// </summary>
    public void Reset()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// <summary>Plays forward (true) or back (false) from the current factor and enables the tweener.</summary>
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    protected void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float now = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;

        if (!mStarted)
        {
            mStarted = true;
            mStartTime = now + delay;
        }
        if (now < mStartTime) return;

        float step = duration > 0f ? delta / duration : 1000f;
        mFactor += step * mDirection;

        if (style == Style.Loop)
        {
            if (duration <= 0f) mFactor = mDirection > 0f ? 1f : 0f;
            else if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
            else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = Mathf.Max(0f, 1f - (mFactor - 1f));
                mDirection = -mDirection;
            }
            else if (mFactor < 0f)
            {
                mFactor = Mathf.Min(1f, -mFactor);
                mDirection = -mDirection;
            }
        }

        if (style == Style.Once && (duration <= 0f || mFactor >= 1f || mFactor <= 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    /// <summary>Writes the value for the given factor (0..1) through the tweener's curve.</summary>
    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(Curve(method, Mathf.Clamp01(factor)), isFinished);
    }

    /// <summary>Writes Lerp(from, to, value) to the target.</summary>
    protected abstract void OnUpdate(float value, bool isFinished);

    static float Curve(Method method, float f)
    {
        switch (method)
        {
            case Method.EaseIn: return 1f - Mathf.Cos(f * Mathf.PI * 0.5f);
            case Method.EaseOut: return Mathf.Sin(f * Mathf.PI * 0.5f);
            case Method.EaseInOut: return 0.5f - 0.5f * Mathf.Cos(f * Mathf.PI);
            case Method.BounceIn: return 1f - BounceOut(1f - f);
            case Method.BounceOut: return BounceOut(f);
            default: return f;
        }
    }

    static float BounceOut(float f)
    {
        if (f < 1f / 2.75f) return 7.5625f * f * f;
        if (f < 2f / 2.75f) { f -= 1.5f / 2.75f; return 7.5625f * f * f + 0.75f; }
        if (f < 2.5f / 2.75f) { f -= 2.25f / 2.75f; return 7.5625f * f * f + 0.9375f; }
        f -= 2.625f / 2.75f;
        return 7.5625f * f * f + 0.984375f;
    }
}
