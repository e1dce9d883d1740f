// Stands in for Unity IAP (UnityEngine.Purchasing). A plain stand-in written for this project: a
// billing stand-in that answers unpaid. Initialize hands the configured products to the listener;
// a purchase fails unless a test's own call set UnityPurchasing.StandInPays, and then it issues a
// receipt of its own and calls ProcessPurchase. A test may also make billing unavailable
// (StandInAvailable) or have a purchase answered with a forged receipt (StandInForgedReceipt).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id; this.storeSpecificId = storeSpecificId;
        }
        public string id { get; }
        public string storeSpecificId { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; availableToPurchase = true; }
        public ProductDefinition definition { get; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
    }

    public class ProductCollection
    {
        readonly List<Product> list;
        internal ProductCollection(List<Product> list) { this.list = list; }
        public Product WithID(string id) =>
            list.Find(p => p.definition.id == id) ?? list.Find(p => p.definition.storeSpecificId == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public class AppleAppStore { public const string Name = "AppleAppStore"; }
    public class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>A product's id per store: { id, store, ... }.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) byStore[s] = id; }
        internal string For(string store, string fallback) => byStore.TryGetValue(store, out string id) ? id : fallback;
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StandardPurchasingModule
    {
        /// <summary>
        /// This stub makes a new module on every call, while Unity's Instance hands back one shared
        /// module.
        /// </summary>
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
        // The store this platform buys from.
        internal string storeName => Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer ? AppleAppStore.Name : GooglePlay.Name;
    }

    public class ConfigurationBuilder
    {
        internal readonly string storeName;
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        ConfigurationBuilder(StandardPurchasingModule module) { storeName = module.storeName; }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder(module);

        /// <summary>
        /// The type argument is ignored because definitions in this stub carry no product type,
        /// unlike Unity's ProductDefinition, which keeps it in its type property.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, storeIDs == null ? id : storeIDs.For(storeName, id)));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // The stand-in's own, host-facing (not the SDK's): whether the store takes payment. False
        // (unpaid) unless a test's own call sets it; StandIn.Reset sets it back to false.
        public static bool StandInPays;
        // Host-facing too: false makes Initialize answer OnInitializeFailed (a device without billing);
        // a text set here answers a purchase with that receipt, which the store did not issue (forged).
        public static bool StandInAvailable = true;
        public static string StandInForgedReceipt;
        // Every receipt this stand-in issued, in order (cleared by StandIn.Reset).
        internal static readonly List<IssuedReceipt> issued = new List<IssuedReceipt>();

        static UnityPurchasing() { StandIn.Resetting += () => { StandInPays = false; StandInAvailable = true; StandInForgedReceipt = null; issued.Clear(); }; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (!StandInAvailable)
            {
                Debug.Log("Store stand-in (" + builder.storeName + "): purchasing unavailable");
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }
            var store = new Store(listener, builder);
            Debug.Log("Store stand-in (" + builder.storeName + "): initialized with " + builder.products.Count + " product(s)");
            // The listener is called before Initialize returns, in both the failed and the
            // initialized case, while Unity IAP initializes asynchronously and calls OnInitialized
            // or OnInitializeFailed later.
            listener.OnInitialized(store, store);
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        readonly string storeName;
        public ProductCollection products { get; }

        internal Store(IStoreListener listener, ConfigurationBuilder builder)
        {
            this.listener = listener;
            storeName = builder.storeName;
            products = new ProductCollection(builder.products.Select(d => new Product(d)).ToList());
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default(T);

        public void InitiatePurchase(Product product)
        {
            if (product == null || !product.availableToPurchase) Fail(product, PurchaseFailureReason.ProductUnavailable);
            else if (UnityPurchasing.StandInForgedReceipt != null)
            {
                Debug.Log("Store stand-in: " + product.definition.storeSpecificId + " answered with a receipt it did not issue");
                Deliver(product, UnityPurchasing.StandInForgedReceipt);
            }
            else if (!UnityPurchasing.StandInPays) Fail(product, PurchaseFailureReason.PaymentDeclined);
            else
            {
                var receipt = new IssuedReceipt(storeName, product.definition.storeSpecificId, Application.bundleIdentifier);
                UnityPurchasing.issued.Add(receipt);
                Debug.Log("Store stand-in: " + receipt.productID + " paid, receipt " + receipt.transactionID);
                // The purchase is answered within the InitiatePurchase call, while Unity IAP
                // answers a purchase later, after the store replies.
                Deliver(product, receipt.text);
            }
        }

        void Fail(Product product, PurchaseFailureReason reason)
        {
            Debug.Log("Store stand-in: purchase of " + product?.definition.storeSpecificId + " failed: " + reason);
            listener.OnPurchaseFailed(product, reason);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (IssuedReceipt r in UnityPurchasing.issued.ToArray())
            {
                Product p = products.WithID(r.productID);
                if (p != null && r.store == storeName && r.bundleId == Application.bundleIdentifier) Deliver(p, r.text);
            }
            callback?.Invoke(true);
        }

        void Deliver(Product product, string receipt)
        {
            product.receipt = receipt;
            // The result of ProcessPurchase is ignored, so Pending has no effect in this stub;
            // Unity IAP keeps a pending purchase and delivers it again until
            // ConfirmPendingPurchase is called.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
