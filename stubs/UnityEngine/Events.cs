// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction), written for
// this project. Run-time listeners only; Instantiate copies an event with listeners on the cloned
// hierarchy pointed at the clones (as Unity does for listeners set in the inspector).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [System.Serializable]
    public abstract class UnityEventBase
    {
        internal List<System.Delegate> calls = new List<System.Delegate>();
        protected void Add(System.Delegate d) { if (d != null) calls.Add(d); }
        protected void Remove(System.Delegate d) => calls.RemoveAll(c => c.Equals(d));
        protected System.Delegate[] Snapshot() => calls.ToArray();
        public void RemoveAllListeners() => calls.Clear();
        internal UnityEventBase CloneWith(System.Func<System.Delegate, System.Delegate> remap)
        {
            var copy = (UnityEventBase)System.Activator.CreateInstance(GetType(), true);
            foreach (var d in calls) copy.calls.Add(remap(d));
            return copy;
        }
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        /// <summary>Calls the listeners in the order added; those added or removed meanwhile count from the next Invoke.</summary>
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }

    [System.Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }
}
