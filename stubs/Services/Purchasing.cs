// Stands in for Unity IAP (UnityEngine.Purchasing, .Security): a store that answers unpaid. It initializes
// on the next frame, declines every purchase on the next frame and never calls ProcessPurchase;
// no receipt validates, and the tangles hold no keys.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { }

    public class ProductDefinition
    {
        public string id { get; }
        internal ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public string receipt { get { return null; } }
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    /// <summary>
    /// purchasedProduct has no setter, so it is always null here, unlike Unity IAP, where it holds
    /// the bought product.
    /// </summary>
    public class PurchaseEventArgs { public Product purchasedProduct { get; } }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController { void InitiatePurchase(string productId); }
    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RefreshAppReceipt(Action<string> successCallback, Action errorCallback); }
    public interface IStoreConfiguration { }
    public interface IAppleConfiguration : IStoreConfiguration { bool canMakePayments { get; } }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        /// <summary>
        /// Any configuration type is served by a Store with no listener and no products, whose
        /// canMakePayments is always true.
        /// </summary>
        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)new Store(null, null); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(new ProductDefinition(id)));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products);
            EngineLoop.Post(() => listener.OnInitialized(store, store));
        }
    }

    // The store: payments may be asked for, and every one is declined.
    class Store : IStoreController, IExtensionProvider, IAppleExtensions, IAppleConfiguration
    {
        readonly IStoreListener listener;
        readonly List<Product> products;
        internal Store(IStoreListener listener, List<Product> products) { this.listener = listener; this.products = products; }
        public bool canMakePayments { get { return true; } }
        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
        /// <summary>
        /// Always reports failure on the next frame and never calls successCallback, unlike Unity
        /// IAP, where a refreshed receipt reaches successCallback.
        /// </summary>
        public void RefreshAppReceipt(Action<string> successCallback, Action errorCallback) { EngineLoop.Post(errorCallback); }
        public void InitiatePurchase(string productId)
        {
            var product = products.Find(p => p.definition.id == productId);
            EngineLoop.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception { }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class CrossPlatformValidator
    {
        /// <summary>
        /// The keys and bundle id are ignored, unlike Unity IAP, which keeps them to check receipts
        /// in Validate.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
        // No store key exists here, so no receipt is ever valid.
        public IPurchaseReceipt[] Validate(string unityIAPReceipt) { throw new IAPSecurityException(); }
    }

    public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
    public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }
}
