// Stand-in for ScreenFade (Pixelplacement, Bob Berkebile; the older variant this game calls): a full-screen
// colour fade. Nothing is drawn; CurrentAlpha and the events follow the frames. Not the plug-in's code.
//
// Fade(color, fromAlpha, toAlpha, duration, delay[, jumpToStartAlpha]):
// - with jumpToStartAlpha true (the default) CurrentAlpha becomes fromAlpha at once; with false it keeps its
//   value until the fade begins;
// - from the next frame on, the delay (seconds) runs; then OnFadeBegin is raised, CurrentAlpha is set to
//   fromAlpha and moves linearly to toAlpha over duration seconds, raising OnFadeUpdate(percentage 0..1)
//   every frame; at the end CurrentAlpha == toAlpha and OnFadeEnd is raised once;
// - a new Fade replaces a fade still running (the old one raises nothing more);
// - time is unscaled frame time, so a fade runs while Time.timeScale is 0.
// A hidden updater (a MonoBehaviour on a DontDestroyOnLoad GameObject, made on demand) drives it.
// EngineHost.Reset clears the fade, the events and CurrentAlpha (0).
using System;
using UnityEngine;

public static class ScreenFade
{
    public static event Action OnFadeBegin;
    public static event Action<float> OnFadeUpdate;
    public static event Action OnFadeEnd;

    static float currentAlpha;

    static bool running;
    static bool begun;
    static float fromAlpha;
    static float toAlpha;
    static float duration;
    static float delay;
    static float elapsed;
    static int startFrame;
    static ScreenFadeUpdater updater;

    static ScreenFade()
    {
        EngineHost.OnReset += Clear;
    }

    /// <summary>The overlay's alpha (0 clear .. 1 fully covered). Setting it does not stop a running fade.</summary>
    public static float CurrentAlpha
    {
        get { return currentAlpha; }
        set { currentAlpha = value; }
    }

    public static void Fade(Color color, float startAlpha, float endAlpha, float duration, float delay)
    {
        Fade(color, startAlpha, endAlpha, duration, delay, true);
    }

    public static void Fade(Color color, float startAlpha, float endAlpha, float duration, float delay, bool jumpToStartAlpha)
    {
        fromAlpha = startAlpha;
        toAlpha = endAlpha;
        ScreenFade.duration = duration;
        ScreenFade.delay = delay;
        elapsed = 0f;
        begun = false;
        running = true;
        startFrame = Time.frameCount;
        if (jumpToStartAlpha) currentAlpha = startAlpha;
        EnsureUpdater();
    }

    static void EnsureUpdater()
    {
        if (updater != null) return;
        GameObject go = new GameObject("ScreenFade (stand-in updater)");
        UnityEngine.Object.DontDestroyOnLoad(go);
        updater = go.AddComponent<ScreenFadeUpdater>();
    }

    internal static void Step()
    {
        if (!running || Time.frameCount == startFrame) return;
        elapsed += Time.unscaledDeltaTime;
        if (!begun)
        {
            if (elapsed < delay) return;
            begun = true;
            currentAlpha = fromAlpha;
            if (OnFadeBegin != null) OnFadeBegin();
            if (!running || begun == false) return;
        }
        float percentage = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
        currentAlpha = Mathf.Lerp(fromAlpha, toAlpha, percentage);
        int fadeFrame = startFrame;
        if (OnFadeUpdate != null) OnFadeUpdate(percentage);
        if (startFrame != fadeFrame || !running) return;
        if (percentage >= 1f)
        {
            running = false;
            currentAlpha = toAlpha;
            if (OnFadeEnd != null) OnFadeEnd();
        }
    }

    static void Clear()
    {
        OnFadeBegin = null;
        OnFadeUpdate = null;
        OnFadeEnd = null;
        currentAlpha = 0f;
        running = false;
        begun = false;
        updater = null;
    }
}

/// <summary>Stand-in only: the hidden per-frame driver of ScreenFade.</summary>
internal sealed class ScreenFadeUpdater : MonoBehaviour
{
    void Update()
    {
        ScreenFade.Step();
    }
}
