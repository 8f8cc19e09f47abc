// Plain stand-in for UnityEngine.Events, written from this game's calls. Listeners that a scene wires
// are persistent: they run first and survive RemoveAllListeners, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected List<Delegate> persistent = new List<Delegate>();
        protected List<Delegate> runtime = new List<Delegate>();

        public void RemoveAllListeners() => runtime.Clear();

        internal UnityEventBase Copy()
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.persistent = new List<Delegate>(persistent);
            copy.runtime = new List<Delegate>();
            return copy;
        }

        protected void InvokeAll(Action<Delegate> call)
        {
            foreach (var d in persistent.ToArray()) call(d);
            foreach (var d in runtime.ToArray()) call(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        /// <summary>Host side: a listener wired in the scene.</summary>
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);
        public void Invoke() => InvokeAll(d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
        /// <summary>Host side: a listener wired in the scene.</summary>
        public void AddPersistentListener(UnityAction<T0> call) => persistent.Add(call);
        public void Invoke(T0 arg0) => InvokeAll(d => ((UnityAction<T0>)d)(arg0));
    }
}
