// Stand-in for the app store's billing plugin: no payment can be made on this machine, so every purchase comes back unpaid and there is nothing to restore; answers come on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
    public static class Store
    {
        sealed class Replies : MonoBehaviour
        {
            internal readonly Queue<Action> pending = new Queue<Action>();
            internal readonly HashSet<string> paid = new HashSet<string>();

            void Update()
            {
                for (int n = pending.Count; n > 0; n--) pending.Dequeue()();
            }
        }

        static Replies replies;

        static Replies Current
        {
            get
            {
                if (!replies)
                {
                    var go = new GameObject("Billing");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    replies = go.AddComponent<Replies>();
                }
                return replies;
            }
        }

        /// <summary>Outside the store (tests only): the next purchase of the product is paid.</summary>
        public static void ApprovePayment(string productId) { Current.paid.Add(productId); }

        /// <summary>Answers onPurchased(productId) when paid, else onFailed(productId, reason).</summary>
        public static void Purchase(string productId, Action<string> onPurchased, Action<string, string> onFailed)
        {
            bool paid = Current.paid.Remove(productId);
            Current.pending.Enqueue(() =>
            {
                if (paid) onPurchased(productId);
                else onFailed(productId, "payment declined: no payment can be made on this machine");
            });
        }

        /// <summary>Answers the product ids bought before that the store gives back: none here.</summary>
        public static void Restore(Action<List<string>> onRestored)
        {
            Current.pending.Enqueue(() => onRestored(new List<string>()));
        }
    }
}
