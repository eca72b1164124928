// Stand-in for Unity IAP's store (UnityPurchasing, ConfigurationBuilder, StandardPurchasingModule): it initialises with the configured products on a later frame; every purchase answers unpaid (PaymentDeclined).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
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
            Store store = new Store(listener, builder.Products.Select(d => new Product(d)).ToList());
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
        readonly List<Product> products;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            EngineHooks.Reset += () => Current = null;
        }

        internal Store(IStoreListener listener, List<Product> list)
        {
            Listener = listener;
            products = list;
        }

        internal Product Find(string productId)
        {
            return products.Find(p => p.definition.id == productId);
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
                foreach (Product owned in products.Where(p => p.hasReceipt && p.definition.type != ProductType.Consumable))
                {
                    Listener.ProcessPurchase(new PurchaseEventArgs(owned));
                }
                callback?.Invoke(true);
            });
        }
    }
}
