/*
 * Wraps Unity IAP in a lazily created singleton. Initialize awaits Unity Services, registers the
 * given products with a ConfigurationBuilder and starts UnityPurchasing with a nested
 * StoreListener. That listener stores the controller and hands back the extension provider, which
 * makes initialized true and moves the state machine to PostInitialize. Purchase checks the
 * product, remembers the reason and starts the store purchase; the result comes back through the
 * listener to HandlePurchase or HandlePurchaseFailed, which track analytics and raise OnPurchase
 * or OnPurchaseFailed.
 */
using System;
using System.Collections.Generic;

using CalveNor.SyviRex;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CalveNor.Shared.Store
{
    using static PaymentAnalytics;

    internal partial class IapStore
    {
        internal delegate void OnPurchaseEvent(IapProduct iapProduct, string reason);
        internal delegate void OnPurchaseFailedEvent(IapProduct iapProduct, IapFailure iapFailure);

        /// <summary>
        /// Each event starts with an empty handler, so raising it works even when nothing has
        /// subscribed.
        /// </summary>
        internal event OnPurchaseEvent OnPurchase = (iapProduct, reason) => { };
        internal event OnPurchaseFailedEvent OnPurchaseFailed = (iapProduct, iapFailure) => { };

        internal enum State
        {
            None,
            InitializeUnityServices,
            PreInitialize,
            Initialize,
            PostInitialize,
            Finished,
            Error
        }

        internal StateMachine<State> stateMachine;
        private Dictionary<string, IapProduct> iapProductsById;
        private IStoreController storeController;
        private StoreListener storeListener;
        /// <summary>
        /// Holds the reason from the last successful Purchase call; HandlePurchase uses it for
        /// tracking and for OnPurchase. Any completed purchase is therefore reported with whichever
        /// reason was last stored, or null if none was.
        /// </summary>
        private string reason;
        private IExtensionProvider extensionProvider;

        /// <summary>
        /// Both values are set only after Unity IAP reports OnInitialized, so this stays false
        /// while initialization is still pending or after it fails.
        /// </summary>
        internal bool initialized => storeController != null && extensionProvider != null;

        internal static IapStore _instance;
        /// <summary>
        /// The instance is created on first access and then reused for every later call.
        /// </summary>
        internal static IapStore instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new IapStore();
                }
                return _instance;
            }
        }

        #region One time initialization
        /// <summary>
        /// Creates the product map and the state machine, then starts the asynchronous setup chain;
        /// it returns before purchasing is ready.
        /// </summary>
        internal void Initialize(IEnumerable<IapProduct> iapProducts)
        {
            iapProductsById = new Dictionary<string, IapProduct>();
            stateMachine = new StateMachine<State>(State.None);
            InitializeUnityServices(iapProducts);
        }

        /// <summary>
        /// Because of the await, UnityPurchasing.Initialize runs only after Unity Services have
        /// finished initializing.
        /// </summary>
        private async void InitializeUnityServices(IEnumerable<IapProduct> iapProducts)
        {
            await Facade.UnityServices.Initialize();
            InitializeUnityPurchasing(iapProducts);
        }

        /// <summary>
        /// Initializes the Unity In-App Purchasing system.
        /// </summary>
        private void InitializeUnityPurchasing(IEnumerable<IapProduct> iapProducts)
        {
            // Products are keyed by id, so a duplicate id replaces the earlier entry and each id
            // is added to the builder only once.
            iapProducts.ForEach(iapProduct => iapProductsById[iapProduct.id] = iapProduct);
            storeListener = new StoreListener(this);

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var iapProduct in iapProductsById.Values)
            {
                builder.AddProduct(iapProduct.id, iapProduct.productType);
            }

            // The outcome arrives later through storeListener, either OnInitialized or one of the
            // OnInitializeFailed overloads.
            UnityPurchasing.Initialize(storeListener, builder);
        }

        /// <summary>
        /// The extension provider is stored even when the controller is missing. That case is
        /// reported as a purchase failure with a null product, and the state is not advanced.
        /// </summary>
        private void HandleInitialized(IExtensionProvider extensionProvider)
        {
            this.extensionProvider = extensionProvider;

            if (storeController == null)
            {
                Debug.Log("[IapStore] controller null");
                FirePurchaseFailed(null, IapFailure.CONTROLLER_NULL);
                return;
            }

            stateMachine.ChangeState(State.PostInitialize);
        }
        #endregion

        /// <summary>
        /// Reads storeController directly, so it needs a finished initialization. An id the store
        /// does not know gives null and a warning; a known id returns the IapProduct that was
        /// registered in Initialize.
        /// </summary>
        internal IapProduct GetIapProduct(string id)
        {
            var product = storeController.products.WithID(id);
            if (product == null) Debug.LogWarning("            Product is null for id " + id);
            return product == null ? null : iapProductsById[product.definition.id];
        }

        #region Defer
        private void OnDeferred(Product product)
        {
            Debug.LogWarning("Deferred purchase: " + product);
        }
        #endregion

        #region Purchase
        /// <summary>
        /// A purchased product whose id was never registered is reported as VERIFY_ERROR, and
        /// OnPurchase is not raised.
        /// </summary>
        private void HandlePurchase(Product product)
        {
            if (iapProductsById.TryGetValue(product.definition.id, out var iapProduct) == false)
            {
                TrackIAP("complete", IapFailure.VERIFY_ERROR);
                FirePurchaseFailed(null, IapFailure.VERIFY_ERROR);
                return;
            }

            var transactionId = product.transactionID;
            Debug.Log("[IapStore] Purchase Complete. " + product.definition.id + " " + transactionId);

            TrackIAP("complete");
            TrackPurchase(product, iapProduct, reason, transactionId);
            FirePurchase(iapProduct, this.reason);
        }

        private void FirePurchase(IapProduct iapProduct, string reason)
        {
            Debug.Log("[IapStore] Fire purchase event.");
            OnPurchase?.Invoke(iapProduct, reason);
        }

        private void FirePurchaseFailed(IapProduct iapProduct, IapFailure iapFailure)
        {
            Debug.Log("[IapStore] Fire purchase failed event.");
            OnPurchaseFailed?.Invoke(iapProduct, iapFailure);
        }

        private void TrackPurchase(Product product, IapProduct iapProduct, string reason, string transactionId)
        {
            // For example, reason "shop" and product id "coins_100" give "shop_coins_100".
            var firebaseId = reason + "_" + iapProduct.id;

            PaymentAnalytics.TrackPurchase(firebaseId, product.transactionID, product.definition.storeSpecificId,
                iapProduct.priceAmountMicros, iapProduct.priceCurrencyCode, reason);
            // This call takes its price and currency from the store metadata, while the line above
            // uses the amount and currency stored on the IapProduct.
            PurchaseEvent.TrackPurchase(product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.receipt, iapProduct.priceAmountMicros, reason);
        }

        /// <summary>
        /// Only UserCancelled gets its own failure value and the "cancelled" tracking label; every
        /// other reason becomes Other and is tracked as "failed". Both paths build a fresh
        /// IapProduct from the store product.
        /// </summary>
        private void HandlePurchaseFailed(Product product, PurchaseFailureReason purchaseFailureReason)
        {
            Debug.Log("[IapStore] Purchase faild. " + product.definition.id + " " + purchaseFailureReason);

            IapFailure iapFailure = IapFailure.Other;

            if (purchaseFailureReason == UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled)
            {
                iapFailure = IapFailure.UserCancelled;
                TrackIAP("cancelled", iapFailure);
                FirePurchaseFailed(new IapProduct(product, salesAPICall: false), iapFailure);
                return;
            }
            TrackIAP("failed", iapFailure);
            FirePurchaseFailed(new IapProduct(product, salesAPICall: false), iapFailure);
        }
        #endregion

        #region External calls
        /// <summary>
        /// Checks run in order: initialized, known product id, then availability. Each failed check
        /// tracks its label, raises OnPurchaseFailed with a null product and returns.
        /// </summary>
        internal void Purchase(string id, string reason)
        {
            Debug.Log($"[IapStore] Iap starts {reason} {id}");

            if (initialized == false)
            {
                TrackIAP("not_initalized");
                FirePurchaseFailed(null, IapFailure.NOT_INITIALIZED);
                return;
            }

            var product = storeController.products.WithID(id);
            if (product == null)
            {
                TrackIAP("invalid_product_id");
                FirePurchaseFailed(null, IapFailure.INVALID_PRODUCT_ID);
                return;
            }

            if (product.availableToPurchase == false)
            {
                TrackIAP("un_available_product");
                FirePurchaseFailed(null, IapFailure.UN_AVAILABLE_PRODUCT);
                return;
            }

            TrackIAP("complete", product: product);

            // reason is stored only after all checks pass, so a rejected call leaves the earlier
            // reason in place.
            this.reason = reason;
            storeController.InitiatePurchase(product);
        }

        /// <summary>
        /// The restore result is only logged; this method raises neither event.
        /// </summary>
        internal void RestorePurchases()
        {
            if (initialized == false)
            {
                Debug.LogWarning("RestorePurchases FAIL. Not initialized.");
                return;
            }

            extensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((result, message) =>
            {
                if (result)
                {
                    Debug.Log("Restore purchases success.");
                }
                else
                {
                    Debug.Log("Restore purchases error.");
                }
            });
        }
        #endregion

        private partial class StoreListener : IStoreListener
        {
            private IapStore iapStore;

            /// <summary>
            /// storeController must be assigned before HandleInitialized runs, because that method
            /// treats a null controller as a failure.
            /// </summary>
            public void OnInitialized(IStoreController storeController, IExtensionProvider extensionProvider)
            {
                Debug.Log("[IapStore] Unity IAP OnInitialized.");
                iapStore.storeController = storeController;

                foreach (var product in storeController.products.all)
                {
                    if (product.availableToPurchase)
                    {
                        Debug.Log(string.Format("          Found product: {0} - {1}", product.definition.id, product.metadata.localizedTitle));
                    }
                }

                iapStore.HandleInitialized(extensionProvider);
            }

            /// <summary>
            /// Both failure overloads report VERIFY_ERROR with a null product and leave the state
            /// machine unchanged.
            /// </summary>
            public void OnInitializeFailed(InitializationFailureReason error)
            {
                iapStore.FirePurchaseFailed(null, IapFailure.VERIFY_ERROR);
                Debug.Log("[IapStore] Unity IAP OnInitializeFailed.");
            }

            public void OnInitializeFailed(InitializationFailureReason error, string message)
            {
                iapStore.FirePurchaseFailed(null, IapFailure.VERIFY_ERROR);
                Debug.Log("[IapStore] Unity IAP OnInitializeFailed. " + message);
            }

            /// <summary>
            /// The id is compared ordinally with the literal "invalid product", which is reported
            /// as RECEIPT_ERROR. Returning Complete in both branches tells Unity IAP that the
            /// transaction is finished.
            /// </summary>
            public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEventArgs)
            {
                if (String.Equals(purchaseEventArgs.purchasedProduct.definition.id, "invalid product", StringComparison.Ordinal))
                {
                    iapStore.FirePurchaseFailed(null, IapFailure.RECEIPT_ERROR);
                }
                else
                {
                    iapStore.HandlePurchase(purchaseEventArgs.purchasedProduct);
                }

                return PurchaseProcessingResult.Complete;
            }

            public void OnPurchaseFailed(Product product, PurchaseFailureReason purchaseFailureReason)
            {
                iapStore.HandlePurchaseFailed(product, purchaseFailureReason);
            }
        }
    }
}
