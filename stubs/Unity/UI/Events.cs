// Stand-in for UnityEngine.Events (UnityAction delegates, UnityEvent and UnityEvent<T0>):
// listeners are called in the order they were added. Persistent (inspector) listeners are not
// modelled apart: the scene builder in start/ adds them with AddListener, and Instantiate copies the
// listener list (the engine's cloner re-binds listeners whose target is in the cloned tree).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls;

        public void AddListener(UnityAction call)
        {
            if (calls == null) calls = new List<UnityAction>();
            calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            if (calls != null) calls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            if (calls != null) calls.Clear();
        }

        public void Invoke()
        {
            if (calls == null) return;
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> calls;

        public void AddListener(UnityAction<T0> call)
        {
            if (calls == null) calls = new List<UnityAction<T0>>();
            calls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            if (calls != null) calls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            if (calls != null) calls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            if (calls == null) return;
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}
