/*
 * Provides in-app purchases through Unity IAP. OnInitialize may build a callback object from a
 * class name in the config, registers the configured products with their mapped types, and starts
 * Unity Purchasing with this object as the store listener. OnInitialized then stores the
 * controller and extensions; Purchase and GetMetadata stay inactive until that happens. Purchase
 * starts a store purchase and remembers a one-shot callback, and the store answers through
 * ProcessPurchase or OnPurchaseFailed. Both report through invokePurchasedListener.
 * ProcessPurchase checks the receipt locally and leaves the transaction pending unless the
 * callback object says it handled the product.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System.Collections.Generic;
namespace Belravio {
    public class UnityIAPModule : IAPModule, IStoreListener {
        /// <summary>
        /// Null when no class name is configured or the created object is not a UnityIAPCallback;
        /// every valid purchase is then reported Failed and left Pending.
        /// </summary>
        private UnityIAPCallback callback;
        private IAPListener Listener = new IAPListener();
        private IStoreController controller; // The Unity Purchasing system.
        private IExtensionProvider extensions; // The store-specific Purchasing subsystems.
        public UnityIAPModule() {
        }
        /// <summary>
        /// Holds only the latest Purchase call's callback. A second Purchase before the first
        /// finishes replaces it, and invokePurchasedListener clears it after one use.
        /// </summary>
        System.Action<IAPProduct, IAPResult> onPurchasedCallback;
        public void Purchase(IAPProduct product, System.Action<IAPProduct, IAPResult> callback = null) {
            // No controller exists before OnInitialized, so the caller is told Failed at once and
            // no purchase is started.
            if (controller == null) {
                if (callback != null) {
                    callback(product, IAPResult.Failed);
                }
                return;
            }
            this.onPurchasedCallback = callback;
            string productId = IAPProductIdConverter.ToProductIdString(product);
            controller.InitiatePurchase(productId);
        }
        public void Restore(System.Action<bool> callback = null) {
            // Restores through the Apple store extension and passes the restore's success flag to
            // the callback.
            var apple = extensions.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((bool res) => {
                if (callback != null) {
                    callback(res);
                }
            });
        }
        public IAPMetadata GetMetadata(IAPProduct product) {
            if (controller == null) {
                return null;
            }
            string productId = IAPProductIdConverter.ToProductIdString(product);
            var metadata = controller.products.WithID(productId).metadata;
            var metadataContainer = new IAPMetadata {
                LocalizedPrice = metadata.localizedPrice,
                LocalizedPriceString = metadata.localizedPriceString,
                LocalizedTitle = metadata.localizedTitle,
                LocalizedDescription = metadata.localizedDescription,
                CurrencyCode = metadata.isoCurrencyCode
            };
            return metadataContainer;
        }
        public IAPListener GetListener() {
            return Listener;
        }
        public void OnInitialize() {
            if (string.IsNullOrEmpty(AppConfig.Instance.UnityIAP.CallbackClassName)) {
            } else {
                // The type is resolved by name with Type.GetType and built with its parameterless
                // constructor.
                var obj = System.Activator.CreateInstance(System.Type.GetType(AppConfig.Instance.UnityIAP.CallbackClassName));
                if (obj is UnityIAPCallback) {
                    this.callback = (UnityIAPCallback)obj;
                }
            }
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // Registers each configured product under its store id. A product type missing from
            // productTypeDict throws KeyNotFoundException in toUnityIapProductType.
            foreach (var product in AppConfig.Instance.UnityIAP.Products) {
                var productType = toUnityIapProductType(product.ProductType);
                builder.AddProduct(product.ProductId, productType);
            }
            UnityPurchasing.Initialize(this, builder);
        }
        /// <summary>
        /// Maps only the consumable and non-consumable kinds.
        /// </summary>
        private static Dictionary<IAPProductType, UnityEngine.Purchasing.ProductType> productTypeDict = new Dictionary<IAPProductType, UnityEngine.Purchasing.ProductType>()
        {
            { IAPProductType.Consumable, UnityEngine.Purchasing.ProductType.Consumable },
            { IAPProductType.NonConsumable, UnityEngine.Purchasing.ProductType.NonConsumable }
        };
        public void OnPause() {
        }
        public void OnResume() {
        }
        public void OnQuit() {
        }
        /// <summary>
        /// Called by Unity IAP once setup succeeds; from here on Purchase and GetMetadata use the
        /// stored controller.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
            this.controller = controller;
            this.extensions = extensions;
            Listener.InvokeInitialized();
        }
        public void OnInitializeFailed(InitializationFailureReason error) {
            Listener.InvokeFailedToInitialize(error.ToString());
        }
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
            var product = IAPProductIdConverter.ToIAPProduct(e.purchasedProduct.definition.id);
            // A receipt that fails validation is reported Failed but marked Complete, so the store
            // does not hand it over again.
            if (!validationReceipt(e)) {
                this.invokePurchasedListener(product, IAPResult.Failed);
                return PurchaseProcessingResult.Complete;
            }

            bool processed = false;
            if (this.callback != null) {
                processed = this.callback.OnPurchasedProcess(product, e);
            }
            var result = processed ? IAPResult.Succeed : IAPResult.Failed;
            this.invokePurchasedListener(product, result);
            // Pending keeps the transaction open so Unity IAP can deliver it again later; Complete
            // finishes it.
            return processed ? PurchaseProcessingResult.Complete : PurchaseProcessingResult.Pending;
        }
        public void OnPurchaseFailed(UnityEngine.Purchasing.Product i, PurchaseFailureReason p) {
            Debug.Log("IAP Purchase failed : " + p);
            Debug.Log("Transaction ID : " + i.transactionID);

            var product = IAPProductIdConverter.ToIAPProduct(i.definition.id);

            var result = IAPResult.Failed;
            // Only a user cancel maps to Cancelled; every other failure reason is reported as
            // Failed.
            if (p == PurchaseFailureReason.UserCancelled) {
                result = IAPResult.Cancelled;
            }

            this.invokePurchasedListener(product, result);
        }

        /// <summary>
        /// The one-shot callback fires at most once per Purchase call. The shared Listener hears
        /// every result, including purchases that arrive without a waiting Purchase call.
        /// </summary>
        private void invokePurchasedListener(IAPProduct product, IAPResult result) {
            if (this.onPurchasedCallback != null) {
                this.onPurchasedCallback(product, result);
                this.onPurchasedCallback = null;
            }
            this.Listener.InvokePurchased(product, result);
        }

        private bool validationReceipt(PurchaseEventArgs e) {
            // Built from the tangle data for Google Play and Apple and from the app's identifier.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
            try {
                // Validate throws IAPSecurityException for a receipt that fails its checks, which
                // yields false. Any receipt that passes gives true, and other exception types
                // propagate.
                var receipts = validator.Validate(e.purchasedProduct.receipt);
                foreach (var receipt in receipts) {
                }
                return true;
            } catch (IAPSecurityException) {
            }
            return false;
        }
        private static UnityEngine.Purchasing.ProductType toUnityIapProductType(IAPProductType productType) {
            return productTypeDict[productType];
        }

        /// <summary>
        /// Runs a second initialization with no products and a listener whose ProcessPurchase marks
        /// any purchase handed to it Complete.
        /// </summary>
        public void Debug_ConsumeAllProducts() {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            UnityPurchasing.Initialize(new DebugStoreListener(), builder);

        }

        /// <summary>
        /// Ignores every event and only completes purchases.
        /// </summary>
        private class DebugStoreListener : IStoreListener {
            public void OnInitialized(IStoreController controller, IExtensionProvider extensions) { }
            public void OnInitializeFailed(InitializationFailureReason error) { }
            public void OnPurchaseFailed(UnityEngine.Purchasing.Product i, PurchaseFailureReason p) { }
            public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
                return PurchaseProcessingResult.Complete;
            }
        }

    }
}
