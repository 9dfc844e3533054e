// Stands in for the Unity engine: UnityEngine.Events (UnityEvent and its listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> listeners = new List<Delegate>();
        // The first `persistent` listeners were added while the host built a scene: they stand for
        // the ones a scene file wires, which run first and which RemoveListener(s) leave in place.
        internal int persistent;
        public void RemoveAllListeners() { listeners.RemoveRange(persistent, listeners.Count - persistent); }
        public int GetListenerCount() { return listeners.Count; }

        protected void Add(Delegate call)
        {
            if (Engine.building != null) listeners.Insert(persistent++, call);
            else listeners.Add(call);
        }

        protected void Remove(Delegate call)
        {
            int i = listeners.IndexOf(call, persistent);
            if (i >= 0) listeners.RemoveAt(i);
        }

        protected void InvokeAll(params object[] args)
        {
            foreach (Delegate d in listeners.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { InvokeAll(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }
}
