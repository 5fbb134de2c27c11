// Stand-in for Unity's engine (UnityEngine): Coroutine and the things a coroutine can yield
// (YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation, WWW). Not Unity's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
        internal bool m_Done;
        internal object m_Waiting;
        internal int m_WaitFrame;
        internal int m_WaitPass;
        internal float m_WaitUntil;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // Returned by Application.LoadLevelAsync: the progress rises by 0.3 at the end of each frame up to 0.9; at the
    // end of the next frame the level load takes place and the operation is done.
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        internal float m_Progress;

        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : m_Progress; } }
    }

    // No network unless EngineHost.NetworkReachable: a request is done at once and answers with an error, or with
    // no error (and no content) while the network is reachable.
    public sealed class WWW
    {
        readonly string m_Url;
        readonly bool m_Reached = EngineHost.NetworkReachable;

        public WWW(string url)
        {
            m_Url = url;
            Debug.Log("WWW " + url + (m_Reached ? ": reached" : ": no network in the stand-in engine"));
        }

        public string url { get { return m_Url; } }
        public bool isDone { get { return true; } }
        public string error { get { return m_Reached ? null : "Couldn't resolve host (no network)"; } }
    }
}
