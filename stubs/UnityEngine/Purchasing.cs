// Stand-in for Unity Purchasing (in-app billing). There is no store: initialising hands the
// listener a controller with the products the builder was given, and every purchase is answered
// at once, unpaid (OnPurchaseFailed). Only a test's own call (ApprovePurchases) makes it approve.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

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
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
        public ProductType type;
    }
    public class ProductMetadata
    {
        internal string id;
        public string localizedPriceString => UnityPurchasing.prices.TryGetValue(id, out var p) ? p : "";
    }
    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase = true;
        internal Product(string id, ProductType t)
        {
            definition = new ProductDefinition { id = id, storeSpecificId = id, type = t };
            metadata = new ProductMetadata { id = id };
        }
    }
    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }
    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }
    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Records for tests: ids of every purchase asked, and of the purchases approved
        // (RestoreTransactions hands the approved ones back).
        public static readonly List<string> PurchasesAsked = new List<string>(), Approved = new List<string>();
        internal static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        static bool approve;

        // For tests only: from now on purchases are approved (true) or answered unpaid (false).
        public static void ApprovePurchases(bool on) { approve = on; }
        // For tests only: the localized price string the store gives for a product.
        public static void SetPrice(string productId, string price) { prices[productId] = price; }
        // For tests only: forgets the records, the prices and the approval.
        public static void ResetForTests()
        {
            PurchasesAsked.Clear(); Approved.Clear(); prices.Clear(); approve = false;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var s = new Store { listener = listener };
            s.products.all.AddRange(builder.products);
            if (s.products.all.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(s, s);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();
            public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;

            public void InitiatePurchase(Product product)
            {
                string id = product.definition.id;
                PurchasesAsked.Add(id);
                Engine.Print("[Purchasing] purchase " + id + (approve ? ": approved (test)" : ": unpaid"));
                if (!approve) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                Approved.Add(id);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Engine.Print("[Purchasing] restore: " + string.Join(", ", Approved));
                foreach (var id in Approved.ToArray())
                {
                    var p = products.WithID(id);
                    if (p != null) listener.ProcessPurchase(new PurchaseEventArgs(p));
                }
                callback(true);
            }
        }
    }
}
