// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): events whose listeners are added from
// code. Listeners live only at run time, as Unity's runtime listeners do: a copy made by
// Instantiate starts with none.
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
        [NonSerialized] List<Delegate> m_calls;

        protected void AddCall(Delegate call) { (m_calls ?? (m_calls = new List<Delegate>())).Add(call); }

        // A copy: a listener may add listeners while the event runs.
        protected Delegate[] Calls() { return m_calls == null ? new Delegate[0] : m_calls.ToArray(); }

        public void RemoveAllListeners() { m_calls = null; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke() { foreach (UnityAction call in Calls()) call(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in Calls()) call(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> call in Calls()) call(arg0, arg1); }
    }
}
