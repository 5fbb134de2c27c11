// Stand-in for Unity's engine (UnityEngine): the engine's inner work (not Unity API), part 3: the frame that
// EngineHost runs, coroutines, Invoke and level loads. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Engine
    {
        /// <summary>
        /// Runs one engine frame per Frame call: it advances the Time fields, sends Start to new
        /// scripts, runs capped fixed steps with FixedUpdate and fixed-pass coroutines, then
        /// Update, due Invoke calls, update-pass coroutines, LateUpdate, OnGUI, end-of-frame
        /// coroutines, timed destroys and any pending level load. Coroutines and invocations sit in
        /// shared static lists. They are marked done and swept after each pass. s_Pass lets a
        /// coroutine that yielded in an earlier pass be told apart from one that has just yielded.
        /// </summary>
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static int s_Pass;
        static string s_PendingLevel;
        static int s_PendingIndex;
        static AsyncOperation s_PendingOperation;

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public MethodInfo method;
            public float due;
            public float repeat;
            public bool done;
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return null;
            }
            if (!IsLive(owner.m_GameObject) || owner.m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Stack.Add(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Coroutines)
                if (c.m_Owner == (object)owner)
                    c.m_Done = true;
        }

        // Runs the coroutine to its next yield and notes what it waits for.
        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack[c.m_Stack.Count - 1];
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.m_Done = true;
                    return;
                }
                if (c.m_Done)
                    return;
                if (!more)
                {
                    c.m_Stack.RemoveAt(c.m_Stack.Count - 1);
                    if (c.m_Stack.Count == 0)
                        c.m_Done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    c.m_Stack.Add((IEnumerator)current);
                    continue;
                }
                Coroutine inner = current as Coroutine;
                if (inner != null && inner.m_Done)
                    continue;
                c.m_Waiting = current;
                c.m_WaitFrame = Time.s_FrameCount;
                c.m_WaitPass = s_Pass;
                WaitForSeconds seconds = current as WaitForSeconds;
                if (seconds != null)
                    c.m_WaitUntil = Time.s_Time + seconds.m_Seconds;
                return;
            }
        }

        const int FixedPass = 0, UpdatePass = 1, EndOfFramePass = 2;

        static bool Ready(Coroutine c, int pass)
        {
            object w = c.m_Waiting;
            if (w is Coroutine)
                return ((Coroutine)w).m_Done;
            if (w is WaitForEndOfFrame)
                return pass == EndOfFramePass && c.m_WaitPass < s_Pass;
            if (w is WaitForFixedUpdate)
                return pass == FixedPass && c.m_WaitPass < s_Pass;
            if (pass != UpdatePass)
                return false;
            if (w is AsyncOperation)
                return ((AsyncOperation)w).isDone;
            if (Time.s_FrameCount <= c.m_WaitFrame)
                return false;
            return !(w is WaitForSeconds) || Time.s_Time >= c.m_WaitUntil;
        }

        static void RunCoroutines(int pass)
        {
            s_Pass++;
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (!c.m_Done && Ready(c, pass))
                    Step(c);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---------- Invoke ----------

        internal static void Invoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            MethodInfo m = FindMethod(owner.GetType(), name, false, null);
            if (m == null || m.GetParameters().Length != 0)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            Invocation inv = new Invocation();
            inv.owner = owner;
            inv.name = name;
            inv.method = m;
            inv.due = Time.s_Time + time;
            inv.repeat = repeat;
            s_Invokes.Add(inv);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (Invocation inv in s_Invokes)
                if (inv.owner == (object)owner && inv.name == name)
                    inv.done = true;
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (Invocation inv in s_Invokes)
                if (!inv.done && inv.owner == (object)owner && inv.name == name)
                    return true;
            return false;
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (inv.done || inv.owner.m_Destroyed || Time.s_Time < inv.due)
                    continue;
                if (inv.repeat < 0f)
                    inv.done = true;
                else
                    inv.due = inv.repeat > 0f ? inv.due + inv.repeat : Time.s_Time;
                Call(inv.owner, inv.method, null);
            }
            s_Invokes.RemoveAll(inv => inv.done);
        }

        // ---------- level loads ----------

        // A level load at the end of this frame, or (async) after a few frames of rising progress.
        internal static AsyncOperation RequestLevel(string name, int index, bool async = false)
        {
            s_PendingLevel = name;
            s_PendingIndex = index;
            s_PendingOperation = new AsyncOperation();
            s_PendingOperation.m_Progress = async ? 0f : 0.9f;
            return s_PendingOperation;
        }

        static bool Kept(Transform t)
        {
            if (t.m_GameObject.m_KeepOnLoad)
                return true;
            foreach (Transform child in t.m_Children)
                if (Kept(child))
                    return true;
            return false;
        }

        internal static void LoadPendingLevel()
        {
            if (s_PendingLevel == null)
                return;
            if (s_PendingOperation.m_Progress < 0.85f)
            {
                s_PendingOperation.m_Progress += 0.3f;
                return;
            }
            string name = s_PendingLevel;
            int index = s_PendingIndex;
            AsyncOperation operation = s_PendingOperation;
            s_PendingLevel = null;
            s_PendingOperation = null;
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !Kept(go.m_Transform))
                    DestroyNow(go);
            Application.s_LoadedLevelName = name;
            Application.s_LoadedLevel = index;
            EngineHost.LoadedLevels.Add(name);
            EngineHost.RaiseLevelLoading(name);
            Broadcast("OnLevelWasLoaded", index);
            operation.m_Done = true;
        }

        // ---------- the frame ----------

        static void ForEachScript(string message)
        {
            foreach (MonoBehaviour script in s_Scripts.ToArray())
                if (!script.m_Destroyed && script.m_Started && script.m_EnableSent)
                    Send(script, message);
        }

        internal static void Frame(float deltaTime)
        {
            Time.s_FrameCount++;
            Time.s_Realtime += deltaTime;
            Time.s_UnscaledDeltaTime = deltaTime;
            Time.s_DeltaTime = deltaTime * Time.s_TimeScale;
            Time.s_Time += Time.s_DeltaTime;

            foreach (MonoBehaviour script in s_Scripts.ToArray())
                if (!script.m_Destroyed && script.m_EnableSent && !script.m_Started)
                {
                    script.m_Started = true;
                    IEnumerator routine = Send(script, "Start") as IEnumerator;
                    if (routine != null)
                        StartCoroutine(script, routine);
                }

            int steps = 0;
            // At most 20 fixed steps run per frame. If the cap is hit, the fixed clock jumps to
            // the current time and the missed steps are dropped. Unity differs: it bounds catch-up
            // through Time.maximumDeltaTime.
            while (Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time && steps < 20)
            {
                steps++;
                Time.s_FixedTime += Time.s_FixedDeltaTime;
                Time.s_InFixedStep = true;
                try
                {
                    ForEachScript("FixedUpdate");
                    RunCoroutines(FixedPass);
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }
            if (steps == 20)
                Time.s_FixedTime = Time.s_Time;

            ForEachScript("Update");
            RunInvokes();
            RunCoroutines(UpdatePass);
            ForEachScript("LateUpdate");
            // OnGUI is sent once per frame here, unlike Unity, which calls it once for each GUI
            // event, with at least a Layout and a Repaint pass per frame.
            ForEachScript("OnGUI");
            GUI.s_Pressed = null;
            RunCoroutines(EndOfFramePass);

            foreach (KeyValuePair<Object, float> d in s_Destroys.ToArray())
                if (d.Value <= Time.s_Time)
                {
                    s_Destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            LoadPendingLevel();
            Input.EndFrame();
        }
    }
}
