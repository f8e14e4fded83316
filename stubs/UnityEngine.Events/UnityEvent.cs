// Stand-in for the engine's UnityEngine.Events: UnityEvent and UnityAction, whose listeners really run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal abstract int Count { get; }

        // The calls a scene or prefab wires (persistent listeners): kept through Instantiate, their targets remapped.
        readonly List<Object> persistentTargets = new List<Object>();
        readonly List<string> persistentMethods = new List<string>();

        internal void AddPersistentListener(Object target, string method)
        {
            for (int i = 0; i < persistentTargets.Count; i++) if (persistentTargets[i] == target && persistentMethods[i] == method) return;
            persistentTargets.Add(target);
            persistentMethods.Add(method);
        }

        protected void InvokePersistent(object arg)
        {
            for (int i = 0; i < persistentTargets.Count; i++)
            {
                if (persistentTargets[i] is MonoBehaviour mb && mb) Engine.CallByName(mb, persistentMethods[i], arg);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        internal override int Count { get { return listeners.Count; } }

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        internal override int Count { get { return listeners.Count; } }

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}
