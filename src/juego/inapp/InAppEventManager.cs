using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace juego.inapp {
    /// <summary>
    /// Purchase outcomes that InAppManager hands to whoever listens.
    /// </summary>
    public static class InAppEventManager {
        public static Action<Product> PurchaseSuccess;
        public static Action<Product> PurchaseFailed;
        public static Action<Dictionary<string, Product>> OnPurchasedListing;
    }
}
