// Stand-in for Unity IAP's set-up (ConfigurationBuilder, StandardPurchasingModule, UnityPurchasing) and its store:
// it lists the products it was given and answers every purchase as not paid. Only a test, through
// StandInStore.ApproveNextPurchaseForTest, can make the next purchase come back paid.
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
        static readonly StandardPurchasingModule instance = new();

        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new StandInStore(listener, builder.products.Select(d => new Product(d)).ToArray());
            listener.OnInitialized(store, store);
        }
    }

    public sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static string approvedReceipt;

        readonly IStoreListener listener;
        public ProductCollection products { get; }

        internal StandInStore(IStoreListener listener, Product[] products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        // For tests only: the next InitiatePurchase is answered as paid, with this receipt.
        public static void ApproveNextPurchaseForTest(string receipt) => approvedReceipt = receipt;

        public void InitiatePurchase(Product product, string payload)
        {
            string receipt = approvedReceipt;
            approvedReceipt = null;
            if (receipt == null)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                return;
            }
            product.receipt = receipt;
            if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                product.receipt = null;
        }

        // A confirmed consumable leaves the store's pending list.
        public void ConfirmPendingPurchase(Product product) => product.receipt = null;

        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

        // No purchase is ever deferred by the stand-in, so the listener is never called.
        public void RegisterPurchaseDeferredListener(Action<Product> callback)
        {
        }
    }
}
