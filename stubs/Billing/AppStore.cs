// Stand-in for the app store's in-app billing service (Google Play billing / App Store purchases, reached by the
// game's own StoreService): product prices, purchases and restores. A plain stand-in, not any store's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
    /// <summary>
    /// The app store. It reports a price for every product asked, answers every purchase unpaid (cancelled) and
    /// restores nothing. Only a test's own call (<see cref="PayForTests"/>, <see cref="OwnForTests"/>) makes it pay
    /// or give purchases back; <see cref="EngineHost.Reset"/> puts it back to unpaid.
    /// Answers come at once, inside the call.
    /// </summary>
    public static class AppStore
    {
        /// <summary>The price reported for every product.</summary>
        public const string DefaultPrice = "$0.99";

        static bool pays;
        static readonly List<string> owned = new List<string>();

        static AppStore()
        {
            EngineHost.OnReset += ResetForTests;
        }

        /// <summary>Localised price strings, as the store shows them, for the product ids asked.</summary>
        public static Dictionary<string, string> GetPrices(IEnumerable<string> productIds)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (productIds == null)
                return result;
            foreach (string id in productIds)
            {
                if (string.IsNullOrEmpty(id) || result.ContainsKey(id))
                    continue;
                result[id] = DefaultPrice;
            }
            return result;
        }

        /// <summary>Asks the store to sell a product; onFinished gets (productId, paid). Unpaid unless a test made the store pay.</summary>
        public static void Purchase(string productId, Action<string, bool> onFinished)
        {
            bool paid = pays && !string.IsNullOrEmpty(productId);
            if (paid && !owned.Contains(productId))
                owned.Add(productId);
            if (onFinished != null)
                onFinished(productId, paid);
        }

        /// <summary>Asks for the purchases this account made before; onFinished gets their ids (none unless a test said so).</summary>
        public static void RestoreTransactions(Action<List<string>> onFinished)
        {
            List<string> restored = new List<string>(owned);
            if (onFinished != null)
                onFinished(restored);
        }

        // ---- stand-in only: for tests ----

        /// <summary>Test-only: from now on purchases are paid (true) or cancelled (false, the default).</summary>
        public static void PayForTests(bool pay)
        {
            pays = pay;
        }

        /// <summary>Test-only: products this account already owns, given back by a restore.</summary>
        public static void OwnForTests(params string[] productIds)
        {
            if (productIds == null)
                return;
            foreach (string id in productIds)
                if (!string.IsNullOrEmpty(id) && !owned.Contains(id))
                    owned.Add(id);
        }

        /// <summary>Back to the plain store: unpaid, nothing owned.</summary>
        public static void ResetForTests()
        {
            pays = false;
            owned.Clear();
        }
    }
}
