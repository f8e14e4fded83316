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
        // The listener a scene or prefab wires (a target and its method's name), remapped when the object is copied.
        MonoBehaviour persistentTarget;
        /// <summary>
        /// Only one persistent call is kept here; Unity keeps a list of them.
        /// </summary>
        string persistentMethod;

        internal bool HasPersistentCall { get { return persistentTarget != null; } }

        internal void SetPersistentCall(MonoBehaviour target, string method)
        {
            persistentTarget = target;
            persistentMethod = method;
        }

        protected void InvokePersistentCall(object arg)
        {
            if (persistentTarget) Engine.CallByName(persistentTarget, persistentMethod, arg);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            InvokePersistentCall(null);
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistentCall(arg0);
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}
