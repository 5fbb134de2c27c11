// Stand-in for iTween (Pixelplacement, global namespace): iTween.ValueTo and iTween.Hash. As in iTween, each tween is
// an iTween component added to the tweened GameObject, running in its own Update. Not iTween's code.
using System.Collections;
using TweenStandIns;
using UnityEngine;

/// <summary>
/// ValueTo adds an iTween component to the GameObject; from its first Update (after "delay" seconds) it calls
/// "onstart", then every frame sends the value between "from" and "to" (floats) to "onupdate", and at the end
/// sends "to" to "onupdate", calls "oncomplete" and removes itself. Callbacks are method names sent with
/// SendMessage to the GameObject, or to "onstarttarget"/"onupdatetarget"/"oncompletetarget", with
/// "onstartparams"/"oncompleteparams". Other keys: "time" (seconds, 1 by default), "easetype" (name, easeOutExpo
/// by default), "looptype" (none, loop, pingPong), "ignoretimescale". Like the component, it runs only while its
/// GameObject is active and goes with it when destroyed.
/// </summary>
public class iTween : MonoBehaviour
{
    Hashtable args;
    TweenCore core;
    bool ignoreTimeScale;

    /// <summary>A Hashtable from name/value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2) table.Add(args[i], args[i + 1]);
        return table;
    }

    /// <summary>Tweens a float from "from" to "to", giving each step to the "onupdate" method.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Hashtable clean = new Hashtable();
        foreach (DictionaryEntry e in args) clean[e.Key.ToString().ToLowerInvariant()] = e.Value;
        if (!clean.Contains("onupdate") || !clean.Contains("from") || !clean.Contains("to"))
        {
            Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.");
            return;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.Setup(clean);
    }

    void Setup(Hashtable clean)
    {
        args = clean;
        float from = System.Convert.ToSingle(args["from"]);
        float to = System.Convert.ToSingle(args["to"]);
        core = new TweenCore();
        core.duration = args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        core.delay = args.Contains("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
        core.ease = EaseMath.Parse(args.Contains("easetype") ? args["easetype"].ToString() : "easeOutExpo");
        string loop = args.Contains("looptype") ? args["looptype"].ToString().ToLowerInvariant() : "none";
        if (loop == "loop" || loop == "pingpong") core.loops = -1;
        core.yoyo = loop == "pingpong";
        ignoreTimeScale = args["ignoretimescale"] is bool && (bool)args["ignoretimescale"];
        core.startup = () => CallBack("onstart", args["onstartparams"]);
        core.apply = f => CallBack("onupdate", TweenValues.L(from, to, f));
        core.completed = () =>
        {
            CallBack("oncomplete", args["oncompleteparams"]);
            Destroy(this);
        };
    }

    void Update()
    {
        if (core == null) return;
        core.Advance(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
    }

    void CallBack(string kind, object param)
    {
        object method = args[kind];
        if (method == null) return;
        GameObject receiver = args[kind + "target"] as GameObject;
        if (receiver == null) receiver = gameObject;
        receiver.SendMessage(method.ToString(), param, SendMessageOptions.DontRequireReceiver);
    }
}
