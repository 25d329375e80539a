// Billing stand-in for Unity's in-app purchasing, written for this project: every purchase answers unpaid and a restore finds nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        UserCancelled,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedTitle;
        public string localizedDescription;
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool hasReceipt;
    }

    public class ProductCollection
    {
        public Product[] all;

        public Product WithID(string id) => Array.Find(all, p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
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
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored and each call gives a new, empty builder; in Unity the modules
        /// choose which store is used.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Answers at once with the stand-in store.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStoreController(listener, builder);
            listener.OnInitialized(store, store);
        }
    }

    // Non-Unity: the store. Unpaid unless a test sets AnswerPaid (no other code sets it).
    public class StandInStoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        public static bool AnswerPaid;

        readonly IStoreListener listener;

        public ProductCollection products { get; }

        public StandInStoreController(IStoreListener listener, ConfigurationBuilder builder)
        {
            this.listener = listener;
            // Each product's title is its id and its price text is a fixed 0.99, where Unity fills
            // metadata from the store's answer.
            products = new ProductCollection
            {
                all = builder.products.ConvertAll(d => new Product
                {
                    definition = d,
                    metadata = new ProductMetadata { localizedTitle = d.id, localizedDescription = "Unlock " + d.id, localizedPriceString = "0.99" }
                }).ToArray()
            };
        }

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            if (product == null)
            {
                Debug.Log("Store stand-in: " + productId + " unknown");
                listener.OnPurchaseFailed(new Product { definition = new ProductDefinition { id = productId }, metadata = new ProductMetadata() }, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (AnswerPaid)
            {
                Debug.Log("Store stand-in: " + productId + " paid");
                product.hasReceipt = true;
                // The result ProcessPurchase returns is not read, so nothing is ever left pending
                // as Unity allows.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                return;
            }
            Debug.Log("Store stand-in: " + productId + " unpaid");
            listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("Store stand-in: restore found nothing");
            callback(true);
        }
    }
}
