// Stand-in for the engine's UnityEngine.Events: UnityEvent and UnityAction, whose listeners really run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>The calls a scene or prefab wires to the event (object and method name): they run before the
        /// listeners added by code, and a copy of the object calls the copies of their objects.</summary>
        internal List<KeyValuePair<Object, string>> persistentCalls = new List<KeyValuePair<Object, string>>();

        internal abstract int Count { get; }

        protected void InvokePersistentCalls(object[] args)
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (!call.Key) continue;
                MethodInfo method = call.Key.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .First(m => m.Name == call.Value && m.GetParameters().Length <= args.Length);
                try
                {
                    method.Invoke(call.Key, method.GetParameters().Length == 0 ? null : args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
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
            InvokePersistentCalls(new object[0]);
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
            InvokePersistentCalls(new object[] { arg0 });
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}
