// Stand-in for Unity's uGUI events (UnityEngine.Events): UnityAction and UnityEvent with their listeners.
// Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal UnityEventBase() { }

        public abstract void RemoveAllListeners();

        // Stand-in only: how many listeners were added from code (Unity counts only the inspector's).
        public abstract int ListenerCount { get; }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public UnityEvent() { }

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public override void RemoveAllListeners() { listeners.Clear(); }

        public override int ListenerCount { get { return listeners.Count; } }

        // Calls the listeners in the order they were added; a listener added meanwhile waits for the next call.
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                if (call != null) call();
            }
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public override void RemoveAllListeners() { listeners.Clear(); }

        public override int ListenerCount { get { return listeners.Count; } }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                if (call != null) call(arg0);
            }
        }
    }
}
