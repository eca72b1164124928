// Stand-in for Unity IAP's store (UnityPurchasing, ConfigurationBuilder, StandardPurchasingModule): it initialises with the configured products on a later frame, each priced from data/StorePrices.json (product id -> price text); every purchase answers unpaid (PaymentDeclined).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            // Each call creates a new module in this stub, whereas Unity IAP's Instance returns
            // one shared module.
            return new StandardPurchasingModule();
        }

        // Tests only: the store answers that the product was paid for, and the listener processes the purchase.
        public static void SimulateSuccessfulPurchase(string productId)
        {
            Store store = Store.Current ?? throw new InvalidOperationException("Unity IAP is not initialised");
            Product product = store.Find(productId) ?? throw new ArgumentException("Unknown product " + productId);
            product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"Payload\":\"\"}";
            store.Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules are ignored in this stub, whereas Unity IAP takes the store setup from
            // them.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            string text = SceneStandIn.ReadData("StorePrices");
            Dictionary<string, string> prices = text != null ? JsonSerializer.Deserialize<Dictionary<string, string>>(text) : new Dictionary<string, string>();
            Store store = new Store(listener, builder.Products.Select(d => new Product(d, prices.GetValueOrDefault(d.id, ""))).ToList());
            ServiceLoop.Later(() =>
            {
                if (builder.Products.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                Store.Current = store;
                listener.OnInitialized(store, store);
            });
        }
    }

    internal sealed class Store : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions
    {
        internal static Store Current;
        internal readonly IStoreListener Listener;
        public ProductCollection products { get; }
        readonly List<Product> list;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            EngineHooks.Reset += () => Current = null;
        }

        internal Store(IStoreListener listener, List<Product> list)
        {
            Listener = listener;
            this.list = list;
            products = new ProductCollection(list);
        }

        internal Product Find(string productId)
        {
            return products.WithID(productId);
        }

        public void InitiatePurchase(string productId)
        {
            Product product = Find(productId);
            PurchaseFailureReason reason = product != null ? PurchaseFailureReason.PaymentDeclined : PurchaseFailureReason.ProductUnavailable;
            product ??= new Product(new ProductDefinition(productId, ProductType.Consumable));
            ServiceLoop.Later(() => Listener.OnPurchaseFailed(product, reason));
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        // Only what a test marked as paid can be owned, so only that is restored.
        public void RestoreTransactions(Action<bool> callback)
        {
            ServiceLoop.Later(() =>
            {
                foreach (Product owned in list.Where(p => p.hasReceipt && p.definition.type != ProductType.Consumable))
                {
                    Listener.ProcessPurchase(new PurchaseEventArgs(owned));
                }
                callback?.Invoke(true);
            });
        }
    }
}
