// Stand-in for Unity IAP (UnityEngine.Purchasing, UnityEngine.Purchasing.Security and the
// CodelessIAPStoreListener): one store, which answers unpaid. UnityPurchasing.Initialize reports
// OnInitialized on a later frame with the builder's products; a purchase fails on a later frame
// and no product has a receipt. Only the tests can switch the store to paid (Store.paid); then a
// purchase is handed to ProcessPurchase and the product keeps its receipt for the next start.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
    }

    public class Product
    {
        public ProductDefinition definition;

        public bool availableToPurchase => true;

        public bool hasReceipt => Store.owned.Contains(definition.id);
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.Find(product => product.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } });
            return this;
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products);
            Engine.Later(() =>
            {
                Store.current = store;
                CodelessIAPStoreListener.initializationComplete = true;
                listener.OnInitialized(store, store);
            });
        }
    }

    public class CodelessIAPStoreListener
    {
        public static bool initializationComplete;

        public static CodelessIAPStoreListener Instance { get; } = new CodelessIAPStoreListener();

        public Product GetProduct(string productID)
        {
            return Store.current?.products.WithID(productID);
        }
    }

    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal static bool paid;
        internal static readonly HashSet<string> owned = new HashSet<string>();
        internal static Store current;
        private readonly IStoreListener listener;

        public Store(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            Engine.Later(() =>
            {
                if (!paid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                owned.Add(product.definition.id);
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            });
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Engine.Later(() => callback(false));
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }
}
