// Part of the engine stand-in for the outside services' stand-ins (store, ads, tournaments): their answers come on a later frame, as a service's replies arrive.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>One object per service, kept across scene loads (a new run starts it afresh, with the state a subclass keeps);
    /// Later runs an answer on the next frame.</summary>
    internal abstract class ServiceReplies : MonoBehaviour
    {
        static readonly Dictionary<Type, ServiceReplies> services = new Dictionary<Type, ServiceReplies>();
        readonly Queue<Action> pending = new Queue<Action>();

        /// <summary>The service's object, made with that name when there is none in this run.</summary>
        internal static T Get<T>(string name) where T : ServiceReplies
        {
            ServiceReplies service;
            if (!services.TryGetValue(typeof(T), out service) || !service)
            {
                var go = new GameObject(name);
                DontDestroyOnLoad(go);
                services[typeof(T)] = service = go.AddComponent<T>();
            }
            return (T)service;
        }

        internal void Later(Action answer) { pending.Enqueue(answer); }

        void Update()
        {
            for (int n = pending.Count; n > 0; n--) pending.Dequeue()();
        }
    }
}
