// Stand-in for UnityEngine.Events: listeners run in the order added, and, as in the engine, a
// listener whose target object has been destroyed is passed over.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal static bool Alive(Delegate call)
        {
            Object target = call.Target as Object;
            return target == null || !target.destroyed;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            calls.RemoveAll(found => found == call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) {
                if (Alive(call)) {
                    call();
                }
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) {
                if (Alive(call)) {
                    call(arg0);
                }
            }
        }
    }
}
