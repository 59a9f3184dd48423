// Stand-in for Unity IAP (UnityEngine.Purchasing, UnityEngine.Purchasing.Security, the
// CodelessIAPStoreListener and the codeless IAPButton): one store, which answers unpaid.
// UnityPurchasing.Initialize reports OnInitialized on a later frame with the builder's products;
// a purchase fails on a later frame and no product has a receipt. Only the tests can switch the
// store to paid (Store.paid); then a purchase is handed to ProcessPurchase and the product keeps
// its receipt for the next start. The codeless catalog holds each IAPButton's product, as a
// consumable; pressing the button buys it from the same store, and on a later frame its
// onPurchaseComplete is called or the failure is logged.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    /// <summary>
    /// Empty here, though Unity IAP lists reasons such as purchasing being unavailable; Initialize
    /// here never reports a failure.
    /// </summary>
    public enum InitializationFailureReason
    {
    }

    /// <summary>
    /// Unity IAP has more reasons, such as a cancelled purchase; here every declined purchase gives
    /// this one.
    /// </summary>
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

        /// <summary>
        /// Always true here; Unity IAP gives false for a product the store does not offer.
        /// </summary>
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

        /// <summary>
        /// The module is ignored; in Unity IAP it picks the store.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The type is dropped, unlike in Unity IAP, where the product's definition keeps it.
        /// </summary>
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

        internal readonly ConfigurationBuilder catalog = new ConfigurationBuilder();

        public Product GetProduct(string productID)
        {
            return Store.current == null ? null : Store.current.products.WithID(productID) ?? catalog.products.WithID(productID);
        }
    }

    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public UnityEvent<Product> onPurchaseComplete = new UnityEvent<Product>();

        private void Start()
        {
            if (CodelessIAPStoreListener.Instance.catalog.products.WithID(productId) == null)
            {
                CodelessIAPStoreListener.Instance.catalog.AddProduct(productId, ProductType.Consumable);
            }
            GetComponent<Button>().onClick.AddListener(PurchaseProduct);
        }

        private void PurchaseProduct()
        {
            Product product = CodelessIAPStoreListener.Instance.GetProduct(productId);
            if (product == null)
            {
                Debug.Log("IAPButton: the store is not initialized; " + productId + " not purchased");
                return;
            }
            Store.current.Purchase(product, () => onPurchaseComplete.Invoke(product), reason => Debug.Log("IAPButton: purchase of " + productId + " failed: " + reason));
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
            Purchase(product, () => listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }), reason => listener.OnPurchaseFailed(product, reason));
        }

        internal void Purchase(Product product, Action complete, Action<PurchaseFailureReason> failed)
        {
            Engine.Later(() =>
            {
                if (!paid)
                {
                    failed(PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                owned.Add(product.definition.id);
                complete();
            });
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            // Always reports false and restores nothing, where Unity IAP reports whether the
            // restore worked and replays owned products through ProcessPurchase.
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
