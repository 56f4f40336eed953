// Stand-in for the outside in-app purchase store service (namespace UnityEngine.Purchasing) that
// IAPManager calls. A plain stand-in written for this project from its callers: Initialize answers
// at once with one available product per AddProduct, priced from StoreCatalogue.txt (shipped beside
// the assembly: lines "product_id<TAB>price text"; a product it does not list has an empty price).
// A purchase answers unpaid (OnPurchaseFailed, PaymentDeclined) unless a test's own call to
// StandInStore.PayNextPurchase() set it to pay the next one, which then goes to ProcessPurchase.
// Restoring transactions (Apple) answers true and restores nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The real enum also has Subscription; this one has only these two types.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { NoProductsAvailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : class;
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public sealed class ProductDefinition
    {
        public readonly string id;
        public readonly string storeSpecificId;
        public readonly ProductType type;

        internal ProductDefinition(string productId, ProductType productType)
        {
            id = productId;
            storeSpecificId = productId;
            type = productType;
        }
    }

    public sealed class ProductMetadata
    {
        public readonly string localizedPriceString;

        internal ProductMetadata(string price) { localizedPriceString = price; }
    }

    public sealed class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata;
        public bool availableToPurchase { get; }

        internal Product(ProductDefinition def, string price)
        {
            definition = def;
            metadata = new ProductMetadata(price);
            // Every product is reported available here, whereas the real store sets this from what
            // it returns for that product.
            availableToPurchase = true;
        }
    }

    public sealed class ProductCollection
    {
        readonly Dictionary<string, Product> m_byId = new Dictionary<string, Product>();

        internal void Add(Product product) { m_byId[product.definition.id] = product; }

        public Product WithID(string id)
        {
            return m_byId.TryGetValue(id, out Product product) ? product : null;
        }
    }

    public sealed class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        public PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public sealed class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

        StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() { return s_instance; }
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            if (module == null)
                throw new ArgumentNullException(nameof(module));
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_products.RemoveAll(p => p.id == id);
            m_products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public const string CatalogueFileName = "StoreCatalogue.txt";

        /// <summary>
        /// Unlike the real service, which initializes asynchronously and calls the listener later,
        /// this stub calls OnInitialized or OnInitializeFailed before Initialize returns.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.m_products.Count == 0)
            {
                Console.WriteLine("[store] initialize failed: no products");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            Dictionary<string, string> prices = ReadCatalogue();
            var store = new StandInStore.Controller(listener);
            foreach (ProductDefinition def in builder.m_products)
            {
                prices.TryGetValue(def.id, out string price);
                store.products.Add(new Product(def, price ?? ""));
            }
            Console.WriteLine("[store] initialized with " + builder.m_products.Count + " products");
            listener.OnInitialized(store, store);
        }

        static Dictionary<string, string> ReadCatalogue()
        {
            string path = Path.Combine(AppContext.BaseDirectory, CatalogueFileName);
            var prices = new Dictionary<string, string>();
            // A missing catalogue file makes File.ReadAllLines throw, so Initialize then ends in
            // an exception rather than in a listener call.
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; ++i)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.Trim().Length == 0)
                    continue;
                int tab = line.IndexOf('\t');
                if (tab <= 0)
                    throw new FormatException(path + " line " + (i + 1) + ": expected product_id<TAB>price text");
                prices[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
            return prices;
        }
    }

    /// <summary>The stand-in store's test hooks and its controller.</summary>
    public static class StandInStore
    {
        static bool s_bPayNext;

        /// <summary>Tests only: the next purchase is paid (one purchase), then back to unpaid.</summary>
        public static void PayNextPurchase() { s_bPayNext = true; }

        public static void Reset() { s_bPayNext = false; }

        internal sealed class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener m_listener;

            public ProductCollection products { get; } = new ProductCollection();

            internal Controller(IStoreListener listener) { m_listener = listener; }

            public void InitiatePurchase(Product product)
            {
                if (s_bPayNext)
                {
                    s_bPayNext = false;
                    Console.WriteLine("[store] purchase paid: " + product.definition.id);
                    // The value ProcessPurchase returns is ignored here; this stub's
                    // PurchaseProcessingResult has only Complete, while the real one also has
                    // Pending.
                    m_listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    Console.WriteLine("[store] purchase unpaid: " + product.definition.id);
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }

            public T GetExtension<T>() where T : class
            {
                return this as T ?? throw new NotSupportedException("[store] no extension " + typeof(T).Name);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Console.WriteLine("[store] restore transactions: nothing to restore");
                callback(true);
            }
        }
    }
}
