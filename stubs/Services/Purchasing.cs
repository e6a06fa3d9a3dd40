// Stand-in for Unity IAP (UnityEngine.Purchasing, UnityEngine.Purchasing.Security) and its app store.
// The store answers unpaid: by default there is none (OnInitializeFailed(PurchasingUnavailable));
// only a test's own StandInStore.Open(pays) opens one, until FrameRunner.Reset. Writes `[store] ...`.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// Both module arguments are ignored here and the builder only records product ids, whereas
        /// in Unity IAP the module decides which store is used; here StandInStore.Open decides.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        /// <summary>
        /// The product type is dropped and ProductDefinition has no type property, unlike Unity
        /// IAP.
        /// </summary>
        public ProductDefinition(string id, ProductType type) { this.id = id; }
        public string id { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString; localizedTitle = title; localizedDescription = description;
            isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice;
        }
        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) => StandInStore.Initialize(listener, builder);
    }

    // The test switch: StandInStore.Open(pays) opens the stand-in app store (closed again by FrameRunner.Reset).
    public static class StandInStore
    {
        internal const string Name = "StandInStore";
        private static bool open, pays;
        private static int transactions;
        private static readonly List<(IStoreListener, ConfigurationBuilder)> waiting = new List<(IStoreListener, ConfigurationBuilder)>();

        static StandInStore()
        {
            FrameRunner.Resetting += () => { open = pays = false; transactions = 0; waiting.Clear(); };
        }

        // Opens the store; listeners that were told it is unavailable since the last Reset are initialized now.
        public static void Open(bool pays)
        {
            open = true;
            StandInStore.pays = pays;
            var ready = waiting.ToList();
            waiting.Clear();
            foreach (var (listener, builder) in ready) Initialize(listener, builder);
        }

        internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (!open)
            {
                waiting.Add((listener, builder));
                FrameRunner.Write("[store] initialize: no store");
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }
            FrameRunner.Write("[store] initialize: " + string.Join(", ", builder.products.Select(p => p.id)));
            var controller = new Controller(listener, builder.products.Select(d => new Product(d, Metadata(d.id))).ToArray());
            listener.OnInitialized(controller, controller);
        }

        /// <summary>
        /// Every product gets the same fixed metadata, $0.99 in USD with the id as title and
        /// description, where Unity IAP takes these from the store.
        /// </summary>
        private static ProductMetadata Metadata(string id) => new ProductMetadata("$0.99", id, id, "USD", 0.99m);

        private class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;

            public Controller(IStoreListener listener, Product[] products) { this.listener = listener; this.products = new ProductCollection(products); }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                if (product == null)
                {
                    FrameRunner.Write("[store] purchase " + productId + ": unknown product");
                    listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable), Metadata(productId)), PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!open)
                {
                    FrameRunner.Write("[store] purchase " + productId + ": no store");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                    return;
                }
                if (!pays)
                {
                    FrameRunner.Write("[store] purchase " + productId + ": declined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = "standin-" + (++transactions);
                product.receipt = new JObject
                {
                    ["Store"] = Name, ["TransactionID"] = product.transactionID,
                    ["ProductId"] = productId, ["BundleId"] = Application.identifier,
                }.ToString(Newtonsoft.Json.Formatting.None);
                FrameRunner.Write("[store] purchase " + productId + ": paid");
                // The result of ProcessPurchase is ignored, so Pending has no effect here, unlike
                // Unity IAP, which keeps a pending purchase until ConfirmPendingPurchase.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default(T);

            public void RestoreTransactions(Action<bool> callback)
            {
                FrameRunner.Write("[store] restore transactions: none");
                // The callback always gets false and nothing reaches ProcessPurchase, whereas an
                // Apple restore in Unity IAP replays earlier purchases through ProcessPurchase.
                callback?.Invoke(false);
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt { }

    // The app's obfuscated store keys: empty here; no key is made and nothing is decoded.
    public static class GooglePlayTangle
    {
        public static byte[] Data() => new byte[0];
    }

    public static class AppleTangle
    {
        public static byte[] Data() => new byte[0];
    }

    // Accepts only receipts of the stand-in store for this app; throws IAPSecurityException for anything else.
    public class CrossPlatformValidator
    {
        private readonly string appBundleId;

        /// <summary>
        /// The Google key and the Apple certificate are ignored; unlike Unity's validator, which
        /// checks store signatures, this one only compares the receipt's Store and BundleId.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { this.appBundleId = appBundleId; }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            JObject r;
            try { r = JObject.Parse(unityIAPReceipt); }
            catch (Exception) { throw new IAPSecurityException("Invalid receipt"); }
            string Text(string key) => (r[key] as JValue)?.Value as string;
            if (Text("Store") != StandInStore.Name) throw new IAPSecurityException("Not a receipt of this store");
            if (Text("BundleId") != appBundleId) throw new IAPSecurityException("Receipt of another app");
            // The receipt returned carries no product or transaction data, unlike the Google Play
            // and Apple receipts that Unity's validator returns.
            return new IPurchaseReceipt[] { new Receipt() };
        }

        private class Receipt : IPurchaseReceipt { }
    }
}
