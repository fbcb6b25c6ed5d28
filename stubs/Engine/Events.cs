// Stand-in for the Unity engine (UnityEngine.Events and UnityEngine.Assertions): UnityEvent with
// its listeners (copied by Instantiate, retargeted into the copy), UnityAction, and Assert.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal List<Delegate> m_Calls = new List<Delegate>();


        internal UnityEventBase CloneWith(Func<object, object> retarget)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.m_Calls = m_Calls.Select(d =>
            {
                object target = retarget(d.Target);
                return ReferenceEquals(target, d.Target) ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method);
            }).ToList();
            return copy;
        }

        protected void InvokeAll(params object[] args)
        {
            foreach (Delegate d in m_Calls.ToArray())
            {
                if (d.Target is Object o && !o) continue;
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        /// <summary>
        /// List.Remove drops only the first matching entry, so a listener added twice still runs
        /// once; Unity's RemoveListener removes every call with the same target and method.
        /// </summary>
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
        public void Invoke() { InvokeAll(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { m_Calls.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(arg0, arg1); }
    }
}

// The scripts import these namespaces; they call none of their members.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}

namespace UnityEngine.Assertions.Comparers
{
    public class FloatComparer { }
}
