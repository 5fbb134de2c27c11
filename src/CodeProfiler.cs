/*
 * Times labelled code sections from static Begin/End calls and shows per-label statistics on
 * screen and in the log. The first Begin creates a hidden "__Profiler__" object whose component
 * registers itself as the single instance and starts a sampling coroutine. Begin pushes a
 * per-label recording onto a shared stack, and End stops the most recent one. Every 5000 ms the
 * coroutine turns the totals into a table, then resets every recording and the frame count for the
 * next window. Each Begin must be closed by End within the same frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

public class CodeProfiler : MonoBehaviour
{
    const int COL_WIDTH = 10;
    /// <summary>
    /// The doubled braces survive formatting as literal braces, which gives five left-aligned
    /// columns each 10 characters wide.
    /// </summary>
    static string headerFormat = string.Format("{{0,-{0}}}{{1,-{0}}}{{2,-{0}}}{{3,-{0}}}{{4,-{0}}}\n", COL_WIDTH);
    static string recordFormat = string.Format("{{0,-{0}}}{{1,{0}:0.000%}}{{2,{0}:0.000ms}}{{3,{0}:0.000}}{{4,{0}:0.000ms}}\n", COL_WIDTH);

    const int MS_PER_SAMPLE = 5000;
    static StringBuilder displayText;
    readonly Rect displayRect = new Rect(10, 10, 400, 300);
    static Dictionary<string, ProfilerRecording> recordings;
    static Stack<ProfilerRecording> stack;

    static bool running;
    static int frameCount = 0;
    static CodeProfiler instance;
    static Stopwatch stopwatch;

    static void CreateInstance()
    {
        if (instance)
        {
            return;
        }
       
        GameObject go = new GameObject("__Profiler__");
        // AddComponent runs OnEnable at once, and OnEnable registers the instance, so this
        // SetInstance call finds the same instance and just returns true.
        SetInstance(go.AddComponent<CodeProfiler>());
    }

    /// <summary>
    /// Returns false if another instance owns the profiler and true without a reset if this one
    /// does; otherwise it allocates fresh state and starts running.
    /// </summary>
    static bool SetInstance(CodeProfiler inst)
    {
        if (instance && instance != inst)
        {
            return false;
        }
        if (instance == inst)
        {
            return true;
        }
        recordings = new Dictionary<string, ProfilerRecording>(100);
        displayText = new StringBuilder("\n\nTaking initial readings...");
        stopwatch = new Stopwatch();
        stack = new Stack<ProfilerRecording>(100);

        running = true;
        instance = inst;
        return true;
    }

    static void ClearInstance(CodeProfiler inst)
    {
        if(instance != inst)
        {
            return;
        }
        recordings = null;
        displayText = null;
        stopwatch = null;
        instance = null;
        running = false;
    }

    void OnEnable()
    {
        if(!SetInstance(this))
        {
            // A second profiler component removes itself, so only one coroutine samples.
            DestroyImmediate(this);
            return;
        }
        StartCoroutine(UpdateCoroutine());
    }

    void OnDisable()
    {
        StopAllCoroutines();
        ClearInstance(this);
    }

    void OnGUI()
    {
        GUI.Box(displayRect, "Code Profiler");
        GUI.Label(displayRect, string.Format("\n\n{0}", displayText));
    }

    public static void Begin(string id)
    {
        if (!running)
        {
            CreateInstance();
        }

        if (string.IsNullOrEmpty(id))
        {
            UnityEngine.Debug.LogWarning("Empty profiler id!");
            // Empty and null ids all share the "<null>" recording.
            id = "<null>";
        }

        ProfilerRecording rec = null;

        if (!recordings.TryGetValue(id, out rec))
        {
            rec = new ProfilerRecording(id);
            recordings[id] = rec;
        }

        rec.Start();
        stack.Push(rec);
    }

    public static void End()
    {
        // Pops the newest Begin whatever id is passed, so nested sections must close in reverse
        // order; on an empty stack, Pop throws InvalidOperationException.
        ProfilerRecording rec = stack.Pop();
        rec.Stop();
    }

    public static void End(string id)
    {
        End();
    }

    sealed class ProfilerRecording : Stopwatch
    {
        public string name;
        public int totalMilliseconds = 0;
        public int iterations = 0;

        public ProfilerRecording(string id)
        {
            name = id;
        }

        public new void Start()
        {
            ++this.iterations;
            base.Start();
        }

        /// <summary>
        /// Adds this call's time to the total and zeroes the stopwatch, so each Begin/End pair is
        /// timed from zero; calls of 0, 2 and 5 ms add 1 + 2 + 5 = 8.
        /// </summary>
        public new void Stop()
        {
            // guarantee at least one millisecond per stop
            this.totalMilliseconds += Mathf.Max(1, (int)ElapsedMilliseconds);
            base.Reset();
        }

        public new void Reset()
        {
            this.totalMilliseconds = 0;
            this.iterations = 0;
            base.Reset();
        }
    }

    static IEnumerator UpdateCoroutine()
    {
        while (running)
        {
            if(!stopwatch.IsRunning)
            {
                stopwatch.Start();
            }

            // Counts frames until 5000 ms of real time pass; a non-empty stack at a frame boundary
            // means some Begin was left open.
            while(stopwatch.ElapsedMilliseconds < MS_PER_SAMPLE)
            {
                if(stack.Count != 0)
                {
                    UnityEngine.Debug.LogWarning(string.Format("Unmatched Begin() and End()? stack count={0}", stack.Count));
                }

                ++frameCount;
                yield return null;
            }

            stopwatch.Stop();
            int totalMS = (int)stopwatch.ElapsedMilliseconds;
            // For example, 5000 ms over 250 frames gives 20 ms per frame and 50 fps.
            double avgMS = totalMS / (double)frameCount;
            double fps = 1000 / avgMS;
            displayText.Length = 0;
            displayText.AppendFormat("Avg frame time: {0:0.#}ms, {1:0.#}fps\n", avgMS, fps);
            displayText.AppendFormat(headerFormat, "Label", "Total", "MS/frame", "Calls/fra", "MS/call");

            foreach(ProfilerRecording rec in recordings.Values)
            {
                int recordedMS = rec.totalMilliseconds;
                // With 5000 ms and 250 frames, a label with 500 ms over 50 calls shows 10% (the %
                // format multiplies by 100), 2 ms/frame, 0.2 calls/frame and 10 ms/call. A label
                // with no calls in this window divides zero by zero and shows NaN.
                double msPerFrame = recordedMS / (double)frameCount;
                double percent = recordedMS / (double)totalMS;
                double msPerCall = recordedMS / (double)rec.iterations;
                double timesPerFrame = rec.iterations / (double)frameCount;
                displayText.AppendFormat(recordFormat, rec.name, percent, msPerFrame, timesPerFrame, msPerCall);
                rec.Reset();
            }

            UnityEngine.Debug.Log(displayText.ToString());

            frameCount = 0;
            stopwatch.Reset();
        }
    }
}
