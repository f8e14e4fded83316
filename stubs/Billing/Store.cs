// Stand-in for the app store's billing plugin: the products' prices come from its catalogue (Billing/catalogue.json beside it); no payment can be made on this machine, so every purchase comes back unpaid and there is nothing to restore; answers come on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Billing
{
    public static class Store
    {
        sealed class Replies : ServiceReplies
        {
            internal readonly HashSet<string> paid = new HashSet<string>();
        }

        /// <summary>A product as the store sells it: its price as shown to the player, that price's value and its currency code.</summary>
        public sealed class Product
        {
            public string Price;
            public double Value;
            public string Currency;
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip };
        static Replies Current { get { return ServiceReplies.Get<Replies>("Billing"); } }

        /// <summary>Outside the store (tests only): the next purchase of the product is paid.</summary>
        public static void ApprovePayment(string productId) { Current.paid.Add(productId); }

        /// <summary>Answers onPurchased(productId) when paid, else onFailed(productId, reason).</summary>
        public static void Purchase(string productId, Action<string> onPurchased, Action<string, string> onFailed)
        {
            bool paid = Current.paid.Remove(productId);
            Current.Later(() =>
            {
                if (paid) onPurchased(productId);
                else onFailed(productId, "payment declined: no payment can be made on this machine");
            });
        }

        /// <summary>Answers the details of the asked products, by id; a product the catalogue does not sell is left out.</summary>
        public static void QueryProducts(IEnumerable<string> productIds, Action<Dictionary<string, Product>> onProducts)
        {
            Current.Later(() =>
            {
                string path = Path.Combine(AppContext.BaseDirectory, "Billing", "catalogue.json");
                var catalogue = JsonSerializer.Deserialize<Dictionary<string, Product>>(File.ReadAllText(path), options);
                onProducts(productIds.Where(catalogue.ContainsKey).ToDictionary(id => id, id => catalogue[id]));
            });
        }

        /// <summary>Answers the product ids bought before that the store gives back: none here.</summary>
        public static void Restore(Action<List<string>> onRestored)
        {
            Current.Later(() => onRestored(new List<string>()));
        }
    }
}
