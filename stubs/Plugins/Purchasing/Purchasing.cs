// Stands in for Unity IAP (UnityEngine.Purchasing): Initialize lists the configured products, all available; a purchase
// fails with PaymentDeclined (unpaid) unless a test has called StandardPurchasingModule.SetPaidForTests(true), in
// which case ProcessPurchase gets a Google Play style receipt. Callbacks run on the main loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }

        internal ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // Every product gets the same fixed price and currency here, whereas Unity IAP takes
            // the metadata from the store.
            metadata = new ProductMetadata { localizedPriceString = "$0.99", localizedTitle = definition.id, localizedDescription = definition.id, isoCurrencyCode = "USD", localizedPrice = 0.99m };
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; private set; }

        internal ProductCollection(Product[] products) { all = products; }

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) ids[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class StandardPurchasingModule
    {
        internal static bool Paid;

        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }

        /// <summary>Tests only: makes the store answer purchases as paid (true) or declined (false, the default).</summary>
        public static void SetPaidForTests(bool paid) { Paid = paid; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        /// <summary>
        /// The type is ignored here, so a non-consumable can be bought again, whereas Unity IAP
        /// keeps its receipt and does not sell it twice.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition(id, id));
            return this;
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string specific = storeIDs.Where(p => p.Key == GooglePlay.Name).Select(p => p.Value).FirstOrDefault() ?? id;
            Products.Add(new ProductDefinition(id, specific));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.Products.Select(d => new Product(d)).ToArray());
            Engine.Post(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; private set; }

            public Store(IStoreListener listener, Product[] all)
            {
                this.listener = listener;
                products = new ProductCollection(all);
            }

            public T GetExtension<T>() where T : IStoreExtension { return default(T); }

            public void InitiatePurchase(Product product)
            {
                // No check for a purchase already under way here, whereas Unity IAP fails the
                // second one with ExistingPurchasePending.
                Engine.Post(() =>
                {
                    if (!StandardPurchasingModule.Paid)
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    string transaction = "GPA.test-" + Guid.NewGuid().ToString("N").Substring(0, 16);
                    string json = JsonText.Serialize(new Dictionary<string, object>
                    {
                        { "orderId", transaction },
                        { "productId", product.definition.storeSpecificId },
                        { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                        { "purchaseState", 0 },
                        { "purchaseToken", "token-" + transaction }
                    });
                    string payload = JsonText.Serialize(new Dictionary<string, object> { { "json", json }, { "signature", "" } });
                    product.transactionID = transaction;
                    product.receipt = JsonText.Serialize(new Dictionary<string, object>
                    {
                        { "Store", GooglePlay.Name }, { "TransactionID", transaction }, { "Payload", payload }
                    });
                    // The returned result is ignored here, whereas Unity IAP keeps a Pending
                    // purchase and delivers it again until it is confirmed.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }
        }
    }

    public static class MiniJson
    {
        public static object JsonDecode(string json) { return JsonText.Parse(json); }
    }
}
