// Stand-in for LeanTween 1.x (Russell Savage, global namespace, the old Hashtable API): LeanTween.move, value and
// cancel, the LeanTweenType eases, and the hidden behaviour that moves the tweens every frame. Not LeanTween's code.
using System.Collections;
using System.Collections.Generic;
using TweenStandIns;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeOutQuad,
    easeInOutSine,
}

/// <summary>
/// Tweens run on the frames of EngineHost, moved by a hidden "~LeanTween" GameObject (kept with DontDestroyOnLoad,
/// made again when it was destroyed) on Time.deltaTime, or on unscaled time with "useEstimatedTime". Options read
/// from the Hashtable: "ease" (LeanTweenType, linear when absent), "delay" (seconds), "onComplete" (a method name,
/// sent with SendMessage to "onCompleteTarget" or the tweened GameObject with "onCompleteParam", or a
/// System.Action), "useEstimatedTime". A tween whose GameObject was destroyed is dropped.
/// </summary>
public static class LeanTween
{
    class LTween
    {
        public int id;
        public GameObject gameObject;
        public TweenCore core;
        public bool unscaled;
    }

    static readonly List<LTween> tweens = new List<LTween>();
    static int lastId;
    static LeanTweenUpdater updater;

    static LeanTween()
    {
        EngineHost.OnReset += Clear;
    }

    static void Clear()
    {
        foreach (LTween t in tweens) t.core.killed = true;
        tweens.Clear();
        updater = null;
    }

    /// <summary>Moves the GameObject's transform.position to `to` in `time` seconds; returns the tween id.</summary>
    public static int move(GameObject gameObject, Vector3 to, float time)
    {
        return move(gameObject, to, time, null);
    }

    public static int move(GameObject gameObject, Vector3 to, float time, Hashtable optional)
    {
        Transform tr = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, optional,
            () => { from = tr.position; },
            f => { tr.position = TweenValues.L(from, to, f); });
    }

    /// <summary>Tweens a float from `from` to `to` and sends each step to the method named callOnUpdate on the
    /// GameObject (SendMessage); returns the tween id.</summary>
    public static int value(GameObject gameObject, string callOnUpdate, float from, float to, float time, Hashtable optional)
    {
        return Add(gameObject, time, optional, null,
            f => { gameObject.SendMessage(callOnUpdate, TweenValues.L(from, to, f), SendMessageOptions.DontRequireReceiver); });
    }

    /// <summary>Stops every tween of the GameObject, without callbacks.</summary>
    public static void cancel(GameObject gameObject)
    {
        foreach (LTween t in tweens)
        {
            if (ReferenceEquals(t.gameObject, gameObject)) t.core.killed = true;
        }
        tweens.RemoveAll(t => t.core.killed);
    }

    /// <summary>Stops the tween with this id if it belongs to the GameObject, without callbacks.</summary>
    public static void cancel(GameObject gameObject, int id)
    {
        foreach (LTween t in tweens)
        {
            if (t.id == id && ReferenceEquals(t.gameObject, gameObject)) t.core.killed = true;
        }
        tweens.RemoveAll(t => t.core.killed);
    }

    static int Add(GameObject gameObject, float time, Hashtable optional, System.Action startup, System.Action<float> apply)
    {
        LTween t = new LTween();
        t.id = ++lastId;
        t.gameObject = gameObject;
        t.core = new TweenCore();
        t.core.duration = time;
        t.core.startup = startup;
        t.core.apply = apply;
        t.core.targetGone = () => gameObject == null;
        t.core.ease = EaseMath.Parse("linear");
        if (optional != null)
        {
            if (optional["ease"] != null) t.core.ease = EaseMath.Parse(optional["ease"].ToString());
            if (optional["delay"] != null) t.core.delay = System.Convert.ToSingle(optional["delay"]);
            if (optional["useEstimatedTime"] is bool) t.unscaled = (bool)optional["useEstimatedTime"];
            object onComplete = optional["onComplete"];
            if (onComplete != null)
            {
                GameObject receiver = optional["onCompleteTarget"] as GameObject;
                object param = optional["onCompleteParam"];
                t.core.completed = () => Complete(onComplete, receiver ?? gameObject, param);
            }
        }
        tweens.Add(t);
        if (updater == null)
        {
            GameObject go = new GameObject("~LeanTween");
            Object.DontDestroyOnLoad(go);
            updater = go.AddComponent<LeanTweenUpdater>();
        }
        return t.id;
    }

    static void Complete(object onComplete, GameObject receiver, object param)
    {
        System.Action action = onComplete as System.Action;
        if (action != null)
        {
            action();
            return;
        }
        if (receiver == null) return;
        receiver.SendMessage(onComplete.ToString(), param, SendMessageOptions.DontRequireReceiver);
    }

    internal static void Step(float deltaTime, float unscaledDeltaTime)
    {
        if (tweens.Count == 0) return;
        LTween[] now = tweens.ToArray();
        try
        {
            foreach (LTween t in now) t.core.Advance(t.unscaled ? unscaledDeltaTime : deltaTime);
        }
        finally
        {
            tweens.RemoveAll(t => !t.core.IsAlive);
        }
    }
}

/// <summary>The hidden behaviour that moves the LeanTween tweens.</summary>
internal class LeanTweenUpdater : MonoBehaviour
{
    void Update()
    {
        LeanTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
    }
}
